/*
 * Spins a target object about its local Y axis at speedRotate degrees per second and lets the user
 * turn it by dragging. Start registers drag, pointer-down and pointer-up listeners on this
 * object's EventTrigger. While a pointer is down the automatic spin pauses, and dragging rotates
 * by the horizontal pointer delta.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Rotate3DObject : MonoBehaviour
{
    public Transform rotateObject;
    public float speedRotate = 20;

    private bool isTouch = false;

    // Use this for initialization
    void Start()
    {
        // Needs an EventTrigger component on this object, and the entries are added to it in code.
        EventTrigger trigger = GetComponent<EventTrigger>();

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

    // Update is called once per frame
    void Update()
    {
        if (!isTouch)
        {
            if (rotateObject)
            {
                // Only the Y angle changes, while x and z are written back unchanged. At the
                // default of 20, one full turn takes 18 seconds.
                rotateObject.transform.localEulerAngles = new Vector3(rotateObject.transform.localEulerAngles.x, rotateObject.transform.localEulerAngles.y + speedRotate * Time.deltaTime, rotateObject.transform.localEulerAngles.z);
            }
        }
    }

    public void OnDrag(PointerEventData data)
    {
        if (rotateObject)
        {
            // Each unit of horizontal delta is one degree: dragging right by 10 turns the object
            // -10 degrees.
            rotateObject.transform.localEulerAngles = new Vector3(rotateObject.transform.localEulerAngles.x, rotateObject.transform.localEulerAngles.y - data.delta.x, rotateObject.transform.localEulerAngles.z);
        }
    }

    public void OnPointerDown(PointerEventData data)
    {
        // Pauses the automatic spin in Update until the pointer is released.
        isTouch = true;
    }

    public void OnPointerUp(PointerEventData data)
    {
        isTouch = false;
    }
}
