// Stand-in for Unity's UnityEngine.EventSystems (event system, pointer data, event triggers): no input is ever dispatched headless.
namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        public int pixelDragThreshold { get; set; } = 10;
    }

    public class BaseEventData { }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
        public int pointerId { get; set; }
        public Vector2 position { get; set; }
    }

    public class EventTrigger : MonoBehaviour { }
}
