/*
 * Turns touches on the background image into a direction vector whose length is capped at 1, and
 * moves the knob (child 0 image) to show it. Start must run before any pointer event because it
 * sets both images. OnPointerDown defers to OnDrag, and OnPointerUp zeroes the vector and puts the
 * knob back at the anchor.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class VirtualJoystick : MonoBehaviour, IDragHandler, IPointerUpHandler, IPointerDownHandler
{
    private Image backgroundImg;
    private Image joystickImg;

    public Vector3 inputDirection { set; get; }
    // Use this for initialization
    public void Start()
    {
        backgroundImg = GetComponent<Image>();
        joystickImg = transform.GetChild(0).GetComponent<Image>();
        inputDirection = Vector3.zero;
    }

    public virtual void OnPointerDown(PointerEventData pointerEventData)
    {
        OnDrag(pointerEventData);
    }

    public virtual void OnPointerUp(PointerEventData pointerEventData)
    {
        inputDirection = Vector3.zero;
        joystickImg.rectTransform.anchoredPosition = inputDirection;
    }

    public virtual void OnDrag(PointerEventData pointerEventData)
    {

        Vector2 touchPos;
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(backgroundImg.rectTransform, pointerEventData.position,
        pointerEventData.pressEventCamera, out touchPos))
        {
            // Divides the local position by the rect size and then doubles it, so x and z are
            // local position ÷ size × 2.
            touchPos.x = (touchPos.x / backgroundImg.rectTransform.sizeDelta.x);
            touchPos.y = (touchPos.y / backgroundImg.rectTransform.sizeDelta.y);

            float x = touchPos.x * 2;
            float z = touchPos.y * 2;

            inputDirection = new Vector3(x, 0, z);
            // Only vectors longer than 1 are normalized; shorter ones keep their magnitude as
            // analog strength.
            inputDirection = (inputDirection.magnitude > 1.0f) ? inputDirection.normalized : inputDirection;
            int scaling;
            // The divisor comes from the unclamped x and z, and the knob travels further for
            // larger values. For example, x=0.15 and z=0.05 fall in the ≤0.2 band, so the divisor
            // is 9; with width 200, the knob x becomes 0.15×200/9 ≈ 3.3.
            if (Mathf.Abs(x) <= 0.1 && Mathf.Abs(z) <= 0.1)
            {
                scaling = 10;
            } else if (Mathf.Abs(x) <= 0.2 && Mathf.Abs(z) <= 0.2)
            {
                scaling = 9;
            } else if (Mathf.Abs(x) <= 0.3 && Mathf.Abs(z) <= 0.3)
            {
                scaling = 8;
            } else if (Mathf.Abs(x) <= 0.5 && Mathf.Abs(z) <= 0.5)
            {
                scaling = 7;
            } else if (Mathf.Abs(x) <= 0.8 && Mathf.Abs(z) <= 0.8)
            {
                scaling = 6;
            }
            else
            {
                scaling = 5;
            }
            joystickImg.rectTransform.anchoredPosition = new Vector3(inputDirection.x * (backgroundImg.rectTransform.sizeDelta.x / scaling), inputDirection.z *(backgroundImg.rectTransform.sizeDelta.y / scaling));
        }
    }
}
