// Stand-in for Unity's PointerEventData: the pointer movement that a host passes to drag handlers.
namespace UnityEngine.EventSystems
{
    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public Vector2 delta { get; set; }
    }
}
