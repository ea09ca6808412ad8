using UnityEngine;

namespace Torvotor.Utils
{
    // Keeps its object horizontalMargin from the top or bottom edge and verticalMargin from the
    // left or right edge of the main camera's view: the edges its object starts nearest to
    // (an object starting on a centre line keeps that coordinate).
    public class ScreenRelativePosition : MonoBehaviour
    {
        public float horizontalMargin;
        public float verticalMargin;

        private float sideX;
        private float sideY;

        private void Start()
        {
            Camera cam = Camera.main;
            if (cam == null)
            {
                return;
            }
            Vector3 offset = transform.position - cam.transform.position;
            sideX = offset.x > 0f ? 1f : (offset.x < 0f ? -1f : 0f);
            sideY = offset.y > 0f ? 1f : (offset.y < 0f ? -1f : 0f);
            UpdatePosition();
        }

        private void Update()
        {
            UpdatePosition();
        }

        private void UpdatePosition()
        {
            Camera cam = Camera.main;
            if (cam == null)
            {
                return;
            }
            float halfHeight = cam.orthographicSize;
            float halfWidth = halfHeight * cam.aspect;
            Vector3 center = cam.transform.position;
            Vector3 position = transform.position;
            if (sideX != 0f)
            {
                position.x = center.x + sideX * (halfWidth - verticalMargin);
            }
            if (sideY != 0f)
            {
                position.y = center.y + sideY * (halfHeight - horizontalMargin);
            }
            transform.position = position;
        }
    }
}
