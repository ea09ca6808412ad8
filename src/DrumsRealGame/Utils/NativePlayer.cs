/*
 * Wraps AudioCenter sounds. LoadSound and ReLoadSound record each loaded ID in soundsList so that
 * UnLoadAllSounds can free them all; the two play methods differ only in using the drums or the
 * effects volume setting.
 */
using Torvotor.DrumsRealGame.Game;
using System.Collections.Generic;
using UnityEngine;

namespace Torvotor.DrumsRealGame.Utils
{
	public class NativePlayer : MonoBehaviour
	{
		private List<int> soundsList = new List<int>();
		
		public int LoadSound(string soundName)
		{	
			int soundID = AudioCenter.loadSound(soundName);
			soundsList.Add(soundID);
			
			return soundID;
		}
		
		public int ReLoadSound(string soundName, int oldID)
		{
			AudioCenter.unloadSound(oldID);
			// Drops the old ID from the list so UnLoadAllSounds does not unload it a second time.
			// The new sound gets a fresh ID, which is returned.
			soundsList.Remove(oldID);
			
			return LoadSound(soundName);
		}
		
		public void UnLoadAllSounds()
		{
			if (soundsList.Count > 0)
			{
				foreach (int soundID in soundsList)
				{
					AudioCenter.unloadSound(soundID);
				}
				
				soundsList.Clear();
			}
		}
		
		public void PlayDrumSound(int soundID)
		{
			AudioCenter.playSound(soundID, GameManager.Instance.SettingsInstance.GetFloatValue(Settings.SettingsValuesNames.DrumsVolume));
		}
		
		public void PlayOtherSound(int soundID)
		{
			AudioCenter.playSound(soundID, GameManager.Instance.SettingsInstance.GetFloatValue(Settings.SettingsValuesNames.EffectsVolume));
		}
	}
}
