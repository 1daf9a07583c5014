// Stand-in for Unity's Rigidbody: no simulation; it only marks the object as a body.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
    }
}
