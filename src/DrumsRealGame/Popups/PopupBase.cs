/*
 * Base for the game's popups. It places the popup in front of the main camera. Show and Hide
 * animate a child "FullScreenPopup" by scaling it between zero and one while a "Background" sprite
 * fades in or out over the same 0.15 seconds, all as coroutines stepped by
 * IndependentTime.deltaTime. IsActive turns true as soon as Show starts, but false only once the
 * hide animation has finished and the popup is deactivated.
 */
using System.Collections;
using UnityEngine;
using Torvotor.Utils;

namespace Torvotor.DrumsRealGame.Popups
{
    public class PopupBase : MonoBehaviour
    {
        protected Color baseBackgroundColor;
        protected bool isActive;
        private const float animationTime = .15f;
        private GameObject fullScreenPopup;
        protected float yFinalPosition = -50f;
        private SpriteRenderer backgroundSprite;


        public bool IsActive
        {
            get { return isActive; }
            set { isActive = value; }
        }

        /// <summary>
        /// The children named "FullScreenPopup" and "Background" must exist directly under this
        /// transform; each lookup is cached on first use.
        /// </summary>
        protected GameObject FullScreenPopup
        {
            get
            {
                if (fullScreenPopup == null)
                {
                    fullScreenPopup = transform.Find("FullScreenPopup").gameObject;
                }
                return fullScreenPopup;
            }
        }

        protected SpriteRenderer BackgroundSprite
        {
            get
            {
                if (backgroundSprite == null)
                {
                    backgroundSprite = transform.Find("Background").GetComponent<SpriteRenderer>();
                }
                return backgroundSprite;
            }
        }


        protected void Awake()
        {
            // Centres the popup on the camera's x and y. yFinalPosition is used as z, so a
            // subclass must set it before calling this method.
            transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, yFinalPosition);

            // The authored background colour is kept as the fade target for backgroundShow and as
            // the starting colour for backgroundHide.
            baseBackgroundColor = BackgroundSprite.color;
        }

        public void Show()
        {
            FullScreenPopup.SetActive(true);
            isActive = true;
            StartCoroutine(show());
            StartCoroutine(backgroundShow());
        }

        public void Hide()
        {
            StartCoroutine(hide());
            StartCoroutine(backgroundHide());
        }

        IEnumerator show()
        {
            float elapsedTime = 0f;
            Vector3 startingScale = Vector3.zero;
            Vector3 destination = Vector3.one;

            while (elapsedTime < animationTime)
            {
                elapsedTime += IndependentTime.deltaTime;
                // Lerp clamps its fraction to 1, so overshoot on the last frame does no harm; for
                // example, with 0.05 s frames the scale goes 0.33, 0.67, 1 over three frames.
                FullScreenPopup.transform.localScale = Vector3.Lerp(startingScale, destination, elapsedTime / animationTime);
                yield return new WaitForEndOfFrame();
            }

            FullScreenPopup.transform.localScale = destination;
        }

        IEnumerator hide()
        {
            float elapsedTime = 0f;
            Vector3 startingScale = Vector3.one;
            Vector3 destination = Vector3.zero;

            while (elapsedTime < animationTime)
            {
                elapsedTime += IndependentTime.deltaTime;
                FullScreenPopup.transform.localScale = Vector3.Lerp(startingScale, destination, elapsedTime / animationTime);
                yield return new WaitForEndOfFrame();
            }

            FullScreenPopup.transform.localScale = destination;

            FullScreenPopup.SetActive(false);
            isActive = false;
        }

        IEnumerator backgroundHide()
        {
            float elapsedTime = 0f;
            float time = animationTime;
            BackgroundSprite.color = baseBackgroundColor;
            while (elapsedTime < time)
            {
                // Lerping from the current colour instead of a fixed start makes the fade ease
                // out. The first step uses a fraction of 0 because elapsedTime grows after the
                // lerp, and the exact target colour is set after the loop.
                BackgroundSprite.color = Color.Lerp(BackgroundSprite.color, Color.clear, elapsedTime / time);
                elapsedTime += IndependentTime.deltaTime;
                yield return null;
            }
            BackgroundSprite.color = Color.clear;
            BackgroundSprite.gameObject.SetActive(false);
        }

        IEnumerator backgroundShow()
        {
            float elapsedTime = 0f;
            float time = animationTime;
            BackgroundSprite.gameObject.SetActive(true);
            BackgroundSprite.color = Color.clear;
            while (elapsedTime < time)
            {
                BackgroundSprite.color = Color.Lerp(BackgroundSprite.color, baseBackgroundColor, elapsedTime / time);
                elapsedTime += IndependentTime.deltaTime;
                yield return null;
            }
            BackgroundSprite.color = baseBackgroundColor;
        }
    }
}
