/*
 * Hands out AudioSource components on its own object. The first source in the list that is not
 * playing is reused, and a new one is added and kept only when all are busy. The list only grows,
 * and StopAllAudioSources stops each source the pool has made.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Torvotor.Utils
{
    public class AudioSourcePool : MonoBehaviour
    {
        private List<AudioSource> sources = new List<AudioSource>();

        public AudioSource PoolAudioSource()
        {
            foreach (AudioSource source in sources)
            {
                if (!source.isPlaying)
                {
                    return source;
                }
            }
            AudioSource added = gameObject.AddComponent<AudioSource>();
            sources.Add(added);
            return added;
        }

        public void StopAllAudioSources()
        {
            foreach (AudioSource source in sources)
            {
                source.Stop();
            }
        }
    }
}
