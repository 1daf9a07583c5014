// Stand-in for Unity's QueryTriggerInteraction: accepted by the queries; the stand-in has no triggers to leave out.
namespace UnityEngine
{
    public enum QueryTriggerInteraction
    {
        Collide
    }
}
