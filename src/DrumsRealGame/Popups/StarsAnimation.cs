/*
 * Dims three child star sprites, waits about one second of real time, then lights up to three of
 * them, plays a sound effect and shows a firework particle object. Awake caches the children by
 * name and hides the firework. ShowStars resets that state and starts the timed coroutine, so it
 * relies on Awake having run first.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Torvotor.Audio;

namespace Torvotor.DrumsRealGame.Popups
{
    public class StarsAnimation : MonoBehaviour
    {
        SpriteRenderer[] stars;
        ParticleSystem fx;

        Color colorActive = Color.white;
        /// <summary>
        /// An alpha of 60 out of 255 leaves unearned stars faintly visible rather than hidden.
        /// </summary>
        Color colorDeactive = new Color32(255, 255, 255, 60);

        public AudioClip poofSound;


        void Awake()
        {
            stars = new SpriteRenderer[3];

            stars[0] = transform.Find("Star00").GetComponent<SpriteRenderer>();
            stars[1] = transform.Find("Star01").GetComponent<SpriteRenderer>();
            stars[2] = transform.Find("Star02").GetComponent<SpriteRenderer>();

            fx = transform.Find("FireworkParticle").GetComponent<ParticleSystem>();

            fx.gameObject.SetActive(false);
        }

        public void ShowStars(int no)
        {
            // Resetting here means a repeated call starts again from dim stars and no firework.
            fx.gameObject.SetActive(false);

            foreach (SpriteRenderer star in stars)
            {
                star.color = colorDeactive;
            }

            StartCoroutine(ShowStarsCoroutine(no));
        }

        IEnumerator ShowStarsCoroutine(int no)
        {

            // realtimeSinceStartup ignores Time.timeScale, so the delay still elapses while the
            // game is paused.
            float prevTime = Time.realtimeSinceStartup;
            float delta = 0f;
            float tmpTime = 0f;

            while (tmpTime < 1f)
            {
                delta = Time.realtimeSinceStartup - prevTime;
                prevTime = Time.realtimeSinceStartup;
                tmpTime += delta;
                yield return null;
            }

            // Zero or a negative count leaves every star dim and plays no sound or firework.
            if (no <= 0)
                yield break;

            switch (no)
            {
                case 1:
                    stars[0].color = colorActive;
                    break;
                case 2:
                    stars[0].color = colorActive;
                    stars[1].color = colorActive;
                    break;
                // Any count of 3 or more lights all three stars, so 5 gives three.
                default:
                    foreach (SpriteRenderer star in stars)
                    {
                        star.color = colorActive;
                    }
                    break;
            }

            AudioManager.Instance.GetAudioSource(AudioSourceNames.Effects).PlayOneShot(poofSound);
            fx.gameObject.SetActive(true);

        }
    }
}
