/*
 * Fades a "fader" sprite and one randomly chosen child of "icons" together from transparent to
 * white. Awake picks the icon once, so every Show on the same instance reuses it. The speed passed
 * to Show is the fade length in seconds.
 */
using UnityEngine;
using System.Collections;

namespace Torvotor.DrumsRealGame
{
    public class ScreenFader : MonoBehaviour
    {
        /// <summary>
        /// speed of the fading effect
        /// </summary>
        float speed;
        Color clearColor = Color.clear;
        Color blackColor = Color.black;
        Color whiteColor = Color.white;

        /// <summary>
        /// the list with all components
        /// </summary>
        SpriteRenderer[] sprites;

        void Awake()
        {
            Debug.Log("ScreenFader Start()");

            sprites = new SpriteRenderer[2];

            sprites[0] = transform.Find("fader").GetComponent<SpriteRenderer>();
            // The int overload of Random.Range excludes its upper bound, so the index runs from 0
            // to childCount - 1.
            sprites[1] = GetRandomIcon();

            sprites[0].color = clearColor;
            sprites[1].color = clearColor;
        }

        public void Show(float speed)
        {
            Debug.Log("ScreenFader Show()");
            this.speed = speed;

            sprites[1].gameObject.SetActive(true);

            StartCoroutine(FadeOutCoroutine());
        }

        IEnumerator FadeOutCoroutine()
        {
            float time = 0.0f;
            while (time < 1.0f)
            {
                sprites[0].color = Color.Lerp(clearColor, whiteColor, time);
                sprites[1].color = Color.Lerp(clearColor, whiteColor, time);

                // With speed 2 at 60 fps, time rises by about 0.0083 per frame and reaches 1 after
                // roughly 2 seconds of scaled time.
                time += Time.deltaTime / speed;
                yield return null;
            }
            // The loop exits before applying time = 1, so both sprites are set to full white here.
            sprites[0].color = whiteColor;
            sprites[1].color = whiteColor;
        }

        SpriteRenderer GetRandomIcon()
        {
            Transform panel = transform.Find("icons");

            int id = Random.Range(0, panel.childCount);
            SpriteRenderer sprite = panel.GetChild(id).GetComponent<SpriteRenderer>();

            return sprite;
        }
    }
}
