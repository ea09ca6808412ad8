/*
 * About screen that sizes its single panel and shows a banner ad on load. Escape, which is also
 * Android's back button, closes the settings panel if it is open and otherwise returns to the main
 * menu.
 */
using System.Collections.Generic;
using UnityEngine;
using Torvotor.DrumsRealGame.Utils;
using Torvotor.DrumsRealGame.Popups;

namespace Torvotor.DrumsRealGame.Game
{
	public class AboutUsController : PanelResizer
	{
		SettingsPanel settingsPanel;
		
		protected override List<RectTransform> RTransforms 
		{
			get
			{
				// Builds a new list with a fresh Find on every access.
				return new List<RectTransform>{transform.Find("Canvas/AboutUsPanel").GetComponent<RectTransform>()};
			}
		}

		void Awake()
		{
			base.Awake();
			settingsPanel = FindObjectOfType<SettingsPanel>();
			GleyPlugins.Torvotor.AdsManager.Instance.ShowBanner();
		}

		void Update()
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				BackAction();
			}
		}

		private void BackAction()
		{
			if (settingsPanel.IsActive)
			{ settingsPanel.Hide(); }
			else
			{
				GameManager.Instance.LoadMainMenu();
			}
		}
	}

}
