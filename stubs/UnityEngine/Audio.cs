// Stand-in for Unity's AudioClip, AudioSource and AudioSettings (no sound is made; sources run on the audio clock).
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        // Seconds; 0 means unknown: a source plays it until stopped.
        public float length { get; set; }
    }

    public static class AudioSettings
    {
        public static double dspTime { get { return Time.clock; } }
        /// <summary>
        /// This is fixed at 44100, while Unity reports the rate of the actual audio output.
        /// </summary>
        public static int outputSampleRate { get { return 44100; } }
    }

    public class AudioSource : Behaviour
    {
        private AudioClip clipValue;
        private float volumeValue = 1f;
        private bool muteValue;
        private bool loopValue;
        private bool playing;     // playing or scheduled to play (not paused)
        private bool paused;
        private double startDsp;  // audio clock time at which the clip is at position `offset`
        private float offset;     // clip position at startDsp, or while paused or stopped

        public AudioClip clip
        {
            get { return clipValue; }
            set
            {
                if (!ReferenceEquals(clipValue, value))
                {
                    Stop();
                }
                clipValue = value;
            }
        }

        public float volume
        {
            get { return volumeValue; }
            set { volumeValue = Mathf.Clamp01(value); }
        }

        public bool mute
        {
            get { return muteValue; }
            set { muteValue = value; }
        }

        public bool loop
        {
            get { return loopValue; }
            set
            {
                if (playing && value != loopValue)
                {
                    Rebase();
                }
                loopValue = value;
            }
        }

        public bool isPlaying
        {
            get
            {
                CheckEnd();
                return playing;
            }
        }

        public float time
        {
            get
            {
                CheckEnd();
                return playing ? Position() : offset;
            }
            set
            {
                float length = Length();
                offset = Math.Max(0f, length > 0f ? Math.Min(value, length) : value);
                if (playing)
                {
                    startDsp = Math.Max(startDsp, AudioSettings.dspTime);
                }
            }
        }

        public void Play()
        {
            if (playing)
            {
                offset = 0f;
            }
            PlayScheduled(AudioSettings.dspTime);
        }

        // Starts from the current time position when the audio clock reaches dspTime.
        public void PlayScheduled(double time)
        {
            if (clipValue == null)
            {
                return;
            }
            playing = true;
            paused = false;
            startDsp = time;
        }

        public void Pause()
        {
            CheckEnd();
            if (playing)
            {
                offset = Position();
                playing = false;
                paused = true;
            }
        }

        public void UnPause()
        {
            if (paused)
            {
                paused = false;
                playing = true;
                startDsp = AudioSettings.dspTime;
            }
        }

        public void Stop()
        {
            playing = false;
            paused = false;
            offset = 0f;
        }

        // A one-shot plays over the source and leaves its state alone.
        public void PlayOneShot(AudioClip clip)
        {
        }

        private float Length()
        {
            return clipValue == null ? 0f : clipValue.length;
        }

        private float Position()
        {
            float t = offset + (float)Math.Max(0.0, AudioSettings.dspTime - startDsp);
            float length = Length();
            if (loopValue && length > 0f)
            {
                t %= length;
            }
            return t;
        }

        // Keeps the current position when the loop flag changes.
        private void Rebase()
        {
            CheckEnd();
            if (!playing)
            {
                return;
            }
            double now = AudioSettings.dspTime;
            if (now > startDsp)
            {
                offset = Position();
                startDsp = now;
            }
        }

        private void CheckEnd()
        {
            float length = Length();
            if (playing && !loopValue && length > 0f
                && offset + Math.Max(0.0, AudioSettings.dspTime - startDsp) >= length)
            {
                Stop();
            }
        }
    }
}
