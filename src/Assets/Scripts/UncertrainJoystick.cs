/*
 * Turns a touch on this UI image into a movement vector measured from where the touch began.
 * OnPointerDown stores the press point as the center and then runs OnDrag, which turns the offset
 * from that center into inputDirection; OnPointerUp zeroes it. Clear re-centers on the last
 * dragged point. Start must run first because every handler reads backgroundImg.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UncertrainJoystick : MonoBehaviour, IDragHandler, IPointerUpHandler, IPointerDownHandler
{
    private Image backgroundImg;
    private Image joystickImg;
    /// <summary>
    /// Holds the local offset from center divided by the scale factor, with x in x and y in z. It
    /// is not clamped, so a long drag gives a large vector.
    /// </summary>
    public Vector3 inputDirection { set; get; }

    private Vector2 center { set; get; }
    public Vector3 tempDirection;
    /// <summary>
    /// The last dragged point in local space, before the center is subtracted; Clear turns it into
    /// the new center.
    /// </summary>
    private Vector2 tempCenter { set; get; }
    private bool usedTurn;


    void Start ()
    {
        backgroundImg = GetComponent<Image>();
        inputDirection = Vector3.zero;
        tempDirection = Vector3.zero;
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Sends the analytics message once per device: the PlayerPrefs key stays set after the
        // first drag.
        if (!PlayerPrefs.HasKey(Global.PARAMETER_USED_TURN))
        {
            Analytics.SendMessage(Analytics.MESSAGE_USED_TURN);
            PlayerPrefs.SetInt(Global.PARAMETER_USED_TURN, 1);
        }

        Vector2 touchPos;
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(backgroundImg.rectTransform, eventData.position,
            eventData.pressEventCamera, out touchPos))
        {
            tempCenter = new Vector2(touchPos.x, touchPos.y);
            // Each branch subtracts center, so the result is the offset from the press point in
            // local units.
            if (touchPos.x <= 0 && center.x <= 0)
            {
                touchPos.x -= center.x;    
            }
            else if (touchPos.x <= 0 && center.x >= 0)
            {
                touchPos.x -= center.x;
            }
            else if (touchPos.x >= 0 && center.x >= 0)
            {
                touchPos.x -= center.x;    
            }
            else if (touchPos.x >= 0 && center.x <= 0)
            {
                touchPos.x -= center.x;    
            }
            if (touchPos.y <= 0 && center.y <= 0)
            {
                touchPos.y -= center.y;   
            }
            else if (touchPos.y <= 0 && center.y >= 0)
            {
                touchPos.y -= center.y;   
            }
            else if (touchPos.y >= 0 && center.y >= 0)
            {
                touchPos.y -= center.y;   
            }
            else if (touchPos.y >= 0 && center.y <= 0)
            {   
                touchPos.y -= center.y; 
            }
            // Small offsets on either axis are damped. For example, center (10,0) and touch
            // (40,20) give offset (30,20), so the result is (6,0,4). Touch (40,3) gives offset
            // (30,3); y is under 5, so the divisor is 20 and the result is (1.5,0,0.15).
            float scaling = 5.0f;
            if (Mathf.Abs(touchPos.x) < 5.0f || Mathf.Abs(touchPos.y) < 5.0f)
            {
                scaling = 20.0f;
            }
            float x = touchPos.x / scaling;
            float y = touchPos.y / scaling;
            inputDirection = new Vector3(x, 0, y);
        }   
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        Vector2 touchPos;
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(backgroundImg.rectTransform, eventData.position,
            eventData.pressEventCamera, out touchPos))
        {
            center = new Vector2(touchPos.x, touchPos.y);
        }
        // Running the drag logic here makes the press itself produce a direction, which is zero at
        // the center.
        OnDrag(eventData);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        inputDirection = Vector3.zero;
    }
	
	void Update ()
	{
	}

    public void Clear()
    {
        // Moves the center to the current touch point, so dragging resumes from zero without
        // lifting the finger.
        center = new Vector2(tempCenter.x, tempCenter.y);
        inputDirection = Vector3.zero;
    }
}
