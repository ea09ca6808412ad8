/*
 * Keeps the running score, combo streak and miss count of the stage being played in static fields,
 * so any code can update them through the Misses, Combo and Score setters without a reference to
 * this component. The setters are not plain assignments: Score adds to the total, Combo with 1
 * extends the streak and with anything else clears it, and Misses counts one miss and can end the
 * game. Each change is mirrored into currentStageObject and raises OnScoreChange, OnComboChange or
 * OnMissesChange. ResetAll clears everything between stages, and SetBonuses adds the end-of-stage
 * bonuses.
 */
using Torvotor.DrumsRealGame.GUI;
using Torvotor.DrumsRealGame.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Torvotor.DrumsRealGame.Game
{
    public class ScoreController : MonoBehaviour
    {
        public delegate void ScoresEvent();
        public static event ScoresEvent OnScoreChange;
        public static event ScoresEvent OnComboChange;
        public static event ScoresEvent OnMissesChange;
        /// <summary>
        /// Results of the current stage; the setters, SetBonuses and GetLvlBonus fill it, and
        /// ResetAll clears it.
        /// </summary>
        public static StageObject currentStageObject = new StageObject();

        /// <summary>
        /// Extra misses allowed on top of the difficulty's limit before GameOver; ResetAll sets it
        /// back to 0.
        /// </summary>
        public static int bonusMisses = 0;

        private Slider _sliderDelay;
        private Slider sliderDelay
        {
            get
            {
                if (_sliderDelay == null)
                {
                    // Looked up once by child path and cached, so that path must exist under this
                    // object.
                    _sliderDelay = transform.Find("Canvas/SliderDelay").GetComponent<Slider>();
                }
                return _sliderDelay;
            }
        }

        private Text _textDelay;
        private Text textDelay
        {
            get
            {
                if (_textDelay == null)
                {
                    _textDelay = transform.Find("Canvas/TextDelay").GetComponent<Text>();
                }
                return _textDelay;
            }
        }

        private Slider _sliderDelayA;
        private Slider sliderDelayA
        {
            get
            {
                if (_sliderDelayA == null)
                {
                    _sliderDelayA = transform.Find("Canvas/SliderAfter").GetComponent<Slider>();
                }
                return _sliderDelayA;
            }
        }

        private Text _textDelayA;
        private Text textDelayA
        {
            get
            {
                if (_textDelayA == null)
                {
                    _textDelayA = transform.Find("Canvas/TextAfter").GetComponent<Text>();
                }
                return _textDelayA;
            }
        }

        /// <summary>
        /// While set, the bonus returned by Combo is doubled; ResetAll clears it.
        /// </summary>
        private static bool _comboBooster = false;
        public static bool comboBooster
        {
            get { return _comboBooster; }
            set { _comboBooster = value; }
        }

        private ComboController _comboController;
        private ComboController comboController
        {
            get
            {
                if (_comboController == null)
                {
                    _comboController = FindObjectOfType<ComboController>();
                }
                return _comboController;
            }
        }

        /// <summary>
        /// Raw length of the current run of misses, which the MissCombo getter turns into a
        /// multiplier.
        /// </summary>
        private static int missCombo = 0;
        public static int MissCombo
        {
            get
            {
                // Once more than MISS_COMBO_FROM_MISSES misses have followed each other, a miss is
                // scored with MISS_COMBO_MULTIPLIER instead of 1.
                if (missCombo > Constants.GameModel.MISS_COMBO_FROM_MISSES)
                {
                    return Constants.Scores.MISS_COMBO_MULTIPLIER;
                }
                else
                {
                    return 1;
                }
            }
            set
            {
                // Assigning 0 clears the run and any other value is added to it; a hit through
                // Combo's setter also clears it.
                if (value == 0)
                {
                    missCombo = 0;
                }
                else
                {
                    missCombo += value;
                }
            }
        }

        static int misses = 0;
        public static int Misses
        {
            get
            {
                return misses;
            }
            set
            {
                // A negative value takes misses back from both the running count and the stage
                // record, without checking the limit.
                if (value < 0)
                {
                    misses += value;
                    currentStageObject.MissesCount += value;
                    if (OnMissesChange != null)
                    {
                        OnMissesChange();
                    }
                }
                else
                {
                    // Any value of 0 or more counts exactly one miss, and only while below the
                    // limit; once the limit is reached, further misses are ignored.
                    if (misses < Constants.GameModel.GetDiffMisses + bonusMisses)
                    {
                        misses++;
                        currentStageObject.MissesCount++;
                        // The order matters: the streak is cleared, the miss run grows by one, and
                        // only then is the miss scored, so MissCombo already includes this miss.
                        // The points go through the Score setter, which also adds the current
                        // combo bonus.
                        Combo = 0;
                        MissCombo = 1;
                        Score = Constants.Scores.MISS_POINTS * MissCombo;
                        if (OnMissesChange != null)
                        {
                            OnMissesChange();
                        }
                        // Reaching the limit exactly ends the game, e.g. the third miss with a
                        // limit of 3 and no bonus misses.
                        if (misses == (Constants.GameModel.GetDiffMisses + bonusMisses))
                        {
                            GameController.Instance.GameOver();
                        }
                    }
                }
            }
        }

        private static int _combo;
        private static int combo = 0;
        public static int Combo
        {
            get
            {
                // Maps the streak to a bonus tier using the current difficulty's three thresholds:
                // below the first gives 0, below the second COMBO_1, below the third COMBO_2, and
                // otherwise COMBO_3.
                if (combo < Constants.LevelsParameters.COMBO_VALUES[(int)GameController.Instance.LevelDifficulty][0])
                {
                    _combo = 0;
                }
                else if (combo < Constants.LevelsParameters.COMBO_VALUES[(int)GameController.Instance.LevelDifficulty][1])
                {
                    _combo = Constants.Scores.COMBO_1;
                }
                else if (combo < Constants.LevelsParameters.COMBO_VALUES[(int)GameController.Instance.LevelDifficulty][2])
                {
                    _combo = Constants.Scores.COMBO_2;
                }
                else
                {
                    _combo = Constants.Scores.COMBO_3;
                }
                if (comboBooster)
                {
                    _combo = _combo * 2;
                }
                return _combo;
            }
            set
            {
                // 1 means a hit, which extends the streak and ends any miss run; every other value
                // breaks the streak.
                if (value == 1)
                {
                    combo++;
                    missCombo = 0;
                }
                else
                {
                    combo = 0;
                }
                if (OnComboChange != null)
                {
                    OnComboChange();
                }
            }
        }

        private static int score = 0;
        public static int Score
        {
            get
            {
                return score;
            }
            set
            {
                // Assignment adds: the value plus the current combo bonus goes onto the total,
                // e.g. a score of 100, a combo bonus of 5 and Score = 10 give 115. The bonus part
                // also accumulates in currentStageObject.Combo.
                score += value + Combo;
                currentStageObject.Combo += Combo;
                currentStageObject.HighScore = score;
                if (OnScoreChange != null)
                {
                    OnScoreChange();
                }
            }
        }

        protected void Awake()
        {
            if (GameController.Instance.GameMode == GameController.GameModes.FreePlay)
            {
                // Free play keeps no score, so the whole object is switched off.
                gameObject.SetActive(false);
            }
        }

        public static void ResetAll()
        {
            Debug.LogWarning("ResetAll()");
            score = 0;
            if (OnScoreChange != null)
            {
                OnScoreChange();
            }
            misses = 0;
            missCombo = 0;
            if (OnMissesChange != null)
            {
                OnMissesChange();
            }
            // The streak is cleared here without raising OnComboChange.
            combo = 0;
            currentStageObject.Reset();
            bonusMisses = 0;
            comboBooster = false;
        }

        public static void SetBonuses()
        {
            // Clearing the streak first means each bonus added through Score below carries the
            // combo tier of an empty streak, not that of the final streak.
            combo = 0;
            Score = GetLvlBonus();
            // With no misses, a stage without any Good or Brilliant hits earns the all-perfect
            // bonus and any other stage the no-miss bonus; the two never both apply.
            if (Misses == 0)
            {
                if (currentStageObject.GoodCount == 0 && currentStageObject.BrilliantCount == 0)
                {
                    Score = Constants.Scores.ALL_PERFECT_BONNUS;
                    currentStageObject.AllPerfectBonus = Constants.Scores.ALL_PERFECT_BONNUS;
                }
                else
                {
                    Score = Constants.Scores.NO_MISS_BONUS;
                    currentStageObject.NoMissesBonus = Constants.Scores.NO_MISS_BONUS;
                }
            }
        }

        public static void IncreaseMissCombo()
        {
            // Records the miss run both as achievement progress and in the stage result.
            GameManager.Instance.PlayerGameState.AddAchievementsProgress(1, Achievement.Kind.MissCombo);
            currentStageObject.ComboMisses++;
        }

        private static int GetLvlBonus()
        {
            int bonus = 0;
            if (GameController.Instance.LevelDifficulty == GameController.LevelsDifficulty.NORMAL)
            {
                // The bonus tables are indexed by 1-based level and stage, e.g. level 2, stage 1
                // reads [1][0].
                bonus = Constants.Scores.NORMAL_BONUSES[GameController.Instance.CurrentLvl - 1][GameController.Instance.CurrentStage - 1];
            }
            else
            {
                bonus = Constants.Scores.HARD_BONUSES[GameController.Instance.CurrentLvl - 1][GameController.Instance.CurrentStage - 1];
            }

            // Recording the bonus here is what lets SaveGame award stars for the stage once it is
            // saved.
            currentStageObject.LevelBonus = bonus;
            return bonus;
        }
    }
}
