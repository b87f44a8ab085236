/*
 * Turns pressing and releasing a UI element into the hero starting and stopping fire. Start adds
 * PointerDown and PointerUp entries to the object's EventTrigger, which must be present. Each
 * handler does nothing when there is no GameManager or hero.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class AimAttack : MonoBehaviour {

    protected Vector2 startCenterPosition;

    private RectTransform rectTrans;

    // Use this for initialization
    void Start () {
        rectTrans = GetComponent<RectTransform>();
        startCenterPosition = rectTrans.position;

        // The listeners are added in code, so the EventTrigger needs no entries set up in the
        // inspector.
        EventTrigger trigger = GetComponent<EventTrigger>();
        EventTrigger.Entry entryBeginDrag = new EventTrigger.Entry();
        entryBeginDrag.eventID = EventTriggerType.PointerDown;
        entryBeginDrag.callback.AddListener((data) => { OnPointerDown((PointerEventData)data); });
        trigger.triggers.Add(entryBeginDrag);

        EventTrigger.Entry entryEndDrag = new EventTrigger.Entry();
        entryEndDrag.eventID = EventTriggerType.PointerUp;
        entryEndDrag.callback.AddListener((data) => { OnPointerUp((PointerEventData)data); });
        trigger.triggers.Add(entryEndDrag);
    }

    public void OnPointerDown(PointerEventData data) {
        if(GameManager.instance && GameManager.instance.hero) {
            GameManager.instance.hero.StartShooting();
        }
    }

    public void OnPointerUp(PointerEventData data) {
        if (GameManager.instance && GameManager.instance.hero) {
            GameManager.instance.hero.StopShooting();
        }
    }
}
