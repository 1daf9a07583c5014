// Stand-in for Unity's SphereCollider: the sphere that every stand-in Collider already is.
namespace UnityEngine
{
    public class SphereCollider : Collider
    {
    }
}
