/*
 * A falling drum note: Init places it startYPosition above its drum's target and fades the purple
 * ball in, and Move sets its height from a 0–1 progress value. A hit calls AfterClick, which swaps
 * to the yellow ball and shows the particle. ResetNote scores an auto-played note or a miss. Hide
 * fades and enlarges the note, then AfterHide restores its colors and scale, raises OnLastNote for
 * the drum's last note and returns the object to the ObjectPooler. The fade coroutines share
 * destColor, and each sets its alpha before lerping toward it.
 */
using UnityEngine;
using System.Collections;
using Torvotor.DrumsRealGame.Utils;

namespace Torvotor.DrumsRealGame.Game
{
	public class NoteObject : MonoBehaviour
	{
		#region Constants
		private const float alphachangeCounter = 0.5f;
		/// <summary>
		/// Init adds this to the target's y, so a target at y -3 gives a start height of 3.5.
		/// </summary>
		private const float startYPosition = 6.5f;
		#endregion
		
		#region Private variables
		/// <summary>
		/// Transparent white; AfterHide gives the purple ball this color so the next Init fade
		/// starts from alpha 0.
		/// </summary>
		private Color newColor = new Color(1f, 1f, 1f, 0f);
		private Color destColor = Color.white;
		
		private bool isActive = true;
		
		private Vector3 targetPosition;
		private SpriteRenderer purpleBall;
		private SpriteRenderer yellowBall;
		private SpriteRenderer currentSprite;
		private Transform _transform;
		private Vector3 startPos;

		SpriteRenderer tmpRenderer;
		Vector3 tmpPosition;
		GameObject particle;
        #endregion

		public Drum drum;
		public AudioSource source;

		public bool isReachSheduled;
		public bool isHide;

        NativePlayer nativePlayer;

        public delegate void NoteAction();
        public static event NoteAction OnLastNote;
		
		public bool IsActive { get { return isActive; } }

        protected NativePlayer NativePlayer
        {
            get
            {
                if (nativePlayer == null)
                {
                    nativePlayer = GameManager.Instance.NativePlayer;
                }
                return nativePlayer;
            }
        }

        private bool pointsRecorded;
        public bool PointsRecorded { get { return pointsRecorded; } set { pointsRecorded = value; } }

        void Awake()
		{
			// Awake needs child objects named Yellow, Purple and ElectricityBoltParticle.
			yellowBall = transform.Find("Yellow").GetComponent<SpriteRenderer>();
			purpleBall = transform.Find("Purple").GetComponent<SpriteRenderer>();
			
			currentSprite = purpleBall;
			particle = transform.Find ("ElectricityBoltParticle").gameObject;
		}
		
		public void Init(Drum drum)
		{
			this.drum = drum;
			// Both positions copy the target's position, and only the start's y is raised, so the
			// note falls straight down.
			targetPosition = startPos = drum.Button.TargetObject.transform.position;
			startPos.y += startYPosition;
			
			if (_transform == null)
			{
				_transform = transform;
			}
			
			_transform.position = startPos;
			
			yellowBall.gameObject.SetActive(false);
			purpleBall.gameObject.SetActive(true);
			
			currentSprite = purpleBall;
			
			isReachSheduled = false;
			
			// Fades the purple ball from its current color to alpha 1 over 0.5 seconds.
			StartCoroutine(AlphaChange(1, alphachangeCounter));
		}

		void OnDisable()
		{
			particle.SetActive (false);
			// Disabling stops any running fade, so a hide interrupted this way never reaches
			// AfterHide.
			StopAllCoroutines ();
		}

		public void Reset()
		{
            PointsRecorded = false;
			isHide = false;

			StopAllCoroutines ();
		}
		
		/// <summary>
		/// Only the purple ball counts, so a note that has been hit and shows the yellow ball is
		/// never reported visible.
		/// </summary>
		public bool GetSpriteVisible()
		{
			if (purpleBall.gameObject.activeSelf)
			{
				if (purpleBall.color.a > 0.26f)
				{
					return true;
				}
			}
			return false;
		}
		 
		void SetAutoPlayerColor()
		{
			purpleBall.color = Color.gray;
			yellowBall.color = Color.gray;
		}
		
		#region Coroutines
		private IEnumerator AlphaChange(int destinationAlpha, float time)
		{
			float elapsedTime = 0.0f;
			
			destColor.a = destinationAlpha;
			
			while (elapsedTime < time)
			{
				// Each frame lerps from the already moved color with a growing fraction, so the
				// fade slows near its end, and the final assignment snaps to the exact target.
				currentSprite.color = Color.Lerp(currentSprite.color, destColor, elapsedTime / time);
				elapsedTime += Time.deltaTime;
				yield return null;
			}
			
			currentSprite.color = destColor;
		}
		
		private IEnumerator ScaleUp(float time)
		{
			float elapsedTime = 0.0f;
			
			Vector2 destination = Vector2.one * 1.2f;
			
			// The loop also ends once the x scale passes 1.15, and then the scale snaps to 1.2.
			while (elapsedTime < time && _transform.localScale.x < 1.15f)
			{
				_transform.localScale = Vector2.Lerp(_transform.localScale, destination, (elapsedTime / time));
				elapsedTime += Time.deltaTime;
				yield return null;
			}
			
			_transform.localScale = destination;
		}
		
		private IEnumerator HideAnimation(float time)
		{
			float elapsedTime = 0.0f;   
			
			Vector2 destination = Vector2.one * 1.2f;
			
			destColor.a = 0;
			
			while (elapsedTime < time)
			{
                currentSprite.color = Color.Lerp(currentSprite.color, destColor, elapsedTime / time);
                _transform.localScale = Vector2.Lerp(_transform.localScale, destination, (elapsedTime / time));
				elapsedTime += Time.deltaTime;
				yield return null;
			}

            currentSprite.color = destColor;
            _transform.localScale = destination;
			
			// Runs only if the coroutine finishes without being stopped.
			AfterHide();
		}
		#endregion
		
		public void Move(float time)
		{
			tmpPosition = this._transform.transform.position;
			// Mathf.Lerp clamps time to 0..1, so with a start at 3.5 and a target at -3, time 0.5
			// gives 0.25 and values past 1 hold the note at the target.
			tmpPosition.y = Mathf.Lerp(startPos.y, targetPosition.y, time);
			_transform.transform.position = tmpPosition;
		}
		
		public void ResetNote()
		{
			isReachSheduled = false;

			if (GameController.Instance.GameMode != GameController.GameModes.Demo)
			{
				// Auto-play counts the note as perfect and sets PointsRecorded, so the miss branch
				// below is skipped.
				if (drum.Button.AutoPlayer)
				{
					PointsRecorded = true;

					ScoreController.Combo = 1;
					ScoreController.currentStageObject.PerfectCount += 1;
					ScoreController.Score = Constants.Scores.PERFECT_POINTS;

                    drum.Button.hitController.ShowHit(HitController.HitKind.Perfect);
				}

				if (drum.Button != null)
				{
					drum.Button.ResetColor();
				}
				
				// A note never hit and not auto-played counts as a miss.
				if (!PointsRecorded)
				{
					ScoreController.Misses = 1;

                    drum.Button.hitController.ShowHit(HitController.HitKind.Miss);

                    GameController.Instance.PlayBooSound();
				}
			}
			else
			{
				// In demo mode the note only triggers the button's press behavior, with no
				// scoring.
				drum.Button.ButtonPressBehavior();
			}
		}
		
		public void Hide()
		{
			isHide = true;

			StartCoroutine(HideAnimation(alphachangeCounter));
		}
		
		private void AfterHide()
		{			
			isActive = true;

            PointsRecorded = false;

			purpleBall.color = newColor;
			yellowBall.color = Color.white;
			_transform.SetAsFirstSibling();
            _transform.localScale = Vector2.one;

			isHide = false;

			if (drum.isLastNote && OnLastNote!=null)
			{
                OnLastNote();
			}

			FindObjectOfType<ObjectPooler>().Recycle(gameObject);
		}
		
		public void AfterClick()
		{
			// Marks the note as hit; AfterHide sets it back to true for reuse.
			isActive = false;
			PointsRecorded = true;
			
			purpleBall.gameObject.SetActive(false);
			yellowBall.gameObject.SetActive(true);

			currentSprite = yellowBall;
			particle.SetActive (true);
		}
	}
}
