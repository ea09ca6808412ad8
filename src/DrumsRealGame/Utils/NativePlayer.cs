using Torvotor.DrumsRealGame.Game;
using System.Collections.Generic;
using UnityEngine;

namespace Torvotor.DrumsRealGame.Utils
{
	public class NativePlayer : MonoBehaviour
	{
		private List<int> soundsList = new List<int>();
		
		public int LoadSound(string songName)
		{	
			int songID = AudioCenter.loadSound(songName);
			soundsList.Add(songID);
			
			return songID;
		}
		
		public int ReLoadSound(string songName, int oldID)
		{
			AudioCenter.unloadSound(oldID);
			soundsList.Remove(oldID);
			
			return LoadSound(songName);
		}
		
		public void UnLoadAllSounds()
		{
			if (soundsList.Count > 0)
			{
				foreach (int songID in soundsList)
				{
					AudioCenter.unloadSound(songID);
				}
				
				soundsList.Clear();
			}
		}
		
		public void PlayDrumSound(int songID)
		{
			AudioCenter.playSound(songID, GameManager.Instance.SettingsInstance.GetFloatValue(Settings.SettingsValuesNames.DrumsVolume));
		}
		
		public void PlayOtherSound(int songID)
		{
			AudioCenter.playSound(songID, GameManager.Instance.SettingsInstance.GetFloatValue(Settings.SettingsValuesNames.EffectsVolume));
		}
	}
}
