// Stand-in for the Unity engine (not Unity's code): the event system's pointer data and handler interfaces,
// written from the callers in src. The host calls the handlers of the object under the pointer.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; private set; }

        // The object under the pointer, as the host last moved it.
        public GameObject hovered;

        private void OnEnable()
        {
            // Nothing clears current when this system is disabled or destroyed, unlike Unity,
            // which drops a disabled system from current.
            current = this;
        }

        public bool IsPointerOverGameObject()
        {
            // True whenever the hovered object has a RectTransform, unlike Unity, which asks the
            // event system's raycasters whether a raycast target is under the pointer.
            return hovered != null && hovered.transform is RectTransform;
        }
    }

    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem)
        {
        }
    }

    public enum EventTriggerType
    {
        PointerEnter,
        PointerExit,
        PointerDown,
        PointerUp
    }

    // The editor's links from pointer events to methods.
    public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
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

        private void Fire(EventTriggerType type, BaseEventData data)
        {
            foreach (Entry entry in triggers)
            {
                if (entry.eventID == type)
                {
                    entry.callback.Invoke(data);
                }
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            Fire(EventTriggerType.PointerEnter, eventData);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            Fire(EventTriggerType.PointerExit, eventData);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            Fire(EventTriggerType.PointerDown, eventData);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            Fire(EventTriggerType.PointerUp, eventData);
        }
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }
}
