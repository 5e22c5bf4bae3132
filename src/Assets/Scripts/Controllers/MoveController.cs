/*
 * Turns pointer presses and drags on a UI image into a movement vector and a run flag, like an
 * on-screen joystick. OnPointerDown stores the touch point as the center in the image's local
 * space, clears the stop state and runs OnDrag once, so each drag is measured from where the
 * finger landed. OnPointerUp zeroes the output, and other scripts can set HasStop or IsDead to
 * force a zero direction.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MoveController : MonoBehaviour, IDragHandler, IPointerUpHandler, IPointerDownHandler {
    private Image backgroundImg;
    private Vector2 inputDirection;
    private bool isRun;
    private bool hasStop;
    private bool isDead;
    /// <summary>
    /// Run threshold as a percent of the image height: 30 unless a stored value replaces it in
    /// Start.
    /// </summary>
    private float percent = 30;
    private Vector2 center {
        get;
        set;
    }
    private Vector2 tempCenter {
        get;
        set;
    }
    public bool IsDead {
        get {
            return isDead;
        }
        set {
            isDead = value;
        }
    }

    public bool HasStop {
        get {
            return hasStop;
        }
        set {
            hasStop = value;
        }
    }

    public Vector2 InputDirection {
        get {
            if(hasStop){
                inputDirection = new Vector3(0, 0);
            }
            return inputDirection;
        }
        set {
            inputDirection = value;
        }
    }

    void Start() {
        backgroundImg = GetComponent<Image>();
        InputDirection =  Vector3.zero;
        
        if(PlayerPrefs.HasKey(Global.PARAMETER_RUN_LONG_VECTOR)){
            percent = PlayerPrefs.GetFloat(Global.PARAMETER_RUN_LONG_VECTOR);
        }
    }

    public bool IsRun(){
        return isRun;
    }

    public void SetPercent(float value){
        percent = value;
    }

    public void OnDrag(PointerEventData eventData) {
        Vector2 position; 
        // When the pointer cannot be mapped into the rectangle, the event is ignored and the
        // previous direction and run flag stay.
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(backgroundImg.rectTransform, eventData.position, eventData.pressEventCamera, out position)) {
            Vector2 offset = position - center;
            if(offset.y > 0){
                // Running needs an upward drag inside a cone: the sideways offset must be under
                // two thirds of the upward one, and the upward offset must be above percent of the
                // image height. Example: height 200, percent 30, offset (20, 80): 20 < 53.3 and 80
                // > 60, so isRun becomes true.
                if(Mathf.Abs(offset.x) < (offset.y/3f*2f)){
                    if(offset.y > backgroundImg.rectTransform.sizeDelta.y*percent/100){
                        isRun = true;
                    }else{
                        isRun = false;
                    }
                }else{
                    isRun = false;
                }
            }else{
                isRun = false;
            }


            tempCenter = new Vector2(position.x, position.y);
            if(position.x <= 0 && center.x <= 0){
                position.x -= center.x;
            }else if(position.x <= 0 && center.x >= 0){
                position.x -= center.x;
            }else if(position.x >= 0 && center.x >= 0){
                position.x -= center.x;
            }else if(position.x >= 0 && center.x <= 0){
                position.x -= center.x;
            }
            if(position.y <= 0 && center.y <= 0){
                position.y -= center.y;
            }else if(position.y <= 0 && center.y >= 0){
                position.y -= center.y;
            }else if(position.y >= 0 && center.y >= 0){
                position.y -= center.y;
            }else if(position.y >= 0 && center.y <= 0){
                position.y -= center.y;
            }

            float scaling = 5;
            // Near either axis the divisor grows fourfold to damp small movements: offset (40, 3)
            // gives (2, 0.15), while (40, 30) gives (8, 6). The result is not clamped.
            if(Mathf.Abs(position.x) < 5 || Mathf.Abs(position.y) < 5){
                scaling = 20;
            }

            float x = position.x/scaling;
            float y = position.y/scaling;

            if(!hasStop){
                if(!IsDead){
                    InputDirection = new Vector2 (x, y);
                }else{
                    InputDirection = new Vector3(0, 0);
                }
            }else{
                // While stopped, the center is replaced by the current offset and the direction
                // stays zero.
                center = new Vector2(position.x, position.y);
                InputDirection = new Vector3(0, 0);
            }
            
        }
    }

    public void OnPointerDown(PointerEventData eventData) {
         Vector2 position;
         if (RectTransformUtility.ScreenPointToLocalPointInRectangle(backgroundImg.rectTransform, eventData.position, eventData.pressEventCamera, out position)) {
            center = new Vector2(position.x, position.y);
         }
         hasStop = false;
         OnDrag(eventData); 
    }

    public void OnPointerUp(PointerEventData eventData) {
         InputDirection = Vector3.zero;
         isRun = false;
    }
}
