/*
 * Holds per-difficulty progress as serializable lists of LevelObject, each with a StageList of
 * StageObject results. Every read and write goes through GetCurrentList, which picks the normal or
 * hard list from GameController's current difficulty, so the same call touches different data
 * after a difficulty change. Level and stage arguments are mostly 1-based and become indexes by
 * subtracting one. IsLevelUnlocked and UnlockNextLevel instead take the finished level number and
 * use it directly as the index of the next level. Several getters rebuild both lists through
 * ResetSettings when the current one is missing.
 */
using System.Collections.Generic;
using UnityEngine;
using Torvotor.DrumsRealGame.Utils;

namespace Torvotor.DrumsRealGame.Game
{
    [System.Serializable]
    public class SaveGame
    {
        public List<LevelObject> normalLevelsValues;
        public List<LevelObject> hardLevelsValues;

        private List<LevelObject> GetCurrentList
        {
            get
            {
                if (GameController.Instance.LevelDifficulty == GameController.LevelsDifficulty.NORMAL)
                {
                    return normalLevelsValues;
                }
                else
                {
                    return hardLevelsValues;
                }
            }
        }

        /// <summary>
        /// Size of each list built by ResetSettings; it also caps the counts returned by
        /// GetLastUnlockedLevel and GetLastUnlockedStage.
        /// </summary>
        private int levelCount = 5;

        public void ResetSettings()
        {
            // Pre-sized with null slots so the loop can assign by index; only level index 0 starts
            // unlocked in either difficulty.
            normalLevelsValues = new List<LevelObject>(new LevelObject[levelCount]);
            hardLevelsValues = new List<LevelObject>(new LevelObject[levelCount]);

            for (int i = 0; i < levelCount; i++)
            {
                if (i == 0)
                {
                    normalLevelsValues[i] = new LevelObject(true);
                    hardLevelsValues[i] = new LevelObject(true);
                }
                else
                {
                    normalLevelsValues[i] = new LevelObject(false);
                    hardLevelsValues[i] = new LevelObject(false);
                }
            }
        }

        public void SetHighScore(int lvl, int stage, StageObject stageObject)
        {
            // Copies each result field into the stored stage of the current difficulty, e.g. lvl
            // 2, stage 3 writes entry 1, StageList[2].
            GetCurrentList[lvl - 1].StageList[stage - 1].HighScore = stageObject.HighScore;
            GetCurrentList[lvl - 1].StageList[stage - 1].PerfectCount = stageObject.PerfectCount;
            GetCurrentList[lvl - 1].StageList[stage - 1].BrilliantCount = stageObject.BrilliantCount;
            GetCurrentList[lvl - 1].StageList[stage - 1].GoodCount = stageObject.GoodCount;
            GetCurrentList[lvl - 1].StageList[stage - 1].MissesCount = stageObject.MissesCount;
            GetCurrentList[lvl - 1].StageList[stage - 1].AllPerfectBonus = stageObject.AllPerfectBonus;
            GetCurrentList[lvl - 1].StageList[stage - 1].LevelBonus = stageObject.LevelBonus;
            GetCurrentList[lvl - 1].StageList[stage - 1].NoMissesBonus = stageObject.NoMissesBonus;
            GetCurrentList[lvl - 1].StageList[stage - 1].Combo = stageObject.Combo;
            GetCurrentList[lvl - 1].StageList[stage - 1].ComboMisses = stageObject.ComboMisses;
        }

        public bool IsLevelUnlocked(int currentLvl)
        {
            // The last level has no next level to check, so this reports true; otherwise
            // currentLvl, read as a 0-based index, names the level after it.
            if (currentLvl == Constants.GameModel.LEVEL_COUNT)
            {
                return true;
            }
            return GetCurrentList[currentLvl].IsUnlocked;
        }

        public void UnlockNextLevel(int currentLvl)
        {
            if (currentLvl < Constants.GameModel.LEVEL_COUNT)
            {
                // Unlocks the following level together with its first stage, and only once.
                if (GetCurrentList[currentLvl].IsUnlocked == false)
                {
                    GetCurrentList[currentLvl].IsUnlocked = true;
                    GetCurrentList[currentLvl].StageList[0].IsUnlocked = true;
                }
            }
        }

        public void UnlockNextStage(int lvl)
        {
            int i = 0;
            // Finds the first locked stage of 1-based lvl and unlocks it, e.g. stages unlocked,
            // unlocked, locked unlock index 2.
            while (GetCurrentList[lvl - 1].StageList[i].IsUnlocked == true)
            {
                i++;
            }
            GetCurrentList[lvl - 1].StageList[i].IsUnlocked = true;
        }

        public int GetLastUnlockedLevel()
        {
            if (GetCurrentList == null)
            {
                ResetSettings();
            }
            int i = 0;
            // Counts unlocked levels from the start, giving the 1-based number of the last one:
            // unlocked, unlocked, locked gives 2, and all five unlocked give levelCount.
            while (GetCurrentList[i].IsUnlocked == true)
            {
                i++;
                if (i == levelCount)
                {
                    return levelCount;
                }
            }
            return i++;
        }

        public int GetLastUnlockedStage(int lvl)
        {
            if (GetCurrentList == null)
            {
                ResetSettings();
                return 0;
            }
            int i = 0;
            // Same count over the stages of 1-based lvl, capped at levelCount.
            while (GetCurrentList[lvl - 1].StageList[i].IsUnlocked == true)
            {
                i++;
                if (i == levelCount)
                {
                    return levelCount;
                }
            }
            return i++;
        }

        public int GetMainScore()
        {
            // Sums stored high scores over both difficulties, whichever one is current.
            return GetScoreFromList(normalLevelsValues) + GetScoreFromList(hardLevelsValues);
        }

        public int GetHighScore(int lvl, int stage)
        {
            if (GetCurrentList == null)
            {
                ResetSettings();
                return 0;
            }
            return GetCurrentList[lvl - 1].StageList[stage - 1].HighScore;
        }

        public int GetStarsNumberForLevel(int lvl, int stage)
        {
            int missCount = GetCurrentList[lvl - 1].StageList[stage - 1].MissesCount;
            // A stage earns stars only once a level bonus has been recorded for it; after that,
            // misses decide how many.
            if (GetCurrentList[lvl - 1].StageList[stage - 1].LevelBonus > 0)
            {
                return GetStarsNumber(missCount);
            }
            else return 0;
        }

        public int GetStarsNumber(int missCount)
        {
            // 0 misses give 3 stars, 1 or 2 give 2, and 3 or more give 1.
            if (missCount == 0)
            {
                return 3;
            }
            else if (missCount < 3)
            {
                return 2;
            }
            else return 1;
        }

        public StageObject GetStageObject(int lvl, int stage)
        {
            if (GetCurrentList == null)
            {
                ResetSettings();
                // After a rebuild this returns a new StageObject that is not stored in either
                // list.
                return new StageObject();
            }
            return GetCurrentList[lvl - 1].StageList[stage - 1];
        }

        private int GetScoreFromList(List<LevelObject> list)
        {
            // Rebuilds and returns 0 when the current difficulty's list is missing; otherwise it
            // adds the HighScore of every stage in the given list.
            if (GetCurrentList == null)
            {
                ResetSettings();
                return 0;
            }
            int score = 0;
            for (int i = 0; i < list.Count; i++)
            {
                for (int j = 0; j < list[i].StageList.Count; j++)
                {
                    score += list[i].StageList[j].HighScore;
                }
            }
            return score;
        }
    }
}
