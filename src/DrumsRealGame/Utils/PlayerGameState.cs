/*
 * Keeps the player's running counters for five achievement kinds and reports Google Play Games
 * achievements once a counter reaches a threshold. AddAchievementsProgress adds to one counter,
 * checks that kind against its Achievement entries and ID list, then saves the whole state through
 * GameManager. The parameterless CheckAchievements rechecks every kind but does not save. A
 * threshold is marked completed only in the asynchronous success callback of ReportProgress, so a
 * report that is not confirmed is sent again on the next check.
 */
using UnityEngine;
using GooglePlayGames;
using Torvotor.DrumsRealGame.Game;

namespace Torvotor.DrumsRealGame.Utils
{
    [System.Serializable]
    public class PlayerGameState
    {
        public int hoursCompleteCount;
        public int pointsCollectorCount;
        public int completeLevelsCount;
        public int failedStagesCount;
        public int missComboCount;

        /// <summary>
        /// Holds no instance of its own; it returns the object GameManager owns, so every caller
        /// shares one state.
        /// </summary>
        public static PlayerGameState Instance
        {
            get { return GameManager.Instance.PlayerGameState; }
        }
        /// <summary>
        /// Each ID array runs in step with the threshold entries of its kind, and its length sets
        /// how many thresholds are checked: five each for hours, points and levels, three each for
        /// failed stages and missed combos.
        /// </summary>
        string[] hoursConsts = new string[5]
		{   "ACHIEVEMENT_ID_HOURS_1", "ACHIEVEMENT_ID_HOURS_2", "ACHIEVEMENT_ID_HOURS_3", "ACHIEVEMENT_ID_HOURS_4",
            "ACHIEVEMENT_ID_HOURS_5"
        };
        string[] pointsConsts = new string[5]
        {   "ACHIEVEMENT_ID_POINTS_1", "ACHIEVEMENT_ID_POINTS_2", "ACHIEVEMENT_ID_POINTS_3", "ACHIEVEMENT_ID_POINTS_4",
            "ACHIEVEMENT_ID_POINTS_5"
        };
        string[] completeLvlsConsts = new string[5]
        {   "ACHIEVEMENT_ID_LEVELS_1", "ACHIEVEMENT_ID_LEVELS_2", "ACHIEVEMENT_ID_LEVELS_3", "ACHIEVEMENT_ID_LEVELS_4", "ACHIEVEMENT_ID_LEVELS_5"
        };
        string[] failedStagesConsts = new string[3]
        {   "ACHIEVEMENT_ID_FAILED_1", "ACHIEVEMENT_ID_FAILED_2", "ACHIEVEMENT_ID_FAILED_3"};
        string[] missComboConsts = new string[3]
        {   "ACHIEVEMENT_ID_COMBO_1", "ACHIEVEMENT_ID_COMBO_2", "ACHIEVEMENT_ID_COMBO_3"};

        /// <summary>
        /// GameController.Instance.Achievements is indexed 0 Hours, 1 Points, 2 Levels, 3
        /// FailedStages, 4 MissCombo, and each case passes the entry that matches its counter.
        /// </summary>
        public void AddAchievementsProgress(int value, Achievement.Kind kind)
        {
            switch (kind)
            {
                case Achievement.Kind.Hours:
                    hoursCompleteCount += value;
                    CheckAchievements(hoursCompleteCount, GameController.Instance.Achievements[0], Achievement.Kind.Hours, hoursConsts);
                    break;
                case Achievement.Kind.Levels:
                    completeLevelsCount += value;
                    CheckAchievements(completeLevelsCount, GameController.Instance.Achievements[2], Achievement.Kind.Levels, completeLvlsConsts);
                    break;
                case Achievement.Kind.Points:
                    pointsCollectorCount += value;
                    CheckAchievements(pointsCollectorCount, GameController.Instance.Achievements[1], Achievement.Kind.Points, pointsConsts);
                    break;
                case Achievement.Kind.FailedStages:
                    failedStagesCount += value;
                    CheckAchievements(failedStagesCount, GameController.Instance.Achievements[3], Achievement.Kind.FailedStages, failedStagesConsts);
                    break;
                case Achievement.Kind.MissCombo:
                    missComboCount += value;
                    CheckAchievements(missComboCount, GameController.Instance.Achievements[4], Achievement.Kind.MissCombo, missComboConsts);
                    break;
                default:
                    break;
            }
            // Runs for every kind, the default one too, so the state is saved even when no counter
            // changed.
            GameManager.Instance.SavePlayerGameState();
        }

        /// <summary>
        /// Sends no new progress; it only re-sends thresholds already reached whose completion was
        /// never confirmed.
        /// </summary>
        public void CheckAchievements()
        {
            CheckAchievements(hoursCompleteCount, GameController.Instance.Achievements[0], Achievement.Kind.Hours, hoursConsts);
            CheckAchievements(completeLevelsCount, GameController.Instance.Achievements[2], Achievement.Kind.Levels, completeLvlsConsts);
            CheckAchievements(pointsCollectorCount, GameController.Instance.Achievements[1], Achievement.Kind.Points, pointsConsts);
            CheckAchievements(failedStagesCount, GameController.Instance.Achievements[3], Achievement.Kind.FailedStages, failedStagesConsts);
            CheckAchievements(missComboCount, GameController.Instance.Achievements[4], Achievement.Kind.MissCombo, missComboConsts);
        }
        public void CheckAchievements(int value, Achievement[] achivs, Achievement.Kind kind, string[] consts)
        {
            for (int i = 0; i < consts.Length; i++)
            {
                // A threshold is reported when its completed flag is false and its progressTab
                // value is at most the counter. For example, a threshold of 10 with a counter of
                // 12 is reported, and a threshold of 15 is not.
                if (!achivs[i].completed[i] && achivs[i].progressTab[i] <= value)
                {
                    // The callback can run after the loop has finished, and a captured loop
                    // variable would hold its last value by then, so each iteration captures its
                    // own copy.
                    int index = i;
                    // Always reports 100 percent. Thresholds reached but not yet confirmed are
                    // sent again on each check.
                    PlayGamesPlatform.Instance.ReportProgress(
                        consts[i],
                        100.0,
                        (bool success) => { if (success) achivs[index].completed[index] = true; }
                    );
                }
            }
        }
    }
}
