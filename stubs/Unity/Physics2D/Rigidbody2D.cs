// Stand-in for Unity's Rigidbody2D: no simulation; position and MovePosition act on the transform's x and y at once.
namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        private float m_AngularVelocity;

        public float angularVelocity
        {
            get => m_AngularVelocity;
            set => m_AngularVelocity = value;
        }

        public Vector2 position
        {
            get
            {
                Vector3 current = transform.position;
                return new Vector2(current.x, current.y);
            }
            set
            {
                transform.position = new Vector3(value.x, value.y, transform.position.z);
            }
        }

        public void MovePosition(Vector2 position)
        {
            this.position = position;
        }
    }
}
