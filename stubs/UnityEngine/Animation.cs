// Stand-in for Unity's legacy Animation, AnimationClip, AnimationState and PlayMode (named clips with lengths, no curves).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum PlayMode
    {
        StopSameLayer = 0,
        StopAll = 4
    }

    public class AnimationClip : Object
    {
        // Seconds of scaled time.
        public float length { get; set; }

        // A looping clip plays until stopped.
        public bool loop { get; set; }
    }

    public class AnimationState
    {
        internal AnimationClip clip;

        public string name { get; internal set; }
    }

    public class Animation : Behaviour, IEnumerable
    {
        private List<AnimationState> states = new List<AnimationState>();
        private AnimationClip defaultClip;
        private AnimationClip playingClip;
        private float playStart;

        public AnimationClip clip
        {
            get { return defaultClip; }
            set { defaultClip = value; }
        }

        public bool isPlaying
        {
            get
            {
                if (playingClip == null)
                {
                    return false;
                }
                if (!playingClip.loop && Time.time - playStart >= playingClip.length)
                {
                    playingClip = null;
                    return false;
                }
                return true;
            }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            states = new List<AnimationState>(states);
            states.RemoveAll(s => s.name == newName);
            states.Add(new AnimationState { name = newName, clip = clip });
        }

        public bool Play()
        {
            return Start(defaultClip);
        }

        public bool Play(PlayMode mode)
        {
            // The mode is ignored and only one clip plays at a time, while in Unity the PlayMode
            // decides which other playing animations stop.
            return Start(defaultClip);
        }

        public bool Play(string animation)
        {
            AnimationState state = states.Find(s => s.name == animation);
            return state != null && Start(state.clip);
        }

        public void Stop()
        {
            playingClip = null;
        }

        public IEnumerator GetEnumerator()
        {
            return states.GetEnumerator();
        }

        private bool Start(AnimationClip clip)
        {
            if (clip == null)
            {
                return false;
            }
            playingClip = clip;
            playStart = Time.time;
            return true;
        }
    }
}
