/*
 * Turns pointer down, drag and up events on a round UI control into finger offsets from its
 * starting centre, scaled to a length of at most 1 and passed to subclass handlers. Start must run
 * before any touch, since it records the centre and radius and registers the handlers on the
 * required EventTrigger.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public abstract class BaseButtonSwipe : MonoBehaviour {

	protected RectTransform rectTransform;
	protected float maxRadius;
	private Vector2 startCenterPosition;

	public void Start()
	{
		rectTransform = this.GetComponent<RectTransform>();
		// The centre is taken only once, so moving the control later does not move it.
		startCenterPosition = this.rectTransform.position;
		maxRadius = rectTransform.sizeDelta.x * rectTransform.lossyScale.x / 2;

		EventTrigger trigger = this.GetComponent<EventTrigger>();

		EventTrigger.Entry entryDrag = new EventTrigger.Entry();
		entryDrag.eventID = EventTriggerType.Drag;
		entryDrag.callback.AddListener((data) => { OnDrag((PointerEventData)data); });
		trigger.triggers.Add(entryDrag);

		EventTrigger.Entry entryPointerDown = new EventTrigger.Entry();
		entryPointerDown.eventID = EventTriggerType.PointerDown;
		entryPointerDown.callback.AddListener((data) => { OnPointerDown((PointerEventData)data); });
		trigger.triggers.Add(entryPointerDown);

		EventTrigger.Entry entryPointerUp = new EventTrigger.Entry();
		entryPointerUp.eventID = EventTriggerType.PointerUp;
		entryPointerUp.callback.AddListener((data) => { OnPointerUp((PointerEventData)data); });
		trigger.triggers.Add(entryPointerUp);
	}

	public abstract void TouchBegan(Vector2 distance);
	public abstract void TouchMoved(Vector2 distance);
	public abstract void TouchEnded(Vector2 distance);

	public void OnPointerDown(PointerEventData data)
	{
		TouchBegan(CalculateFingerVector(data));
	}
	
	public void OnDrag(PointerEventData data)
	{
		TouchMoved(CalculateFingerVector(data));
	}
	
	public void OnPointerUp(PointerEventData data)
	{
		TouchEnded(CalculateFingerVector(data));
	}

	private Vector2 CalculateFingerVector(PointerEventData data)
	{
		// With a width of 200 and a scale of 0.5, maxRadius is 50, so a finger 100 to the right is
		// clamped to 50 and reported as (1, 0).
		Vector2 clampedVector = Vector2.ClampMagnitude(data.position - startCenterPosition, maxRadius);
		return (clampedVector / (maxRadius));
	}
}
