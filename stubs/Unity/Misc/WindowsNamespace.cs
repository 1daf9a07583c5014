// Stand-in for Unity's UnityEngine.Windows namespace: the game imports it and uses nothing in it.
namespace UnityEngine.Windows
{
    internal static class NamespacePlaceholder
    {
    }
}
