// Stand-in for Unity's CapsuleCollider2D: no simulation; it can be switched off like any Behaviour.
namespace UnityEngine
{
    public class CapsuleCollider2D : Collider2D
    {
    }
}
