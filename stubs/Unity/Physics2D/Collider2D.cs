// Stand-in for Unity's Collider2D: no simulation; the collider that a host passes with OnTriggerEnter2D.
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
    }
}
