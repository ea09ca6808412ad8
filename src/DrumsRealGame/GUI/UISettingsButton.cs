/*
 * Toggle bound to one boolean setting: each time it is enabled it shows the stored value again,
 * and clicks go to the settings handler.
 */
using UnityEngine;
using Torvotor.DrumsRealGame.Game;

namespace Torvotor.DrumsRealGame.GUI
{
	public class UISettingsButton : UIStateButton
	{
		public Settings.SettingsValuesNames settingsValueName;

		protected override void OnEnable()
		{
			base.OnEnable();
			// Setting this lets the inherited press handler flip the on/off look.
			activeClick = true;
			
			if (GameManager.Instance.SettingsInstance.GetBoolValue (settingsValueName))
			{
				IsActive = true;
			}
			else
			{
				IsActive = false;
			}
			
		}
		protected override void ButtonClick()
		{
			GameManager.Instance.SettingsInstance.UIButtonSettingsTickHandler(this);
		}

	}

}
