// Stand-in for Unity's Texture2D: a blank placeholder with no pixels.
namespace UnityEngine
{
    public class Texture2D : Object
    {
        public Texture2D(int width, int height)
        {
        }
    }
}
