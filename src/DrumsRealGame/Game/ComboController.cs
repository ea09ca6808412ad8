/*
 * Shows combo multiplier and miss-combo markers, which are child objects, when ScoreController
 * raises its combo and miss events. Each child is found by name on first use and then cached. At
 * wake the whole object is placed on the vertical axis at a fixed height.
 */
using Torvotor.DrumsRealGame.Utils;
using UnityEngine;

namespace Torvotor.DrumsRealGame.Game
{
	public class ComboController : MonoBehaviour
	{
		int currentCombo;

		private GameObject comboX2;
		private GameObject ComboX2
		{
			get
			{
				// If no child named ComboX2 exists, Find returns null and reading gameObject
				// throws.
				if (comboX2 == null)
				{
					comboX2 = transform.Find ("ComboX2").gameObject;
				}
				return comboX2;
			}
		}

		private GameObject comboX3;
		private GameObject ComboX3
		{
			get
			{
				if (comboX3 == null)
				{
					comboX3 = transform.Find ("ComboX3").gameObject;
				}
				return comboX3;
			}
		}

		private GameObject comboX5;
		private GameObject ComboX5
		{
			get
			{
				if (comboX5 == null)
				{
					comboX5 = transform.Find ("ComboX5").gameObject;
				}
				return comboX5;
			}
		}


		private GameObject missCombo;
		private GameObject MissCombo
		{
			get
			{
				if (missCombo == null)
				{
					missCombo = transform.Find ("MissCombo").gameObject;
				}
				return missCombo;
			}
		}

		private void OnEnable()
		{
			ScoreController.OnComboChange += ScoreController_OnComboChange;
			ScoreController.OnMissesChange += ScoreController_OnMissesChange;

		}
		private void OnDisable()
		{
			ScoreController.OnComboChange -= ScoreController_OnComboChange;
			ScoreController.OnMissesChange -= ScoreController_OnMissesChange;
		}

		void Awake () {
			transform.position = Vector3.up * Constants.GameModel.COMBO_OBJECT_POSITION;	
		}

		void ShowCombo(int combo)
		{
			// All markers are hidden first, so a combo value not listed below, such as 7, leaves
			// all three hidden.
			ComboX2.SetActive(false);
			ComboX3.SetActive(false);
			ComboX5.SetActive(false);
			switch (combo)
			{
				case 2:
				case 4:
				case 8:
					ComboX2.SetActive(true);
					ComboX3.SetActive(false);
					ComboX5.SetActive(false);
					break;
				case 3:
				case 6:
				case 15:
					ComboX2.SetActive(false);
					ComboX3.SetActive(true);
					ComboX5.SetActive(false);
					break;
				case 5:
				case 10:
				case 25:
					ComboX2.SetActive(false);
					ComboX3.SetActive(false);
					ComboX5.SetActive(true);
					break;
				default :
					break;
			}
		}
		void ShowMissCombo()
		{
			// Turning it off before on makes its components run OnEnable again, even when the
			// marker is already active.
			MissCombo.SetActive (false);
			MissCombo.SetActive (true);
			
		}

		void ScoreController_OnComboChange()
		{
			currentCombo =ScoreController.Combo;
			ShowCombo (currentCombo);

		}
		void ScoreController_OnMissesChange()
		{
			// Only a miss combo exactly equal to MISS_COMBO_MULTIPLIER advances the miss combo and
			// replays the marker; any other value is ignored.
			if (ScoreController.MissCombo == Constants.Scores.MISS_COMBO_MULTIPLIER)
			{
				ScoreController.IncreaseMissCombo ();
				ShowMissCombo ();
			}

		}
	}
}
