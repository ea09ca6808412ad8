/*
 * Sometimes shows the scene's rate-us popup when the RateUs setting is on. Start looks up the
 * popup, so IsShowed and ShowSomething depend on Start having run.
 */
using UnityEngine;
using Torvotor.DrumsRealGame.GUI;
using Torvotor.DrumsRealGame.Popups;
using Torvotor.DrumsRealGame.Game;

namespace Torvotor.DrumsRealGame.Utils
{
	public class MainMenuShowsManager : MonoBehaviour 
	{
		private RateUsPopup rateUsPopup;		
		
		public bool IsShowed
		{
				get	{

						return rateUsPopup.IsActive;
				}
		}

		private void Start()
		{
				// If the scene has no RateUsPopup, the field stays null.
				rateUsPopup = GameObject.FindObjectOfType<RateUsPopup>();
		}

		public void ShowSomething()
		{		
				if (GameManager.Instance.SettingsInstance.GetBoolValue(Game.Settings.SettingsValuesNames.RateUs)) {
			
						// The integer overload excludes 5 and returns 0 to 4, so the popup shows
						// about one call in five.
						if (Random.Range (0, 5) == 1) {
								rateUsPopup.Show();
						}
				}
		}	
		
	}
}
