/*
 * Drives a horizontal carousel whose items sit half a screen width apart and snap so the item
 * nearest world x = 0 lands at the centre. Touch events from the base list set two flags and start
 * or stop the ReturnItemtoCenter coroutine, and the base list's OnDumpEnd restarts it as well. A
 * self-restarting coroutine keeps rescaling, lowering and fading items by their distance from the
 * centre. moveToItem jumps or animates to a named item, and the OnStartMoving and OnStopMoving
 * hooks fire around motion.
 */
using UnityEngine;
using System.Collections;

namespace Torvotor.MoreApps.GUI
{
	public class MoreAppsArcHorizontalList : MoreAppsHorizontalList
	{
		#region ARC PARAMETERS
		public enum ArcListStyle
		{
			MIDDLE,
			BOT,
		}
		/// <summary>
		/// BOT also drops items along a parabola, while MIDDLE keeps their current y.
		/// </summary>
		public ArcListStyle arcListStyle;
		private float centerIconYPosition;
		private float centerIconScale = 1.3f;
		private float positionY;
		/// <summary>
		/// When true, ReturnItemtoCenter keeps stepping and finishes on the exact target; when
		/// false, it stops after one step.
		/// </summary>
		private bool breakeReturnCou;
		/// <summary>
		/// Set by a press and cleared by a pan start, so a release only snaps after a press with no
		/// pan in between.
		/// </summary>
		private bool releaseChange;

		private Vector3 helperVector = new Vector3(0f, 0f, 0f);
		private Color helperColor = Color.white;
		#endregion

		//events//
		private System.Action onStartMoving;
		private System.Action onStopMoving;

		//acsesors//
		public System.Action OnStartMoving
		{
			get
			{
				// With no handler set, a no-op is returned so callers can invoke the hook without
				// a null check.
				if (object.ReferenceEquals(onStartMoving, null))
				{
					return new System.Action(defaultStartMovingAction);
				}
				else
				{
					return onStartMoving;
				}
			}
			set
			{
				onStartMoving = value;
			}
		}
		public System.Action OnStopMoving
		{
			get
			{
				if (object.ReferenceEquals(onStopMoving, null))
				{
					return new System.Action(defaultStopMovingAction);
				}
				else
				{
					return onStopMoving;
				}
			}
			set
			{
				onStopMoving = value;
			}
		}

		protected void Awake()
		{
			base.Awake();
		}

		protected void Start ()
		{
			base.Start();
			if (listChildCounts >= 1)
			{
				GetListParameters();
				StartCoroutine(Interval());

				// Removing first keeps a second Start call, made through RebuildList, from adding
				// a duplicate handler.
				OnDumpEnd -= ReturnItemAction;
				OnDumpEnd += ReturnItemAction;
			}
		}

		protected void OnEnable()
		{
			base.OnEnable();
			PanStarted += eventOnPanStart;
			PressGesture += eventOnPress;
			ReleaseGesture += eventOnRelease;
		}
		protected void OnDisable()
		{
			PanStarted -= eventOnPanStart;
			PressGesture -= eventOnPress;
			ReleaseGesture -= eventOnRelease;
			base.OnDisable();
		}

		#region EVENTS

		private void eventOnPanStart(object sender, System.EventArgs e)
		{
			if (AllowToMoveList)
			{
				breakeReturnCou = false;
				releaseChange = false;

				OnStartMoving();
			}
		}
	
		private void eventOnPress(object sender, System.EventArgs e)
		{
			if (AllowToMoveList)
			{
				breakeReturnCou = false;
				releaseChange = true;
				// The name form is used because StopCoroutine with a string only stops coroutines
				// started with a string.
				StopCoroutine("ReturnItemtoCenter");

				OnStopMoving();
			}
		}

		private void eventOnRelease(object sender, System.EventArgs e)
		{
			if (AllowToMoveList)
			{
				if (releaseChange)
				{
					// The coroutine runs up to its first yield right away, so breakeReturnCou is
					// already true when it resumes next frame.
					StartCoroutine("ReturnItemtoCenter");
				}
				breakeReturnCou = true;
			}
		}

		#endregion

		public override void RebuildList ()
		{
			Start();
		}
		public void ClearList()
		{
			for (int i = 0; i < ListObject.transform.childCount; i++)
			{
				// Destroy is deferred to the end of the frame, so childCount stays the same during
				// the loop.
				GameObject.Destroy(ListObject.transform.GetChild(i).gameObject);
			}
		}
		
		public void moveToItem(string itemName, bool immediately = false)
		{
			Vector3 itemPos = Vector3.zero;
			// If no name matches, itemPos stays zero and the list does not move; with duplicate
			// names the last match wins.
			foreach (GameObject iObject in listObjects)
			{
				if (iObject.name.Equals(itemName))
				{
					itemPos = iObject.transform.position;
				}
			}
			// This also stops the resize loop, so that loop is restarted right after.
			StopAllCoroutines();
			StartCoroutine(GetIconsOnScreenToResize());
			if (immediately)
			{
				ListObject.transform.position = new Vector3(ListObject.transform.position.x
			                                            - itemPos.x, ListObject.transform.position.y, 1);
				CheckListPosition();
			} 
			else
			{
				StartCoroutine(MoveListWithoutDump(-itemPos.x));
			}
		}

		public override void AddElementToList (Transform obj)
		{
			buildList = false;
			obj.SetParent(transform.GetChild(0));
			GameObject iconObj = obj.gameObject;
			iconObj.transform.localPosition = new Vector3(counter, 0, -1);
			RefreshListParameters();
			SplitListItems();
			// Each added item goes one RowsDifference further toward negative x than the one
			// before.
			counter -= RowsDifference;
		}

		private float TargetIconPosition()
		{
			// Returns the world x of the item nearest 0, bounded by half the screen width; for
			// example, items at -3, 2 and 7 give 2.
			float closestPositionX = screenWidth / 2;
			for (int i = 0; i < listObjects.Length; i++)
			{
				if (Mathf.Abs(listObjects[i].transform.position.x) < Mathf.Abs(closestPositionX))
				{
					closestPositionX = listObjects[i].transform.position.x;
				}
			}
			return closestPositionX;
		}

		protected void RefreshListParameters()
		{
			base.RefreshListParameters();
			GetListParameters();
		}
		protected void GetListParameters()
		{
			RowsDifference = screenWidth / 2;
			ListPositionX = RowsDifference;
			ItemWidth = RowsDifference;
			MovingSpeed = 10f;

			//if there's only one button, put it in the center//
			if (ListChildCounts == 1)
			{
				// A lone item is centred by placing the list itself at the origin.
				ListObject.transform.position = Vector3.zero;
			}
		}
		protected override void BuildList()
		{
			RowsDifference = screenWidth / 2;
			for (int i = 0; i < listObjects.Length; i++)
			{
					listObjects[i].transform.localPosition = new Vector3(counter, 0, -1);
					counter -= RowsDifference;
			}
		}
		protected void ReturnItemAction()
		{
			StopCoroutine("ReturnItemtoCenter");
			StartCoroutine("ReturnItemtoCenter");
		}
		protected IEnumerator MoveListWithoutDump(float distance)
		{
			OnStartMoving();

			float speed = 100f;
			Vector3 source = ListObject.transform.position;
			Vector3 destination = new Vector3(ListObject.transform.position.x + distance,
			                                  ListObject.transform.position.y, 1);
			
			// Step is the fraction of the path covered per frame, so a distance of 20 with a
			// fixedDeltaTime of 0.02 gives 0.1, about ten frames.
			float step = (speed / (source - destination).magnitude) * Time.fixedDeltaTime;
			float t = 0;
			while (t <= 1.0f)
			{
				t += step;
				ListObject.transform.position = Vector3.Lerp(source, destination, t);
				yield return new WaitForEndOfFrame();
				CheckListPosition();
			}

			ListObject.transform.position = destination;
			CheckListPosition();

			OnStopMoving();
		}
		protected IEnumerator ReturnItemtoCenter()
		{
			yield return 0;
			
			float posY = ListObject.transform.position.y;
			// Subtracting the nearest item's x shifts the list so that item lands on x = 0.
			float destinationPosX = ListObject.transform.position.x - TargetIconPosition();
			
			while ((Mathf.Abs(destinationPosX - ListObject.transform.position.x) > 0.01))
			{
				// Closes the remaining gap by deltaTime times 5 each frame until it is within
				// 0.01.
				float posX = Mathf.Lerp(ListObject.transform.position.x, destinationPosX, Time.deltaTime * 5.0f);
				ListObject.transform.position = new Vector3(posX, posY, -1);
				CheckListPosition();
				if (!breakeReturnCou)
				{
					break;
				}
				yield return new WaitForEndOfFrame();
			}
			// Snaps exactly only when no pan or press has cleared the flag.
			if (breakeReturnCou)
			{
				ListObject.transform.position = new Vector3(destinationPosX, posY, -1);
			}

			OnStopMoving();
			yield return 0;
		}

		IEnumerator GetIconsOnScreenToResize()
		{
			yield return new WaitForSeconds(0.01f);
			for (int i = 0; i < listObjects.Length; i++)
			{
				if (listObjects[i].transform.position.x >= -screenWidth)
				{
					if (listObjects[i].transform.position.x <= screenWidth)
					{
						// Scale falls off with x squared, giving 1.3 at the centre and 0.8 at x =
						// 10.
						float scale = 
							-1f * (listObjects[i].transform.position.x * listObjects[i].transform.position.x) / 200f + centerIconScale;
						

						if (arcListStyle == ArcListStyle.BOT)
						{
							positionY = -1f * (listObjects[i].transform.position.x * listObjects[i].transform.position.x) / 50f + centerIconYPosition;
						} 
						else
						{
							positionY = listObjects[i].transform.localPosition.y;
						}
						
						helperVector.x = scale;
						helperVector.y = scale;
						helperVector.z = -1f;
						listObjects[i].transform.localScale = helperVector;

						helperVector.x = listObjects[i].transform.localPosition.x;
						helperVector.y = positionY;
						helperVector.z = -1f;
						listObjects[i].transform.localPosition = helperVector;

						// Alpha drops by 0.08 per unit from the centre, giving 0.6 at x = 5.
						helperColor.a = 1f-Mathf.Abs((listObjects[i].transform.position.x)) * 0.08f;
						listObjects[i].GetComponentInChildren<UnityEngine.UI.Text>().color = helperColor;
						listObjects[i].GetComponent<MoreAppsItem>().ChangeAlphaSprite(helperColor);
					}
				}
			}
			// Restarts itself, so the effect updates about every 0.01 s until coroutines are
			// stopped.
			StartCoroutine(GetIconsOnScreenToResize());
		}
		IEnumerator Interval()
		{
			// Delays the first pass so it runs after Start has laid out the list.
			yield return new WaitForSeconds(0.1f);
			StartCoroutine(GetIconsOnScreenToResize());
		}

		private void defaultStartMovingAction()
		{
		}

		private void defaultStopMovingAction()
		{
		}
	}
}
