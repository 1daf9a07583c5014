// Stand-in for Unity's Rect: an axis-aligned rectangle given by its minimum corner and size.
namespace UnityEngine
{
    public struct Rect
    {
        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public Rect(Vector2 position, Vector2 size)
        {
            x = position.x;
            y = position.y;
            width = size.x;
            height = size.y;
        }

        public float x { get; set; }
        public float y { get; set; }
        public float width { get; set; }
        public float height { get; set; }

        public Vector2 position
        {
            get
            {
                return new Vector2(x, y);
            }
            set
            {
                x = value.x;
                y = value.y;
            }
        }

        public Vector2 size
        {
            get
            {
                return new Vector2(width, height);
            }
            set
            {
                width = value.x;
                height = value.y;
            }
        }

        // Setting the centre moves the rectangle and keeps its size.
        public Vector2 center
        {
            get
            {
                return new Vector2(x + width / 2f, y + height / 2f);
            }
            set
            {
                x = value.x - width / 2f;
                y = value.y - height / 2f;
            }
        }

        // Setting a min or max edge moves only that edge; the opposite edge stays put.
        public float xMin
        {
            get
            {
                return x;
            }
            set
            {
                float oldXMax = xMax;
                x = value;
                width = oldXMax - value;
            }
        }

        public float yMin
        {
            get
            {
                return y;
            }
            set
            {
                float oldYMax = yMax;
                y = value;
                height = oldYMax - value;
            }
        }

        public float xMax
        {
            get
            {
                return x + width;
            }
            set
            {
                width = value - x;
            }
        }

        public float yMax
        {
            get
            {
                return y + height;
            }
            set
            {
                height = value - y;
            }
        }
    }
}
