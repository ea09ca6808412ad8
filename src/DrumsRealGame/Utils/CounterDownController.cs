/*
 * Runs an on-screen 3-2-1-GO countdown before play starts or resumes. StarCounting puts the game
 * model into its count state, shows the child display and starts a chain of coroutines, one per
 * number, each scaling this transform from 1 to 1.5. After "GO!" the display is hidden, and play
 * continues either from the MIDI player's rescue point or by unpausing the game.
 */
using UnityEngine;
using System.Collections;
using Torvotor.DrumsRealGame.Game;
using Torvotor.Utils;
using UnityEngine.UI;

namespace Torvotor.DrumsRealGame.Utils
{
		public class CounterDownController : MonoBehaviour
		{
				private const float showTime = 0.5f;
				private bool isRescue;
				private Text _text;
				private GameObject _obj;
				private int startCount = 3;

				private Text text {
						get {
								if (_text == null) {
										_text = GetComponentInChildren<Text> ();
								}

								return _text;
						}
				}

				private GameObject obj {
						get {
								if (_obj == null) {
										// Finds the child named "Object" once and hides it on
										// first access, so it stays hidden until a countdown
										// begins.
										_obj = transform.Find ("Object").gameObject;
										_obj.gameObject.SetActive (false);
								}
								
								return _obj;
						}
				}

				private void Awake ()
				{
					obj.gameObject.SetActive (false);

				}

				public void StarCounting (bool isRescue)
				{
						GameManager.Instance.GameController.GameModel.GameState = GameModel.GameStates.CountToStart;
						this.isRescue = isRescue;
						obj.gameObject.SetActive (true);
						StartCoroutine (CountingDown (startCount));
				}

				private IEnumerator CountingDown (int value)
				{
						float elapsedTime = 0f;
						Vector3 startScale = Vector3.one;
						Vector3 destScale = Vector3.one * 1.5f;

						if (value > 0) {

								text.text = value.ToString ();
						} else {

								text.text = "GO!";
						}

						transform.localScale = startScale;

						while (elapsedTime < showTime) {
								// Each step lasts showTime and is timed with IndependentTime. The
								// steps 3, 2, 1 and GO make four half-second steps, about 2
								// seconds in all.
								elapsedTime += IndependentTime.deltaTime;
								transform.localScale = Vector3.Lerp (startScale, destScale, elapsedTime / showTime);

								yield return new WaitForEndOfFrame ();
						}

						transform.localScale = destScale;

						if (value > 0) {

								// Counting goes on in a new coroutine, and this one ends after the
								// call.
								StartCoroutine (CountingDown (value - 1));
						} else {

								obj.gameObject.SetActive (false);

								if (isRescue) {

										GameManager.Instance.MidiPlayer.PlayFromRescue ();
								} else {

										GameController.Instance.UnPauseGame ();
								}
						}
				}
		}
}
