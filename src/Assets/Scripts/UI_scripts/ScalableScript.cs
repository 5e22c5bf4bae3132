/*
 * Lays out the on-screen touch controls once, in Start, by reading the canvas's pixel width and
 * height and writing size and anchored position into each control's RectTransform. The two
 * joystick areas split the width. Every knob and button is sized and offset as a fraction of the
 * height, so it keeps its proportions across screen resolutions. Later changes to screen size are
 * not picked up.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScalableScript : MonoBehaviour {
	//--- to resize small cercles ---\\
	private Image cameraJoystick, moveJoystick, cameraJoystickControll, moveJoystickControll;

	//--- to resize buttons ---\\
	public Button bottonScope;
	public Button bottonSeetDown;
	public Button bottonDecoy;
	/// <summary>
	/// Assigned in Start from the scope button's second child.
	/// </summary>
	private Image imageBottonScope;
	public Button bottonExit;
	public Button bottonSettings;
	public Button buttonShoot;
	private Image imageBottonShoot;
	public Button buttonBinocularus;
	// Use this for initialization
	void Start () {
		//--- definitions ---\\
		cameraJoystick = transform.GetChild(0).GetComponent<Image>();
		moveJoystick = transform.GetChild(1).GetComponent<Image>();
		cameraJoystickControll = cameraJoystick.transform.GetChild(0).GetComponent<Image>();
		moveJoystickControll = moveJoystick.transform.GetChild(0).GetComponent<Image>();
		imageBottonScope = bottonScope.transform.GetChild(1).GetComponent<Image>();

		//--- get the window height and width ---\\
		var widthVariable = GetComponent<Canvas>().pixelRect.width;
		var heightVariable = GetComponent<Canvas>().pixelRect.height;

		//--- set the size and position of a move joysticks ---\\
		moveJoystick.rectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Right, widthVariable/2, widthVariable/2 );
		moveJoystick.rectTransform.sizeDelta = new Vector2(widthVariable*3/5, heightVariable);

		//--- set the size and position of a camera joysticks ---\\
		cameraJoystick.rectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, widthVariable/2, widthVariable/2);
		cameraJoystick.rectTransform.sizeDelta = new Vector2(widthVariable*2/5, heightVariable);

		//--- set the size and position for center camera joystick ---\\
		cameraJoystickControll.rectTransform.anchoredPosition = new Vector3(-heightVariable*0.2f, heightVariable*0.2f, 0);
		cameraJoystickControll.rectTransform.sizeDelta = new Vector2(heightVariable*0.2f, heightVariable*0.2f);

		//--- set the size and position for center move joystick ---\\
		moveJoystickControll.rectTransform.anchoredPosition = new Vector3(heightVariable*0.2f, heightVariable*0.2f, 0);
		moveJoystickControll.rectTransform.sizeDelta = new Vector2(heightVariable*0.2f, heightVariable*0.2f);

		//--- set the size and position for buttons ---\\
		//--- Scope ---\\
		RectTransform rectScope = bottonScope.gameObject.transform as RectTransform;
		// Two button sizes (0.12 of height each) beyond the knob offset; height 1000 gives (-440,
		// 200) with a 120 size.
		rectScope.anchoredPosition = new Vector3(-(heightVariable*0.2f + heightVariable*0.12f*2), heightVariable*0.2f, 0);
		rectScope.sizeDelta = new Vector2(heightVariable*0.12f, heightVariable*0.12f);
		//--- Scope image ---\\
		imageBottonScope.rectTransform.sizeDelta = new Vector2(heightVariable*0.08f, heightVariable*0.08f);
		//--- Seet down ---\\
		RectTransform rectSeetDown = bottonSeetDown.gameObject.transform as RectTransform;
		// Offset 1.5 button sizes diagonally from the knob offset.
		rectSeetDown.anchoredPosition = new Vector3(-(heightVariable*0.2f + heightVariable*0.12f*1.5f), heightVariable*0.2f + heightVariable*0.12f*1.5f, 0);
		rectSeetDown.sizeDelta = new Vector2(heightVariable*0.12f, heightVariable*0.12f);
		//--- Decoy ---\\
		RectTransform rectDecoy = bottonDecoy.gameObject.transform as RectTransform;
		rectDecoy.anchoredPosition = new Vector3(-(heightVariable*0.2f), heightVariable*0.2f + heightVariable*0.12f*2, 0);
		rectDecoy.sizeDelta = new Vector2(heightVariable*0.12f, heightVariable*0.12f);
		//--- Exit ---\\
		RectTransform rectExit = bottonExit.gameObject.transform as RectTransform;
		// Height 1000 gives a 100 by 100 button at (-75, -75).
		rectExit.anchoredPosition = new Vector3(-(heightVariable*0.1f*3/4), -(heightVariable*0.1f*3/4), 0);
		rectExit.sizeDelta = new Vector2(heightVariable*0.1f, heightVariable*0.1f);
		//--- Settings ---\\
		RectTransform rectSettings = bottonSettings.gameObject.transform as RectTransform;
		// Two button sizes further along x than Exit: (-275, -75) at height 1000.
		rectSettings.anchoredPosition = new Vector3(-(heightVariable*0.1f*3/4 + heightVariable*0.1f*2 ), -(heightVariable*0.1f*3/4), 0);
		rectSettings.sizeDelta = new Vector2(heightVariable*0.1f, heightVariable*0.1f);
		//--- shoot ---\\
		RectTransform rectShoot = buttonShoot.gameObject.transform as RectTransform;
		// Mirrors the seat-down offset with a positive x, but is 0.18 of height across instead of
		// 0.12.
		rectShoot.anchoredPosition = new Vector3(heightVariable*0.2f + heightVariable*0.12f*1.5f, heightVariable*0.2f + heightVariable*0.12f*1.5f , 0);
		rectShoot.sizeDelta = new Vector2(heightVariable*0.18f, heightVariable*0.18f);
		//--- binocular ---\\
		RectTransform rectBinocular = buttonBinocularus.gameObject.transform as RectTransform;
		// Mirrors the decoy offset with a positive x.
		rectBinocular.anchoredPosition = new Vector3(heightVariable*0.2f, heightVariable*0.2f + heightVariable*0.12f*2, 0);
		rectBinocular.sizeDelta = new Vector2(heightVariable*0.12f, heightVariable*0.12f);
	}
}
