// Stand-ins for Unity's Collider2D, BoxCollider2D and CircleCollider2D (shapes only; no physics).
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        private Vector2 offsetValue;

        public Vector2 offset
        {
            get { return offsetValue; }
            set { offsetValue = value; }
        }

        // World bounds: the shape around the object's position plus offset, scaled by the world scale.
        public Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                Vector2 size = LocalSize();
                Vector3 center = transform.position + new Vector3(offsetValue.x * scale.x, offsetValue.y * scale.y, 0f);
                return new Bounds(center, new Vector3(size.x * scale.x, size.y * scale.y, 0f));
            }
        }

        internal virtual Vector2 LocalSize()
        {
            return Vector2.zero;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        private Vector2 sizeValue = Vector2.one;

        public Vector2 size
        {
            get { return sizeValue; }
            set { sizeValue = value; }
        }

        internal override Vector2 LocalSize()
        {
            return sizeValue;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        /// <summary>
        /// No radius property here, so every circle is 0.5 units in radius, unlike Unity, where
        /// radius can be set.
        /// </summary>
        private float radiusValue = 0.5f;

        internal override Vector2 LocalSize()
        {
            return new Vector2(2f * radiusValue, 2f * radiusValue);
        }
    }
}
