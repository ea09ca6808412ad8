/*
 * Finds three child light containers when the object wakes, adds them to the transformList
 * inherited from BaseAnimationController, and switches them all on or off together.
 */
using UnityEngine;
using Torvotor.DrumsRealGame.Utils;

namespace Torvotor.DrumsRealGame.Game{
	public class PartyLightController : BaseAnimationController {

		Transform light;
		Transform light1;
		Transform light2;

		private void Awake()
		{
			// transform.Find returns null for a missing child, so a renamed container would add
			// null and make both loops below throw.
			light = transform.Find("LightContainer");
			light1 = transform.Find("LightContainer1");
			light2 = transform.Find("LightContainer2");
			transformList.Add(light);
			transformList.Add(light1);
			transformList.Add(light2);
		}

		public void DisableLights()
		{
			foreach (Transform tr in transformList)
			{
				tr.gameObject.SetActive(false);
			}
		}

		public void EnableLights()
		{
			foreach (Transform tr in transformList)
			{
				tr.gameObject.SetActive(true);
			}
		}
	}
}
