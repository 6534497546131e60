// Stand-in for Unity's UI event system (Unity cannot be had here): the event data a pointer
// callback receives and the scene's event system (made on demand).
namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        private static EventSystem _current;

        /// <summary>
        /// With none in the scene, one is made.
        /// </summary>
        public static EventSystem current
        {
            get
            {
                if (_current == null)
                    _current = new GameObject("EventSystem").AddComponent<EventSystem>();
                return _current;
            }
        }

        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject selected)
        {
            currentSelectedGameObject = selected;
        }
    }

    public class BaseEventData
    {
        /// <summary>
        /// As in Unity; nothing here reads the event system.
        /// </summary>
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public int pointerId { get; set; }
    }
}
