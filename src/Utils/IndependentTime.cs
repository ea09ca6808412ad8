/*
 * Frame duration ignoring Time.timeScale, so slowed or paused scaled time doesn't affect it.
 */
using UnityEngine;

namespace Torvotor.Utils
{
    public static class IndependentTime
    {
        public static float deltaTime
        {
            get { return Time.unscaledDeltaTime; }
        }
    }
}
