/*
 * Moves five child lights named Light0 to Light4 around the lower half of the orthographic view.
 * Each light runs its own endless coroutine that glides to a random point, waits a random 0.1 to
 * 0.7 seconds, then restarts itself toward a new point.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Torvotor.Utils;

namespace Torvotor.DrumsRealGame.Game
{
	public class LightsController : MonoBehaviour 
	{
		Transform light1;
		Transform light2;
		Transform light3;
		Transform light4;
		Transform light5;
		
		float width;
		float height;

        /// <summary>
        /// Returns a fresh random value on every read, so each wait gets its own length.
        /// </summary>
        private float randomDelay
        {
            get
            {
                return Random.Range(0.1f, 0.7f);
            }
        }

		List<Transform> lightList = new List<Transform>();

	    void Awake()
		{
			light1 = transform.Find("Light0");
			light2 = transform.Find("Light1");
			light3 = transform.Find("Light2");
			light4 = transform.Find("Light3");
			light5 = transform.Find("Light4");

			lightList.Add(light1);
			lightList.Add(light2);
			lightList.Add(light3);
			lightList.Add(light4);
			lightList.Add(light5);

			height = Settings.OrthographicHeight;
			width = Settings.OrthographicWidth;
		}
		
		void Start()
		{
			foreach (Transform item in lightList)
			{
                StartCoroutine("LightAnimation", item);
			}
		}


		private IEnumerator Lights(Transform item)
		{
			yield return new WaitForSeconds(randomDelay);
			item.GetComponentInChildren<SpriteRenderer>().color = Color.clear;
			yield return new WaitForSeconds(randomDelay + 0.25f);
			item.GetComponentInChildren<SpriteRenderer>().color = Color.white;
			StartCoroutine(Lights(item));
		}

		private IEnumerator LightAnimation(Transform obj)
		{
			float elapsedTime = 0.0f;
            float time = 2.0f;
			// x spans the full view width, while y runs only from the bottom edge to the centre.
			Vector3 destination = new Vector3(Random.Range(-width/2, width/2), Random.Range(-height/2, 0), obj.transform.position.z);
			
			while (elapsedTime < time && Vector3.Distance(obj.transform.position, destination) > 0.01f)
			{
				obj.transform.position = Vector3.Slerp(obj.transform.position, destination, (elapsedTime / time));
				// Halving deltaTime stretches the 2-unit timeline to about 4 seconds. Slerp starts
				// from the current position each frame with a growing t, so the light closes in
				// faster as it goes. The loop also stops early once it is within 0.01 units.
				elapsedTime += Time.deltaTime / 2;
				yield return null;
			}
			
			yield return new WaitForSeconds(randomDelay);

			StartCoroutine("LightAnimation", obj);
		}
	}
}
