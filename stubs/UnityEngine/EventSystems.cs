// A stand-in for the Unity engine, not the real one: pointer event data and EventTrigger, whose entries the
// host fires with EventTrigger.Execute (there is no touch screen to raycast).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public enum EventTriggerType
    {
        PointerDown = 2, PointerUp = 3, PointerClick = 4, Drag = 5
    }

    public abstract class AbstractEventData
    {
    }

    public class BaseEventData : AbstractEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public int pointerId { get; set; }
    }

    public class UIBehaviour : MonoBehaviour
    {
    }
    public class EventSystem : UIBehaviour
    {
    }


    public class EventTrigger : MonoBehaviour
    {
        [Serializable] public class TriggerEvent : UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        List<Entry> m_Delegates;
        public List<Entry> triggers { get => m_Delegates ??= new List<Entry>(); }

        /// <summary>Host: runs the callbacks of the entries of that type on every enabled EventTrigger of go.</summary>
        public static void Execute(GameObject go, EventTriggerType type, PointerEventData data)
        {
            foreach (EventTrigger t in go.GetComponents<EventTrigger>())
                if (t.enabled) t.Run(type, data);
        }
        void Run(EventTriggerType id, BaseEventData data)
        {
            foreach (Entry e in triggers.ToArray())
                if (e.eventID == id) e.callback?.Invoke(data);
        }
    }
}
