// Stand-in for UnityEngine.EventSystems (plain: UIBehaviour, the pointer handler interfaces, EventTrigger and the
// event data that src uses). PointerEvents.Send, which the host calls with each touch, routes it as the event system
// would, to EventTriggers only: PointerDown to the active triggers under the touch (their RectTransform through their
// canvas's camera; one without a rect covers the screen), then Drag, PointerUp and (after a drag) EndDrag to those.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
        // Screen position of the pointer.
        public Vector2 position { get; set; }

        // Its move since the last event.
        public Vector2 delta { get; set; }
    }

    public enum EventTriggerType
    {
        PointerDown,
        PointerUp,
        Drag,
        EndDrag
    }

    public class EventTrigger : MonoBehaviour
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData>
        {
        }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();

        internal void Send(EventTriggerType id, BaseEventData data)
        {
            foreach (Entry entry in triggers.ToArray())
            {
                if (entry.eventID == id)
                {
                    entry.callback.Invoke(data);
                }
            }
        }
    }

    /// <summary>Host-facing: the event system's routing of a touch to the EventTriggers (see the top comment).</summary>
    public static class PointerEvents
    {
        static readonly List<EventTrigger> pressed = new List<EventTrigger>();
        static bool dragged;

        public static void Send(Touch touch)
        {
            PointerEventData data = new PointerEventData { position = touch.position, delta = touch.deltaPosition };
            if (touch.phase == TouchPhase.Began)
            {
                pressed.Clear();
                dragged = false;
                foreach (EventTrigger trigger in Object.FindObjectsOfType<EventTrigger>())
                {
                    RectTransform rect = trigger.transform as RectTransform;
                    Canvas canvas = trigger.GetComponentInParent<Canvas>();
                    if (trigger.isActiveAndEnabled && (rect == null || RectTransformUtility.RectangleContainsScreenPoint(rect, touch.position, canvas == null ? null : canvas.worldCamera)))
                    {
                        pressed.Add(trigger);
                    }
                }
            }
            foreach (EventTrigger trigger in pressed.ToArray())
            {
                if (trigger == null || !trigger.isActiveAndEnabled)
                {
                    continue;
                }
                switch (touch.phase)
                {
                    case TouchPhase.Began:
                        trigger.Send(EventTriggerType.PointerDown, data);
                        break;
                    case TouchPhase.Moved:
                        dragged = true;
                        trigger.Send(EventTriggerType.Drag, data);
                        break;
                    case TouchPhase.Ended:
                    case TouchPhase.Canceled:
                        trigger.Send(EventTriggerType.PointerUp, data);
                        if (dragged)
                        {
                            trigger.Send(EventTriggerType.EndDrag, data);
                        }
                        break;
                }
            }
            if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                pressed.Clear();
            }
        }
    }
}
