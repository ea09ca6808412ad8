/*
 * Rocks each transform in transformList about its Z axis without end. Each one swings to a random
 * angle over a random duration, then back to zero rotation, then repeats. The motion runs only
 * while the Effects setting is on, and the Settings.OnToggleEffect subscription held while enabled
 * starts or stops it. Nothing here adds to the protected transformList, so it must be filled
 * before Start calls Play.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Torvotor.DrumsRealGame.Game;
using static Torvotor.DrumsRealGame.Game.Settings;

namespace Torvotor.DrumsRealGame.Utils
{
    public class BaseAnimationController : MonoBehaviour
    {
        protected List<Transform> transformList = new List<Transform>();

        /// <summary>
        /// These are passed to the int overload of Random.Range, whose upper bound is exclusive, so
        /// angles run from -30 to 29 degrees.
        /// </summary>
        protected int minRotation = -30;
        protected int maxRotation = 30;
        /// <summary>
        /// The float overload of Random.Range is inclusive, so each swing lasts between 1 and 2
        /// seconds.
        /// </summary>
        protected float minTime = 1;
        protected float maxTime = 2;

        void OnEnable()
        {
            Settings.OnToggleEffect += Settings_OnToggleEffect;
        }

        void OnDisable()
        {
            Settings.OnToggleEffect -= Settings_OnToggleEffect;
        }

        void Start()
        {
            Play();
        }

        public void Play()
        {
            if (GameManager.Instance.SettingsInstance.GetBoolValue(SettingsValuesNames.Effects))
            {
                foreach (Transform item in transformList)
                {
                    // Each item gets its own coroutine chain, delayed by Queue to the end of the
                    // current frame.
                    StartCoroutine(Queue(item));
                }
            }
        }

        public void Stop()
        {
            StopAllCoroutines();
        }

        void Settings_OnToggleEffect()
        {
            if (GameManager.Instance.SettingsInstance.GetBoolValue(SettingsValuesNames.Effects))
            {
                Play();
            }
            else
            {
                // This also stops the chains started by name, leaving each item at whatever angle
                // it had reached.
                StopAllCoroutines();
            }
        }

        IEnumerator Queue(Transform item)
        {
            yield return new WaitForEndOfFrame();
            // Animation and BackAnimation start each other when they finish, so an item keeps
            // swinging until the coroutines are stopped.
            StartCoroutine("Animation", item);
        }

        IEnumerator Animation(Transform item)
        {
            float elapsedTime = 0;
            float time = UnityEngine.Random.Range(minTime, maxTime);

            Quaternion startingRotation = item.localRotation;
            Quaternion targetRotation = Quaternion.Euler(new Vector3(startingRotation.x, startingRotation.y, UnityEngine.Random.Range(minRotation, maxRotation)));

            while (elapsedTime < time)
            {
                elapsedTime += Time.deltaTime;
                // On the last frame, elapsedTime / time can exceed 1. Slerp clamps t to the range
                // 0 to 1, so the item ends exactly on the target.
                item.localRotation = Quaternion.Slerp(startingRotation, targetRotation, elapsedTime / time);
                yield return new WaitForEndOfFrame();
            }

            yield return 0;
            StartCoroutine("BackAnimation", item);
        }

        IEnumerator BackAnimation(Transform item)
        {
            float elapsedTime = 0;
            float time = UnityEngine.Random.Range(minTime, maxTime);

            Quaternion startingRotation = item.localRotation;
            // The return swing always goes to zero rotation on all axes, whatever rotation the
            // item began with.
            Quaternion targetRotation = Quaternion.Euler(Vector3.zero);

            while (elapsedTime < time)
            {
                elapsedTime += Time.deltaTime;
                item.localRotation = Quaternion.Slerp(startingRotation, targetRotation, elapsedTime / time);
                yield return new WaitForEndOfFrame();
            }

            yield return 0;
            StartCoroutine("Animation", item);
        }
    }
}
