/*
 * Makes the object pulse endlessly by easing its local scale back and forth between 0.9 and 1 on x
 * and y, with z kept at 1. It starts small and heads toward full size first.
 */
using UnityEngine;
using Torvotor.Utils;


namespace Torvotor.DrumsRealGame.GUI
{

    public class PulsationAnimation : MonoBehaviour
    {
        private Transform _transform;
        public float smoothTime = 0.3f;

        Vector3 velocity = Vector3.zero;

        Vector3 tmpScale, smallScale, bigScale, targetScale;
        bool isIncreas = true;

        double tmpTime;

        void Start()
        {
            _transform = GetComponent<Transform>();

            smallScale = new Vector3(0.9f, 0.9f, 1f);
            bigScale = new Vector3(1f, 1f, 1f);

            targetScale = bigScale;

            _transform.localScale = smallScale;

            isIncreas = true;
        }

        void Update()
        {
            // The small and big scales are about 0.141 apart, so the target flips once the scale
            // is within 0.05 of it, before SmoothDamp's slow final approach. When isIncreas is
            // true, the scale is heading toward bigScale.
            if (Vector3.Distance(_transform.localScale, targetScale) < 0.05f)
            {
                if (isIncreas)
                {
                    targetScale = smallScale;
                }
                else
                {
                    targetScale = bigScale;
                }
                isIncreas = !isIncreas;
            }
            // velocity is kept between frames and across target flips, as SmoothDamp requires. The
            // step uses IndependentTime.deltaTime.
            _transform.localScale = Vector3.SmoothDamp(_transform.localScale, targetScale, ref velocity, smoothTime, Mathf.Infinity, IndependentTime.deltaTime);

        }
    }
}
