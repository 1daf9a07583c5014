// Stand-in for Unity's BaseEventData: the event data that UI handlers receive.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }
}
