using UnityEngine;

namespace Player
{
    public static class Scenery
    {
        public static void Build(int level, Transform root)
        {
        }
    }
}
