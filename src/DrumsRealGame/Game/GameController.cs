/*
 * Drives one play session of the drum game: it starts, pauses, resets and ends runs by calling the
 * MIDI player, the static score and bonus controllers and the shared save data, and it records
 * each change in the GameModel's GameState. StartGame or LoadGame puts the model in Run, the pause
 * methods stop time and audio and set Pause, and EndGame sends Career results through win or loss
 * handling before the end popup appears. Level and stage are kept here and announced through
 * static events. Services such as the save data and audio pool come from GameManager, and scene
 * popups are looked up when needed.
 */
using Torvotor.Audio;
using Torvotor.DrumsRealGame.Popups;
using Torvotor.DrumsRealGame.Utils;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SocialPlatforms;

namespace Torvotor.DrumsRealGame.Game
{
    public class GameController : MonoBehaviour
    {
        /// <summary>
        /// Signature shared by the static change events; handlers take no arguments and read the
        /// new value from the Instance.
        /// </summary>
        public delegate void ControllerEvent();
        /// <summary>
        /// Static, so subscribers stay attached across controller instances; raised only by the
        /// CurrentStage setter.
        /// </summary>
        public static event ControllerEvent OnStageChange;
        public static event ControllerEvent OnLevelChange;

        public AudioClip buttonClickSound;
        public AudioClip[] booSounds;
        public AudioClip[] startSounds;
        /// <summary>
        /// AudioSettings.dspTime of the last boo sound, used by PlayBooSound to space boos apart.
        /// </summary>
        private double lastBooSoundPlay = 0;

        private GameModel gameModel;

        public GameModel GameModel { get { return gameModel; } }

        private int volumeCounter = 0;

        public enum GameModes { Career, FreePlay, Demo, CasualPlay }
        public enum EndGameStates { WIN, LOOSE }
        public enum LevelsDifficulty { NORMAL, HARD }

        /// <summary>
        /// Built on first read of Achievements and then reused.
        /// </summary>
        private Achievement[][] achievements;

        private MidiPlayer _midiPlayer;

        private NativePlayer _drumsManager;

        private EndGamePopup _endGamePopup;

        private GameModes gameMode = GameModes.Career;
        private LevelsDifficulty levelDifficulty = LevelsDifficulty.NORMAL;

        int currentLvl = 1;
        int currentStage = 0;
        bool isGamePaused;

        public bool ActiveAutoPlayer;

        /// <summary>
        /// Resolves through GameManager on every read, so it returns whatever controller that
        /// manager holds.
        /// </summary>
        public static GameController Instance
        {
            get
            {
                return GameManager.Instance.GameController;
            }
        }

        /// <summary>
        /// True only when the final level and final stage are both reached and the run counts as a
        /// win, for example level LEVEL_COUNT, stage STAGE_COUNT, misses under the limit.
        /// </summary>
        public bool IsGameFinish
        {
            get
            {
                if ((CurrentLvl == Constants.GameModel.LEVEL_COUNT && CurrentStage == Constants.GameModel.STAGE_COUNT) && EndGameState == EndGameStates.WIN)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Lazily builds five groups of tiers, sized 5, 5, 5, 3 and 3; every tier in a group shares
        /// the same target constant and Achievement.Kind, so groups differ by kind and tiers only
        /// by id.
        /// </summary>
        public Achievement[][] Achievements
        {
            get
            {
                if (achievements == null)
                {
                    achievements = new Achievement[5][]
                    {
                        new Achievement[]
                        {
                            new Achievement("ACHIEVEMENT_ID_HOURS_BRONZE", Constants.Achievements.COMPLETE_HOURS, Achievement.Kind.Hours),
                            new Achievement("ACHIEVEMENT_ID_HOURS_SILVER", Constants.Achievements.COMPLETE_HOURS, Achievement.Kind.Hours),
                            new Achievement("ACHIEVEMENT_ID_HOURS_GOLD", Constants.Achievements.COMPLETE_HOURS, Achievement.Kind.Hours),
                            new Achievement("ACHIEVEMENT_ID_HOURS_DIAMOND", Constants.Achievements.COMPLETE_HOURS, Achievement.Kind.Hours),
                            new Achievement("ACHIEVEMENT_ID_HOURS_EXPERT", Constants.Achievements.COMPLETE_HOURS, Achievement.Kind.Hours)
                        },

                        new Achievement[]
                        {
                            new Achievement("ACHIEVEMENT_ID_POINTS_BRONZE", Constants.Achievements.POINTS_COLLECTOR, Achievement.Kind.Points),
                            new Achievement("ACHIEVEMENT_ID_POINTS_SILVER", Constants.Achievements.POINTS_COLLECTOR, Achievement.Kind.Points),
                            new Achievement("ACHIEVEMENT_ID_POINTS_GOLD", Constants.Achievements.POINTS_COLLECTOR, Achievement.Kind.Points),
                            new Achievement("ACHIEVEMENT_ID_POINTS_DIAMOND", Constants.Achievements.POINTS_COLLECTOR, Achievement.Kind.Points),
                            new Achievement("ACHIEVEMENT_ID_POINTS_EXPERT", Constants.Achievements.POINTS_COLLECTOR, Achievement.Kind.Points)
                        },

                        new Achievement[]
                        {
                            new Achievement("ACHIEVEMENT_ID_MISSIONS_BRONZE", Constants.Achievements.COMPLETE_LVLS, Achievement.Kind.Levels),
                            new Achievement("ACHIEVEMENT_ID_MISSIONS_SILVER", Constants.Achievements.COMPLETE_LVLS, Achievement.Kind.Levels),
                            new Achievement("ACHIEVEMENT_ID_MISSIONS_GOLD", Constants.Achievements.COMPLETE_LVLS, Achievement.Kind.Levels),
                            new Achievement("ACHIEVEMENT_ID_MISSIONS_DIAMOND", Constants.Achievements.COMPLETE_LVLS, Achievement.Kind.Levels),
                            new Achievement("ACHIEVEMENT_ID_MISSIONS_EXPERT", Constants.Achievements.COMPLETE_LVLS, Achievement.Kind.Levels)
                        },

                        new Achievement[]
                        {
                            new Achievement("ACHIEVEMENT_ID_FAILED_LEARNING", Constants.Achievements.FAILED_STAGES, Achievement.Kind.FailedStages),
                            new Achievement("ACHIEVEMENT_ID_FAILED_FIGHTING", Constants.Achievements.FAILED_STAGES, Achievement.Kind.FailedStages),
                            new Achievement("ACHIEVEMENT_ID_FAILED_FAILURE", Constants.Achievements.FAILED_STAGES, Achievement.Kind.FailedStages)
                        },

                        new Achievement[]
                        {
                            new Achievement("ACHIEVEMENT_ID_MISS_COMBO_AMATEUR", Constants.Achievements.MISS_COMBO, Achievement.Kind.MissCombo),
                            new Achievement("ACHIEVEMENT_ID_MISS_COMBO_PRO", Constants.Achievements.MISS_COMBO, Achievement.Kind.MissCombo),
                            new Achievement("ACHIEVEMENT_ID_MISS_COMBO_MASTER", Constants.Achievements.MISS_COMBO, Achievement.Kind.MissCombo)
                        }
                    };
                }

                return achievements;
            }
        }

        private SaveGame saveGame
        {
            get { return GameManager.Instance.SaveGame; }
        }

        /// <summary>
        /// Fetched from GameManager on first use and cached; a null result is looked up again on
        /// the next access.
        /// </summary>
        private MidiPlayer midiPlayer
        {
            get
            {
                if (_midiPlayer == null)
                {
                    _midiPlayer = GameManager.Instance.MidiPlayer;
                }

                return _midiPlayer;
            }
        }

        /// <summary>
        /// Scene search with FindObjectOfType runs only while the cached reference is null, so the
        /// search cost is paid once when the object exists.
        /// </summary>
        private NativePlayer drumsManager
        {
            get
            {
                if (_drumsManager == null)
                {
                    _drumsManager = FindObjectOfType<NativePlayer>();
                }

                return _drumsManager;
            }
        }

        /// <summary>
        /// Same cached scene lookup as drumsManager; used to show the end popup and to leave Demo
        /// mode.
        /// </summary>
        private EndGamePopup endGamePopup
        {
            get
            {
                if (_endGamePopup == null)
                {
                    _endGamePopup = FindObjectOfType<EndGamePopup>();
                }

                return _endGamePopup;
            }
        }

        public GameModes GameMode
        {
            get { return gameMode; }
            set { gameMode = value; }
        }

        /// <summary>
        /// Recomputed on each read from the current miss count, so it can change mid-run. Example:
        /// a limit of 10 plus 2 bonus misses makes 12 misses LOOSE and 11 WIN.
        /// </summary>
        public EndGameStates EndGameState
        {
            get
            {
                if (ScoreController.Misses >= Constants.GameModel.GetDiffMisses + ScoreController.bonusMisses)
                {
                    return EndGameStates.LOOSE;
                }
                else
                {
                    return EndGameStates.WIN;
                }
            }
        }

        public LevelsDifficulty LevelDifficulty
        {
            get { return levelDifficulty; }
            set { levelDifficulty = value; }
        }

        /// <summary>
        /// Values of 6 or more are ignored and raise no event; smaller values, including zero or
        /// negatives, are stored and announced.
        /// </summary>
        public int CurrentLvl
        {
            get { return currentLvl; }
            set
            {
                if (value < 6)
                {
                    currentLvl = value;

                    if (OnLevelChange != null)
                    {
                        OnLevelChange();
                    }
                }
            }
        }

        /// <summary>
        /// No range check; OnLevelChange is not raised here, and OnStageChange fires on every set,
        /// even when the value is unchanged.
        /// </summary>
        public int CurrentStage
        {
            get { return currentStage; }
            set
            {
                currentStage = value;

                if (OnStageChange != null)
                {
                    OnStageChange();
                }
            }
        }

        public bool IsGamePaused
        {
            get { return isGamePaused; }
            set { isGamePaused = value; }
        }

        /// <summary>
        /// gameModel stays null until Awake, so the game-flow methods below must not run before it.
        /// </summary>
        void Awake()
        {
            gameModel = GetComponent<GameModel>();
        }

        static Action<bool> to;

        /// <summary>
        /// Unlocks only when the current stage is not the last one and is at or past the furthest
        /// unlocked stage. Example: last unlocked 3, stage 3 gives 0 and unlocks; replaying stage 2
        /// with 5 unlocked gives 3 and does nothing.
        /// </summary>
        public void UnlockNextStage()
        {
            if (!CurrentStage.Equals(Constants.GameModel.STAGE_COUNT) && saveGame.GetLastUnlockedStage(CurrentLvl) - CurrentStage <= 0)
            {
                saveGame.UnlockNextStage(CurrentLvl);
                GameManager.Instance.SaveGameProgress();
            }
        }

        private void PlayStartSound()
        {
            // Range with int arguments excludes the upper bound, so every index lands inside
            // startSounds.
            int soundIndex = UnityEngine.Random.Range(0, startSounds.Length);
            AudioManager.Instance.GetAudioSource(AudioSourceNames.Effects).PlayOneShot(startSounds[soundIndex]);
        }

        public void StartGame()
        {
            UnityEngine.Debug.Log("StartGame()");

            PlayStartSound();
            // Flattens level and stage into one analytics number: level 2, stage 3 gives 1*5+3 =
            // 8.
            int totalLvl = (currentLvl - 1) * 5 + currentStage;
            Debug.Log("currentLvl: " + totalLvl);
            Analytics.CustomEvent("gameStart", new System.Collections.Generic.Dictionary<string, object>
                {
                  { "level", totalLvl },
                });

            // Player, score and bonuses are reset before playback begins, so the new run starts
            // from empty counters.
            midiPlayer.ResetGame();
            ScoreController.ResetAll();
            BonusesController.SetBonus();

            // play boos sounds, in case of bad performance
            lastBooSoundPlay = UnityEngine.AudioSettings.dspTime;

            // Stage 1 and the final stage play from the start; every other stage starts from the
            // player's marker.
            if (CurrentStage == Constants.GameModel.STAGE_COUNT || CurrentStage == 1)
            {
                midiPlayer.Play();
            }
            else
            {
                midiPlayer.PlayFromMarker();
            }

            gameModel.GameState = GameModel.GameStates.Run;
        }

        /// <summary>
        /// Resumes a saved run at the given time and step; unlike StartGame it plays no start
        /// sound, sends no analytics and does not reset bonuses.
        /// </summary>
        public void LoadGame(float time, int currentStep)
        {
            ScoreController.ResetAll();
            midiPlayer.PlayFromLoad(time, currentStep);
            gameModel.GameState = GameModel.GameStates.Run;
        }

        public void ResetGame()
        {
            Debug.LogWarning("ResetGame()");

            // PauseGame sets timeScale to 0, so it must be restored here or the game would stay
            // frozen after the reset.
            if (IsGamePaused)
            {
                UnityEngine.Time.timeScale = 1;
                IsGamePaused = false;
            }

            ScoreController.ResetAll();
            midiPlayer.ResetGame();
            BonusesController.SetBonus();

            // The player is unpaused before Stop so it leaves the paused state before stopping.
            if (midiPlayer.IsPause)
            {
                midiPlayer.UnPause();
            }

            midiPlayer.Stop();

            gameModel.GameState = GameModel.GameStates.Stop;
        }

        public void EndGame()
        {
            UnityEngine.Debug.Log("EndGame()");

            GameManager.Instance.audioSourcePool.StopAllAudioSources();

            // Only FreePlay fades out music still playing; the coroutine runs on this controller.
            if (gameMode == GameModes.FreePlay && midiPlayer.IsPlaying)
            {
                StartCoroutine(midiPlayer.FadeOut());
            }

            // Career and Demo have their own follow-up; FreePlay and CasualPlay only stop audio
            // and set the Stop state.
            switch (GameMode)
            {
                case GameModes.Career:
                    EndGameCarrer();
                    break;
                case GameModes.Demo:
                    EndGameDemo();
                    break;
            }

            // Set after the mode handler, so the state is Stop even while a Career popup or ad is
            // still pending.
            gameModel.GameState = GameModel.GameStates.Stop;
        }

        public void GameOver()
        {
            int totalLvl = (currentLvl - 1) * 5 + currentStage;
            Debug.Log("currentLvl: " + totalLvl);
            Analytics.CustomEvent("gameOver", new System.Collections.Generic.Dictionary<string, object>
            {
              { "level", totalLvl },
            });

            midiPlayer.GameOver();
            // Passes false to DisablePauseButton before EndGame runs the mode-specific ending.
            DisableGUI(false);
            EndGame();
            gameModel.GameState = GameModel.GameStates.Stop;
        }

        public void PauseGame()
        {
            Debug.Log("PauseGame()");

            // Freezing timeScale stops time-based updates while the player and pooled audio
            // sources are halted.
            UnityEngine.Time.timeScale = 0;
            midiPlayer.Pause();

            IsGamePaused = true;

            GameManager.Instance.audioSourcePool.StopAllAudioSources();

            gameModel.GameState = GameModel.GameStates.Pause;
        }

        public void UnPauseGame()
        {
            Debug.Log("UnPauseGame()");

            UnityEngine.Time.timeScale = 1;
            midiPlayer.UnPause();
            IsGamePaused = false;

            gameModel.GameState = GameModel.GameStates.Run;
        }

        /// <summary>
        /// Matches PauseGame but calls the player's PauseSimple instead of Pause.
        /// </summary>
        public void PauseGameSimple()
        {
            UnityEngine.Time.timeScale = 0;
            midiPlayer.PauseSimple();

            IsGamePaused = true;

            GameManager.Instance.audioSourcePool.StopAllAudioSources();

            gameModel.GameState = GameModel.GameStates.Pause;
        }

        /// <summary>
        /// Counterpart to PauseGameSimple; pair each pause method with its own unpause.
        /// </summary>
        public void UnPauseGameSimple()
        {
            UnityEngine.Time.timeScale = 1;
            midiPlayer.UnPauseSimple();
            IsGamePaused = false;

            gameModel.GameState = GameModel.GameStates.Run;
        }

        public void FinishTrack()
        {
            // Passes true to DisablePauseButton before the player finishes the track.
            DisableGUI(true);
            midiPlayer.FinishTrack();
        }

        public void DisableGUI(bool disabled)
        {
            // Looks up the popup on every call; the chosen popup is the one FindObjectOfType
            // returns.
            FindObjectOfType<ChooseStagePausePopup>().DisablePauseButton(disabled);
        }

        public void ShowEndGamePopup()
        {
            if (midiPlayer.IsPlaying)
            {
                midiPlayer.Stop();
            }

            // The popup receives the run's score, the stored high score for this level and stage,
            // and the current stage object.
            endGamePopup.Show(ScoreController.Score, saveGame.GetHighScore(CurrentLvl, CurrentStage),
                                                ScoreController.currentStageObject);
        }

        void EndGameCarrer()
        {
            // On a win: analytics, bonuses, high score, level unlock, leaderboard, save, then the
            // ad; the end popup appears from the ad's close callback.
            if (EndGameState == EndGameStates.WIN)
            {
                int totalLvl = (currentLvl - 1) * 5 + currentStage;
                Analytics.CustomEvent("gameWin", new System.Collections.Generic.Dictionary<string, object>
                    {
                      { "level", totalLvl },
                    });
                ScoreController.SetBonuses();

                if (ScoreController.Score > saveGame.GetHighScore(CurrentLvl, CurrentStage))
                {
                    // Only the gain over the old best counts toward Points: old best 800, new
                    // score 1000 adds 200.
                    int score = ScoreController.Score - saveGame.GetHighScore(CurrentLvl, CurrentStage);
                    GameManager.Instance.PlayerGameState.AddAchievementsProgress(score, Achievement.Kind.Points);
                    saveGame.SetHighScore(CurrentLvl, CurrentStage, ScoreController.currentStageObject);
                }

                // Clearing the last stage unlocks the next level once; the Levels achievement
                // advances only when the unlock actually happens.
                if (CurrentStage == Constants.GameModel.STAGE_COUNT && !saveGame.IsLevelUnlocked(CurrentLvl))
                {
                    saveGame.UnlockNextLevel(CurrentLvl);
                    GameManager.Instance.PlayerGameState.AddAchievementsProgress(1, Achievement.Kind.Levels);
                }

                // Reports the total from the save data, not this run's score; the callback only
                // logs the outcome.
                Social.ReportScore(GameManager.Instance.SaveGame.GetMainScore(), "LEADERBOARD_ID_MAIN_SCORE", delegate (bool success) {
                    if (success)
                    {
                        UnityEngine.Debug.Log("Score: " + GameManager.Instance.SaveGame.GetMainScore() + " sended");
                    }
                    else
                    {
                        UnityEngine.Debug.Log(("Fail to send score"));
                    }
                });
                
                GameManager.Instance.SaveGameProgress();

                // ShowEndGamePopup is passed as the close callback, so the win popup depends on
                // the ad manager invoking it.
                GleyPlugins.Torvotor.AdsManager.Instance.TryShowFullScreenAd(AdMobManager_OnFullScreenClose, false);
            }
            else
            {
                // Every loss counts toward the FailedStages achievements, whether or not a rescue
                // follows.
                GameManager.Instance.PlayerGameState.AddAchievementsProgress(1, Achievement.Kind.FailedStages);

                // A rescue is offered only when a reward ad is already loaded; otherwise the end
                // popup shows at once.
                if (GleyPlugins.Torvotor.AdsManager.Instance.IsRewardAdLoaded)
                {
                    FindObjectOfType<ChooseStagePausePopup>().AskAboutRescue();
                }
                else
                {
                    ShowEndGamePopup();
                }
            }
        }

        void AdMobManager_OnFullScreenClose()
        {
            ShowEndGamePopup();
        }

        void EndGameDemo()
        {
            // Demo returns the mode to Career before the popup sends the player back to stage
            // selection.
            GameMode = GameModes.Career;
            endGamePopup.BackToStages(false);
        }

        public void MuteAudioSource(AudioSource audioSource)
        {
            StartCoroutine(MuteCoroutine(audioSource));
        }

        /// <summary>
        /// Drops volume by 20 per second of deltaTime, so a full-volume source reaches zero in
        /// about 0.05 seconds; the final assignment clamps any negative overshoot to 0.
        /// </summary>
        IEnumerator MuteCoroutine(AudioSource audioSource)
        {
            float tmpVolume = 1;
            while (tmpVolume > 0)
            {
                tmpVolume -= Time.deltaTime * 20;
                Debug.Log("tmpVolume: " + tmpVolume);
                audioSource.volume = tmpVolume;
                yield return null;
            }

            audioSource.volume = 0;
        }

        /// <summary>
        /// play boo sound in case of bad performance
        /// </summary>
        public void PlayBooSound()
        {
            // Rate limit: a boo plays only when more than BOO_SOUND_INTERVAL seconds of DSP time
            // have passed since the last boo or the run start.
            if (UnityEngine.AudioSettings.dspTime - lastBooSoundPlay > Constants.GameModel.BOO_SOUND_INTERVAL)
            {
                lastBooSoundPlay = UnityEngine.AudioSettings.dspTime;
                int booSoundIndex = UnityEngine.Random.Range(0, booSounds.Length);
                AudioManager.Instance.GetAudioSource(AudioSourceNames.Effects).PlayOneShot(booSounds[booSoundIndex]);
            }
        }

        public void PlayButtonSound()
        {
            AudioManager.Instance.GetAudioSource(AudioSourceNames.Effects).PlayOneShot(buttonClickSound);
        }
    }
}
