/*
 * Holds the active bonus in static state. GetRandomBonus clears every effect and rolls a new
 * currentBonus, ChooseBonus copies it into choosenBonus, and SetBonus applies choosenBonus to
 * ScoreController. A rolled bonus therefore takes effect only after all three calls, in that
 * order. OnBonusChange fires after rolling and again after applying.
 */
using Torvotor.DrumsRealGame.Utils;
using UnityEngine;

namespace Torvotor.DrumsRealGame.Game
{
	public class BonusesController : MonoBehaviour
	{
		public enum BonusesKind
		{
			None = 0,
			ComboBooster = 1,
			MoreMisses= 2,
			MoreMoreMisses = 3,
		}

		public delegate void BonusesEvent();
		public static event BonusesEvent OnBonusChange;

		[HideInInspector]
		public static BonusesKind currentBonus = BonusesKind.None;

		public static void GetRandomBonus()
		{
			Debug.LogWarning ("GetRandomBonus()");
			ResetBonuses ();
			currentBonus = ChooseRandomBonus ();
			if (OnBonusChange != null)
			{
				OnBonusChange ();
			}
		}
		public static void ResetBonuses()
		{
			GameController.Instance.ActiveAutoPlayer = false;
			ScoreController.comboBooster = false;
			ScoreController.bonusMisses = 0;
			currentBonus = BonusesKind.None;
			// Because choosenBonus is cleared here, a SetBonus call made before ChooseBonus
			// applies nothing but still raises the event.
			choosenBonus = BonusesKind.None;
		}

		public static void SetBonus ()
		{
			switch(choosenBonus)
			{
				case BonusesKind.ComboBooster :
					ScoreController.comboBooster = true;
					break;
				case BonusesKind.MoreMisses :
					ScoreController.bonusMisses = Constants.GameModel.SMALL_BONUS_MISSES;
					break;
				case BonusesKind.MoreMoreMisses :
					ScoreController.bonusMisses = Constants.GameModel.BIG_BONUS_MISSES;
					break;
			}
			if (OnBonusChange != null)
			{
				OnBonusChange ();
			}
		}

		public static BonusesKind choosenBonus;

		public static void ChooseBonus()
		{
			choosenBonus = currentBonus;
		}

		public static BonusesKind GetCurrentBonus()
		{
			return currentBonus;
		}

		private static BonusesKind ChooseRandomBonus()
		{
			// The integer Random.Range excludes its upper bound, so index is 1 to 3 and None is
			// never returned.
			int index = Random.Range (1, 4);
			switch (index)
			{
				case 1 :
					return BonusesKind.MoreMoreMisses;
				case 2 :
					return BonusesKind.ComboBooster;
				case 3 :
					return BonusesKind.MoreMisses;
		}

			return BonusesKind.None;
		}
	}


}
