/*
 * Base on-screen joystick that follows one pointer at a time. Start hooks Drag, PointerDown and
 * PointerUp on the EventTrigger. The knob moves within a circle around its start point, and
 * subclasses receive TouchBegan, TouchMoved and TouchEnded callbacks. touchId ties all three
 * events to the pointer that pressed first.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BaseJoystick : MonoBehaviour {

    public Image centerJoystick;
    protected RectTransform rectTransform;
    protected Vector2 startCenterPosition;
    protected Vector3 lastCenterPosition;
    protected float maxRadius;

    /// <summary>
    /// -1 means no pointer owns the joystick; other pointers are ignored until the owner lifts.
    /// </summary>
    private int touchId = -1;

    // Use this for initialization
    public void Start () {
        rectTransform = GetComponent<RectTransform>();
        startCenterPosition = centerJoystick.rectTransform.position;
        lastCenterPosition = Vector2.zero;
        // The radius is half the element's width in screen units, so it follows the scale of the
        // canvas.
        maxRadius = rectTransform.sizeDelta.x * rectTransform.lossyScale.x / 2;

        EventTrigger trigger = GetComponent<EventTrigger>();
        EventTrigger.Entry entryDrag = new EventTrigger.Entry();
        entryDrag.eventID = EventTriggerType.Drag;
        entryDrag.callback.AddListener((data) => { OnDrag((PointerEventData)data); });
        trigger.triggers.Add(entryDrag);

        EventTrigger.Entry entryBeginDrag = new EventTrigger.Entry();
        entryBeginDrag.eventID = EventTriggerType.PointerDown;
        entryBeginDrag.callback.AddListener((data) => { OnPointerDown((PointerEventData)data); });
        trigger.triggers.Add(entryBeginDrag);

        EventTrigger.Entry entryEndDrag = new EventTrigger.Entry();
        entryEndDrag.eventID = EventTriggerType.PointerUp;
        entryEndDrag.callback.AddListener((data) => { OnPointerUp((PointerEventData)data); });
        trigger.triggers.Add(entryEndDrag);
    }

    public void OnDrag(PointerEventData data) {
        if (touchId != data.pointerId)
            return;
        // Only the knob is clamped, not the axis. With maxRadius 100, dragging 150 px right puts
        // the knob 100 px out but passes (1.5, 0) to TouchMoved.
        Vector2 axis = (data.position - startCenterPosition);
        Vector2 centerPos = startCenterPosition + Vector2.ClampMagnitude(axis, maxRadius);
        centerJoystick.rectTransform.position = centerPos;
        lastCenterPosition = centerJoystick.rectTransform.localPosition;

        TouchMoved(data, axis / maxRadius);
    }

    public void OnPointerDown(PointerEventData data) {
        if (touchId == -1) {
            touchId = data.pointerId;
        }
        if (touchId != data.pointerId)
            return;
        TouchBegan(data);
    }

    public void OnPointerUp(PointerEventData data) {
        if (touchId != data.pointerId)
            return;
        if (centerJoystick) {
            centerJoystick.rectTransform.position = startCenterPosition;
        }
        TouchEnded(data, lastCenterPosition);
        // Cleared after TouchEnded so the next press from any pointer can claim the joystick.
        touchId = -1;
    }

    public virtual void TouchBegan(PointerEventData data) {

    }

    public virtual void TouchMoved(PointerEventData data, Vector2 axis) {

    }

    public virtual void TouchEnded(PointerEventData data, Vector3 pos) {

    }
}
