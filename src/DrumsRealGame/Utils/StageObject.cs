/*
 * Serializable per-stage record that holds the unlock flag, the best-result hit counts and the
 * bonuses. Reset clears every score field but leaves IsUnlocked as it is.
 */
using UnityEngine;

namespace Torvotor.DrumsRealGame.Utils
{
    [System.Serializable]
    public class StageObject
    {
        public bool IsUnlocked;

        public int HighScore;
        public int BrilliantCount;
        public int PerfectCount;
        public int GoodCount;
        public int MissesCount;
        public int NoMissesBonus;
        public int AllPerfectBonus;
        public int Combo;
        public int LevelBonus;
        public int ComboMisses;

        /// <summary>
        /// Leaves every field at its default, so a stage built this way starts locked.
        /// </summary>
        public StageObject() { }

        /// <summary>
        /// Only the first stage starts unlocked. Passing false gives the same result as the
        /// parameterless constructor.
        /// </summary>
        public StageObject(bool isFirst)
        {
            if (isFirst)
            {
                IsUnlocked = true;
            }
        }

        public int[] GetBonuses()
        {
            // Returns a pair of bonus and flag. When AllPerfectBonus is nonzero the flag is 0;
            // otherwise the pair is NoMissesBonus with flag 1. For example, AllPerfect 0 and
            // NoMisses 500 gives {500, 1}.
            return (AllPerfectBonus != 0) ? new int[] { AllPerfectBonus, 0 } : new int[] { NoMissesBonus, 1 };
        }
        
        public void Reset()
        {
            HighScore = 0;
            BrilliantCount = 0;
            PerfectCount = 0;
            GoodCount = 0;
            MissesCount = 0;
            ComboMisses = 0;
            NoMissesBonus = 0;
            AllPerfectBonus = 0;
            Combo = 0;
            LevelBonus = 0;
        }
    }
}
