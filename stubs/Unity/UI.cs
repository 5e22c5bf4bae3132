// Stand-in for Unity UI (Unity engine): RectTransform, Canvas, UnityEvent, EventSystems and UnityEngine.UI widgets.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // Position is kept as anchoredPosition (offset of the pivot from the anchor reference point in the parent rect);
    // on a screen-space canvas fitted to the screen, world positions are screen pixels.
    public class RectTransform : Transform
    {
        public enum Edge { Left = 0, Right = 1, Top = 2, Bottom = 3 }
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100f, 100f);
        Vector2 anchoredPos;
        float posZ;

        public Vector2 anchoredPosition { get => anchoredPos; set => anchoredPos = value; }

        public override Vector3 localPosition
        {
            get { var o = AnchorReference(); return new Vector3(o.x + anchoredPos.x, o.y + anchoredPos.y, posZ); }
            set { var o = AnchorReference(); anchoredPos = new Vector2(value.x - o.x, value.y - o.y); posZ = value.z; }
        }

        Vector2 AnchorReference()
        {
            if (!(parentT is RectTransform p)) return Vector2.zero;
            Vector2 ps = p.rect.size;
            return new Vector2(ps.x * (Mathf.Lerp(anchorMin.x, anchorMax.x, pivot.x) - p.pivot.x),
                               ps.y * (Mathf.Lerp(anchorMin.y, anchorMax.y, pivot.y) - p.pivot.y));
        }

        public Rect rect
        {
            get
            {
                Vector2 ps = parentT is RectTransform p ? p.rect.size : Vector2.zero;
                float w = ps.x * (anchorMax.x - anchorMin.x) + sizeDelta.x, h = ps.y * (anchorMax.y - anchorMin.y) + sizeDelta.y;
                return new Rect(-pivot.x * w, -pivot.y * h, w, h);
            }
        }

        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            int axis = edge == Edge.Top || edge == Edge.Bottom ? 1 : 0;
            bool end = edge == Edge.Top || edge == Edge.Right;
            float a = end ? 1f : 0f;
            Vector2 v = anchorMin; v[axis] = a; anchorMin = v;
            v = anchorMax; v[axis] = a; anchorMax = v;
            v = sizeDelta; v[axis] = size; sizeDelta = v;
            v = anchoredPos; v[axis] = end ? -inset - size * (1f - pivot[axis]) : inset + size * pivot[axis]; anchoredPos = v;
        }
    }

    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // The camera argument is ignored and the result is always true. Unity uses the camera
            // to project the point onto the rect's plane for camera and world-space canvases, and
            // returns false when it cannot.
            Vector3 p = rect.InverseTransformPoint(new Vector3(screenPoint.x, screenPoint.y, rect.position.z));
            localPoint = new Vector2(p.x, p.y);
            return true;
        }
    }

    // A root canvas covers the screen: its rect is Screen.width x Screen.height, centred at the middle of the screen.
    public class Canvas : Behaviour
    {
        public int sortingOrder;
        public float scaleFactor = 1f;
        public Rect pixelRect => new Rect(0, 0, Screen.width, Screen.height);
        internal override void OnAdded() => Fit();
        internal void Fit()
        {
            if (!(transform is RectTransform rt) || rt.parentT != null) return;
            rt.sizeDelta = new Vector2(Screen.width, Screen.height);
            rt.localPosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase { }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke() { foreach (var l in listeners.ToArray()) l(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke(T0 arg0) { foreach (var l in listeners.ToArray()) l(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public Vector2 pressPosition;
        public Vector2 delta;
        public Camera pressEventCamera { get; set; }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
        public Rect uvRect = new Rect(0, 0, 1, 1);
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
        public int fontSize = 14;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        public Graphic targetGraphic;
        public Image image { get => targetGraphic as Image ?? GetComponent<Image>(); set => targetGraphic = value; }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        /// <summary>
        /// This Button has no pointer handling, so onClick fires only when Invoke is called
        /// directly. Unity's Button invokes it on a click while interactable and active.
        /// </summary>
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        float min = 0f, max = 1f, current;
        public bool wholeNumbers;
        public float minValue { get => min; set { min = value; Set(current); } }
        public float maxValue { get => max; set { max = value; Set(current); } }
        public float value { get => current; set => Set(value); }
        void Set(float v)
        {
            v = Mathf.Clamp(wholeNumbers ? Mathf.Round(v) : v, min, max);
            if (v == current) return;
            current = v;
            onValueChanged.Invoke(v);
        }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        bool on = true;
        public bool isOn { get => on; set { if (on == value) return; on = value; onValueChanged.Invoke(value); } }
    }
}
