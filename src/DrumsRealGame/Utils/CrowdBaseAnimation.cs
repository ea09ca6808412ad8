/*
 * Keeps every transform listed in items bobbing up and down in an endless rise-and-fall loop while
 * the effects setting is on. Play starts one coroutine chain per entry, and each chain runs Queue,
 * then Animation, then BackAnimation, which starts Animation again. Start calls Play once, and
 * toggling the setting either calls Play again or stops all chains. Nothing moves unless items is
 * filled before Play runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Torvotor.DrumsRealGame.Game;

namespace Torvotor.DrumsRealGame.Utils
{
	public class CrowdBaseAnimation : MonoBehaviour
	{
		/// <summary>
		/// Maps each animated transform to its resting local position; every rise starts from this
		/// stored value, not from where the transform currently is.
		/// </summary>
		protected Dictionary<Transform, Vector3> items = new Dictionary<Transform, Vector3> ();
		/// <summary>
		/// Each rise picks a height between minJump and maxJump, and each rise or fall lasts
		/// between minTime and maxTime seconds.
		/// </summary>
		protected float minJump = 0.5f;
		protected float maxJump = 0.75f;
		protected float minTime = 0.5f;
		protected float maxTime = 0.75f;
		
		#region Unity events
		
		private void OnEnable()
		{
			Settings.OnToggleEffect += Settings_OnToggleEffect;
		}
		
		private void OnDisable()
		{
			Settings.OnToggleEffect -= Settings_OnToggleEffect;
		}
		
		private void Start ()
		{
			Play();
		}
		
		#endregion
		
		protected void Play ()
		{
			if (GameManager.Instance.SettingsInstance.GetBoolValue (Settings.SettingsValuesNames.Effects)) {
				foreach (KeyValuePair<Transform, Vector3> item in items) {
					StartCoroutine (Queue (item));
				}
			}
		}
			
		#region Events
		
		private void Settings_OnToggleEffect()
		{
			if (GameManager.Instance.SettingsInstance.GetBoolValue(Settings.SettingsValuesNames.Effects)) {
				Play();
				
			} else {
				// Stopping the coroutines leaves each transform where it was mid-jump; it does not
				// return it to its rest position.
				StopAllCoroutines();
			}
		}
		
		#endregion
		
		#region Animations
		
		private IEnumerator Queue (KeyValuePair<Transform, Vector3> item)
		{
			yield return new WaitForEndOfFrame ();
			StartCoroutine (Animation (item));
		}
		
		private IEnumerator Animation (KeyValuePair<Transform, Vector3> item)
		{
			float elapsedTime = 0f;
			float time = Random.Range (minTime, maxTime);
			Vector3 startingPosition = item.Value;			
			// For example, a rest y of 0 and a roll of 0.6 give a destination y of 0.6.
			Vector3 destination = startingPosition + Vector3.up * Random.Range(minJump, maxJump);
			
			while (elapsedTime < time) {
				elapsedTime += Time.deltaTime;
				// On the last frame elapsedTime / time can pass 1; Lerp clamps it, and the line
				// after the loop snaps to the exact destination.
				item.Key.localPosition = Vector3.Lerp (startingPosition, destination, elapsedTime / time);
				
				yield return new WaitForEndOfFrame ();
			}
			
			item.Key.localPosition = destination;
			
			StartCoroutine (BackAnimation (item));
		}
		
		private IEnumerator BackAnimation (KeyValuePair<Transform, Vector3> item)
		{
			float elapsedTime = 0f;
			float time = Random.Range (minTime, maxTime);
			// The fall starts from the peak actually reached and ends at the stored rest position.
			Vector3 startingPosition = item.Key.localPosition;
			Vector3 destination = item.Value;
			
			while (elapsedTime < time) {
				elapsedTime += Time.deltaTime;
				item.Key.localPosition = Vector3.Lerp (startingPosition, destination, elapsedTime / time);
				
				yield return new WaitForEndOfFrame ();
			}
			
			item.Key.localPosition = destination;
			
			// Starting the rise again makes the loop endless until StopAllCoroutines runs.
			StartCoroutine (Animation (item));
		}
		
		#endregion
		
	}
}
