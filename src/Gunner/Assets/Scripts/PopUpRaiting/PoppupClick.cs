/*
 * Drives a three-panel rating popup. Each click hides the next shown panel and asks PopUpScalable
 * to re-place the panels that remain. Once top, center and bot are all cleared, it hides the popup
 * canvas and activates main. The isActivate flags track which panel images are active and go to
 * script.Rescale at each step.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupClick : MonoBehaviour {

	private int count;

	public Canvas popup;
	public Canvas main;
	public Image imgTop;
	public Image imgCenter;
	public Image imgBot;
	public PopUpScalable script;
    public CheckMarkClick scriptResult;

	private bool isVote,isActivateTop = true, isActivateCenter = true, isActivateBot = true;

	/// <summary>
	/// OnStart runs first, then ClickBot hides bot at once, so the popup opens with only top and
	/// center shown.
	/// </summary>
	public void Resume () {
		isVote = false;
		isActivateTop = true;
		isActivateCenter = true;
		isActivateBot = true;
		imgTop.gameObject.SetActive (true);
		imgCenter.gameObject.SetActive (true);
		imgBot.gameObject.SetActive (true);
		script.OnStart ();
        ClickBot();
	}

	/// <summary>
	/// After Resume, the first click leaves center alone in the middle. The second click clears
	/// center; Vote then finds every flag false and closes the popup.
	/// </summary>
	public void OnClick () {

		if (isActivateTop) {
			isActivateTop = false;
			imgTop.gameObject.SetActive(false);
			script.Rescale (isActivateTop, isActivateCenter, isActivateBot);
			Vote ();
		} else if (isActivateCenter) {
			isActivateCenter = false;
			imgCenter.gameObject.SetActive(false);
			script.Rescale (isActivateTop, isActivateCenter, isActivateBot);
			Vote();
		} else if (isActivateBot) {
			isActivateBot = false;
			imgBot.gameObject.SetActive(false);
			Vote();
		}


		Debug.Log ("canvas click");
	}

	public void ClickTop () {
		isActivateBot = false;
		isActivateTop = false;
		imgTop.gameObject.SetActive(false);
		script.Rescale (isActivateTop, isActivateCenter, isActivateBot);
		if (!isActivateBot && !isActivateCenter) {
			Vote ();
		}
	}

	public void ClickCenter () {
		isActivateBot = false;
		isActivateCenter = false;
		imgCenter.gameObject.SetActive(false);
		script.Rescale (isActivateTop, isActivateCenter, isActivateBot);
		if (!isActivateTop && !isActivateBot) {
			Vote ();
		}
	}

	public void ClickBot () {
		isActivateBot = false;
		imgBot.gameObject.SetActive(false);
		script.Rescale (isActivateTop, isActivateCenter, isActivateBot);
		if (!isActivateTop && !isActivateCenter) {
			Vote ();
		}
	}

	/// <summary>
	/// Always clears bot. The popup closes only when top and center were already cleared.
	/// </summary>
	public void Vote() {
		isActivateBot = false;
		imgBot.gameObject.SetActive(false);
		script.Rescale (isActivateTop, isActivateCenter, isActivateBot);
		if (!isActivateTop && !isActivateCenter && !isActivateBot) {
			popup.gameObject.SetActive (false);
			main.gameObject.SetActive (true);
		}
	}

	public void SetStatusVote () {
		isVote = true;
	}

	public void IncreaseCount() {
		count++;
	}
}
