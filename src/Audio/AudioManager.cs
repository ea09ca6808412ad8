/*
 * Gives access to two audio sources and an audio mixer through one shared instance. GetAudioSource
 * picks a source by AudioSourceNames, and AudioMixerSetParameter sets a mixer value by the name of
 * an enum member. Both work on whatever the Instance getter set up.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace Torvotor.Audio
{
    // Made on first use: an object kept across scenes holding the music and effects sources and the mixer.
    public class AudioManager : MonoBehaviour
    {
        public enum AudioMixerParameters { MasterVolume, DrumsVolume, EffectVolume, MusicVolume }

        private const string MIXER_PATH = "Audio/AudioMixer";
        private static AudioManager instance;

        public AudioSource musicSource;
        public AudioSource effectsSource;
        public AudioMixer audioMixer;

        public static AudioManager Instance
        {
            get
            {
                // Unity's == treats a destroyed instance as null, so a fresh object is built if
                // the old one was destroyed.
                if (instance == null)
                {
                    GameObject go = new GameObject("AudioManager");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<AudioManager>();
                    instance.musicSource = go.AddComponent<AudioSource>();
                    instance.effectsSource = go.AddComponent<AudioSource>();
                    // Resources.Load gives null if no mixer is at this path, and
                    // AudioMixerSetParameter then does nothing.
                    instance.audioMixer = Resources.Load<AudioMixer>(MIXER_PATH);
                }
                return instance;
            }
        }

        public AudioSource GetAudioSource(AudioSourceNames name)
        {
            // Music gives the music source, and any other name gives the effects source.
            return name == AudioSourceNames.Music ? musicSource : effectsSource;
        }

        public void AudioMixerSetParameter(AudioMixerParameters parameter, float value)
        {
            if (audioMixer != null)
            {
                // The enum name is used as the parameter name; for example, DrumsVolume sets the
                // mixer's exposed DrumsVolume value.
                audioMixer.SetFloat(parameter.ToString(), value);
            }
        }
    }
}
