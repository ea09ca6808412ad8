/*
 * Plays the looping menu track on the music source from AudioManager and fades it in or out with
 * coroutines. The target volume comes from the game settings. Static settings events keep the
 * volume and the on/off state in step while the component is enabled.
 */
using UnityEngine;
using System.Collections.Generic;
using Torvotor.DrumsRealGame.Utils;
using Torvotor.Audio;
using System.Collections;

namespace Torvotor.DrumsRealGame.Game
{
	public class AudioGameManager : MonoBehaviour
	{
		private AudioManager audioManager;
		private AudioClip menuMusic;
		private AudioSource musicAudioSource;

		/// <summary>
		/// AudioManager.Instance must already exist here, because the music source and the clip are
		/// cached once, at wake time.
		/// </summary>
		private void Awake()
		{
			audioManager = AudioManager.Instance;
			menuMusic = Resources.Load<AudioClip>("Audio/Music/Lvl5_BustinLooseWLeadTrack");
			musicAudioSource = AudioManager.Instance.GetAudioSource (AudioSourceNames.Music);
		}
			
		private void Start()
		{
		}
			
		public void PlayMenuMusic()
		{
			Debug.Log ("PlayMenuMusic");
			// Swapping the clip stops playback first, so the branch below then starts the new clip
			// from scratch.
			if (musicAudioSource.clip != menuMusic)
			{
				musicAudioSource.Stop ();
				musicAudioSource.clip = menuMusic;
				Debug.Log ("PlayMenuMusic 1");
			}
			// If the setting is off or the source is already playing, a playing source is faded up
			// instead; with the setting off and nothing playing, nothing happens.
			if (GameManager.Instance.SettingsInstance.GetBoolValue (Settings.SettingsValuesNames.MenuMusic) && !musicAudioSource.isPlaying)
			{
				Debug.Log ("PlayMenuMusic 2");
				musicAudioSource.time=2;
				musicAudioSource.loop = true;
				musicAudioSource.volume = GameManager.Instance.SettingsInstance.GetFloatValue (Settings.SettingsValuesNames.AudioVolume);
				musicAudioSource.Play ();
			}
			else if(musicAudioSource.isPlaying)
			{
				Debug.Log ("PlayMenuMusic 3");
				FadeUpMenuMusic ();
			}
		}

		public void StopMenuMusic()
		{
			FadeDownMenuMusic ();
		}

		public void FadeDownMenuMusic()
		{
			// Both fades are started by name so that StopCoroutine with the same string can cancel
			// the opposite fade first.
			StopCoroutine ("FadeUpCoroutine");
			StartCoroutine ("FadeDownCoroutine", musicAudioSource);
		}

		public void FadeUpMenuMusic()
		{
			if (!musicAudioSource.isPlaying)
			{
				musicAudioSource.Play ();
			}
			StopCoroutine ("FadeDownCoroutine");
			StartCoroutine ("FadeUpCoroutine", musicAudioSource);
		}

		IEnumerator FadeUpCoroutine(AudioSource audioSource)
		{
			float t = audioSource.volume;
			float volume = GameManager.Instance.SettingsInstance.GetFloatValue (Settings.SettingsValuesNames.AudioVolume);

			// Volume rises by the frame time, so one unit per second: from 0 to a setting of 0.8
			// takes about 0.8 seconds, then it snaps to the exact value.
			while (t<volume)
			{
				t += Time.deltaTime;
				audioSource.volume = t*1f;
				yield return 0;
			}
			audioSource.volume = volume;
		}

		IEnumerator FadeDownCoroutine(AudioSource audioSource)
		{
			float t = audioSource.volume;

			while (t>0)
			{
				t -= Time.deltaTime;
				audioSource.volume = t*1f;
				yield return 0;
			}
			audioSource.volume = 0;
			audioSource.Stop ();
		}

		void OnEnable()
		{
			Settings.OnAudioVolumeChange += MusicVolumeChange;
			Settings.OnMenuMusicChange += MenuMusicToggle;
		}
		
		/// <summary>
		/// The settings events are static, so they would keep calling this object if it stayed
		/// subscribed.
		/// </summary>
		void OnDisable()
		{
			Settings.OnAudioVolumeChange -= MusicVolumeChange;
			Settings.OnMenuMusicChange -= MenuMusicToggle;
		}

		void MusicVolumeChange()
		{
			musicAudioSource.volume = GameManager.Instance.SettingsInstance.GetFloatValue (Settings.SettingsValuesNames.AudioVolume);
		}

		void MenuMusicToggle()
		{
			if (GameManager.Instance.SettingsInstance.GetBoolValue (Settings.SettingsValuesNames.MenuMusic))
			{
				PlayMenuMusic();
			}
			else
			{
				StopMenuMusic();
			}
		}
	}

}
