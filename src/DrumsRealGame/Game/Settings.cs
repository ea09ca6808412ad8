/*
 * Stores user options as a serializable string array indexed by SettingsValuesNames. Typed getters
 * parse these strings and the SetValue overloads format them. Every write raises OnSettingsChange,
 * and some names also raise their own event so audio, vibration, effects, menu music and ads
 * listeners can react. Most getters rebuild the whole array with defaults through ResetSettings
 * when it is missing or unreadable, so one bad entry resets every option. The shared instance
 * lives on GameManager.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;
using GleyPlugins.Torvotor;
using Torvotor.DrumsRealGame.Utils;
using Torvotor.DrumsRealGame.GUI;

namespace Torvotor.DrumsRealGame.Game
{
	[Serializable]
	public class Settings
	{
		public enum SettingsValuesNames { Vibrations, DrumsVolume, AudioVolume, DisableAds, Headphones, Effects, EffectsVolume, RateUs, MenuMusic };

		public delegate void SettingsChange();

		public static event SettingsChange OnSettingsChange;
		public static event SettingsChange OnDisableAds;
		public static event SettingsChange OnToggleEffect;

		public static event SettingsChange OnVibrationsChange;
		public static event SettingsChange OnAudioVolumeChange;
		public static event SettingsChange OnDrumsVolumeChange;
		public static event SettingsChange OnEffectsVolumeChange;
		public static event SettingsChange OnMenuMusicChange;

		/// <summary>
		/// One slot per SettingsValuesNames entry; most getters treat a shorter values array as
		/// invalid.
		/// </summary>
		private const int settingsPositionsCount = 9;

		public string[] values;
		public bool lowMemory;

		public static Settings Instance
		{
			get { return GameManager.Instance.SettingsInstance; }
		}

		public static float OrthographicHeight
		{
			get
			{
				// World-space size of the main camera's view, e.g. orthographicSize 5 at aspect
				// 16:9 gives height 10 and width about 17.78.
				return 2f * Camera.main.orthographicSize;
			}
		}

		public static float OrthographicWidth
		{
			get
			{
				return OrthographicHeight * (Camera.main.aspect);
			}
		}

		public void UIButtonSettingsTickHandler(System.Object sender)
		{
			// Only UISettingsButton senders are handled, and the button's active state is stored
			// as a bool under its setting name.
			UISettingsButton settingsButton = sender as UISettingsButton;
			if (settingsButton)
			{
				SetValue(settingsButton.settingsValueName, settingsButton.IsActive);
			}
		}

		public static string SettingsBool(bool value)
		{
			if (value == true)
			{
				return "true";
			}
			return "false";
		}

		public void ResetSettings()
		{
			// Writes every default through SetValue, so listeners receive change events during a
			// reset; Effects starts off on low-memory devices.
			values = new string[settingsPositionsCount];
			SetValue(SettingsValuesNames.Vibrations, false);
			SetValue(SettingsValuesNames.DrumsVolume, 1f);
			SetValue(SettingsValuesNames.AudioVolume, 1f);
			SetValue(SettingsValuesNames.DisableAds, false);
			if (GameManager.Instance.LowMemory == true)
			{
				SetValue(SettingsValuesNames.Effects, false);
			}
			else
			{
				SetValue(SettingsValuesNames.Effects, true);
			}
			SetValue(SettingsValuesNames.EffectsVolume, 1f);
			SetValue(SettingsValuesNames.RateUs, true);
			SetValue(SettingsValuesNames.Headphones, true);
			SetValue(SettingsValuesNames.MenuMusic, true);
		}

		public float GetFloatValue(SettingsValuesNames settingsValueName)
		{
			if (values == null || values.Length < settingsPositionsCount)
			{
				ResetSettings();
			}

			try
			{
				// On a parse failure, all settings are reset, and the default for this name is
				// parsed and returned.
				float loadedValue = float.Parse(values[((int)settingsValueName)]);
				return loadedValue;
			}
			catch (Exception)
			{
				ResetSettings();
				return float.Parse(values[((int)settingsValueName)]);
			}
		}

		public int GetIntValue(SettingsValuesNames settingsValueName)
		{
			if (values == null || values.Length < settingsPositionsCount)
			{
				ResetSettings();
			}

			try
			{
				int loadedValue = int.Parse(values[((int)settingsValueName)]);
				return loadedValue;
			}
			catch (Exception)
			{
				// An unparsable entry resets every setting and yields 0 rather than the default.
				ResetSettings();
				return 0;
			}
		}

		public bool GetBoolValue(SettingsValuesNames settingsValueName)
		{
			if (values == null || values.Length < settingsPositionsCount)
			{
				ResetSettings();
			}

			// Only the exact string "true" reads as true; anything else, including null, reads as
			// false.
			return (values[((int)settingsValueName)] == SettingsBool(true));
		}

		public string GetStringValue(SettingsValuesNames settingsValueName)
		{
			// Only a missing array triggers a reset here; an index outside a short array resets
			// everything and returns null.
			if (values == null)
			{
				ResetSettings();
			}

			try
			{
				string loadedValue = values[((int)settingsValueName)];
				return loadedValue;
			}
			catch (Exception)
			{
				ResetSettings();
				return null;
			}
		}

		public void SetValue(SettingsValuesNames settingsValueName, float value)
		{
			// Formatted with the current culture, which float.Parse in GetFloatValue also uses.
			values[((int)settingsValueName)] = value + string.Empty;
			if (OnSettingsChange != null)
			{
				OnSettingsChange();
			}
			if (settingsValueName == SettingsValuesNames.AudioVolume)
			{
				if (OnAudioVolumeChange != null)
				{
					OnAudioVolumeChange();
				}
			}
			else if (settingsValueName == SettingsValuesNames.DrumsVolume)
			{
				if (OnDrumsVolumeChange != null)
				{
					OnDrumsVolumeChange();
				}
			}
			else if (settingsValueName == SettingsValuesNames.EffectsVolume)
			{
				if (OnEffectsVolumeChange != null)
				{
					OnEffectsVolumeChange();
				}
			}
		}

		public void SetValue(SettingsValuesNames settingsValueName, string value)
		{
			// Every write needs values to be allocated already, by ResetSettings or by
			// deserialization.
			values[((int)settingsValueName)] = value;
			if (OnSettingsChange != null)
			{
				OnSettingsChange();
			}
		}

		public void SetValue(SettingsValuesNames settingsValueName, int value)
		{
			values[((int)settingsValueName)] = value + string.Empty;
			if (OnSettingsChange != null)
			{
				OnSettingsChange();
			}
		}

		public void SetValue(SettingsValuesNames settingsValueName, bool value)
		{
			// Turning DisableAds on raises OnDisableAds and hides the banner, but the banner is
			// hidden only if OnDisableAds has a subscriber; turning it off raises no ads event.
			values[((int)settingsValueName)] = SettingsBool(value);

			if (OnSettingsChange != null)
			{
				OnSettingsChange();
			}
			if (settingsValueName == SettingsValuesNames.Vibrations)
			{
				if (OnVibrationsChange != null)
				{
					OnVibrationsChange();
				}
			}
			else if (settingsValueName == SettingsValuesNames.DisableAds && value == true)
			{
				if (OnDisableAds != null)
				{
					OnDisableAds();
					AdsManager.Instance.HideBanner();
				}
			}
			else if (settingsValueName == SettingsValuesNames.Effects)
			{
				if (OnToggleEffect != null)
				{
					OnToggleEffect();
				}
			}
			else if (settingsValueName == SettingsValuesNames.MenuMusic)
			{
				if (OnMenuMusicChange != null)
				{
					OnMenuMusicChange();
				}
			}
		}
	}
}
