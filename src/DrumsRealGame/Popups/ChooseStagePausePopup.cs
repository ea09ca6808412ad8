/*
 * Drives the popup shown over a level, which has four mutually exclusive parts: unpause, stage
 * choice, free-play audio choice and bonus. Button presses arrive through the static
 * UIBaseButton.ButtonClicked event and are dispatched on each button's action to methods that
 * pause, resume, start or reset the game through GameController. Rewarded ads come back through
 * callbacks passed to AdsManager and resume the run (rescue) or apply a bonus. The game state
 * decides when the pause button is visible. A flag marks when the stage buttons start a demo
 * instead of a normal game.
 */
using Torvotor.DrumsRealGame.Game;
using Torvotor.DrumsRealGame.GUI;
using Torvotor.DrumsRealGame.Utils;
using Torvotor.TorvotorGUI;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Torvotor.Utils;
using GleyPlugins.Torvotor;
using TouchScript;
using UnityEngine.Events;


namespace Torvotor.DrumsRealGame.Popups
{
    
	public class ChooseStagePausePopup : PopupBase
	{
        #region Variables
        /// <summary>
        /// Records which part MenuBack returns to; BackToPrevPopup maps UnPausePart and BonusPart
        /// to a part of this popup, and EndPart and WinPart to the end-game popup.
        /// </summary>
        public enum Popups
        {
            UnPausePart,
            EndPart,
            WinPart,
            BonusPart
        }

        /// <summary>
        /// Set to UnPausePart in PauseGame and to BonusPart in Start for Career mode; read by
        /// BackToPrevPopup.
        /// </summary>
        public ChooseStagePausePopup.Popups lastPopup;
        /// <summary>
        /// Written only by ShowPart, so it always matches the part last shown; the bonus-ad
        /// callback reads it to decide whether to start the level.
        /// </summary>
        private ChooseStagePausePopup.VisiblePart currentVisiblePart;
        private Transform pauseButton;
        private Transform choosePart;
        private Transform unPausePart;
        private Transform freePlayPart;
        private Transform bonusPart;
        private ScreenRelativePosition demoButtonPosition;

        public enum VisiblePart
        {
            UnPause,
            ChooseStage,
            ChooseAudio,
            BonusPart
        }

	    private ChooseStagePausePopup choosePausePopup;
        private UIButtonClick backButton;
        private UIBonusesButton bonusesButton;
        private UIBonusesButton bonusPartBonusesButton;
        private MidiPlayer midiPlayer;
        private ScreenRelativePosition pauseButtonRelativePos;
        /// <summary>
        /// World y of the popup taken in Awake; Settings_OnDisableAds puts the popup back at this
        /// height.
        /// </summary>
        private float baseYPos;
        /// <summary>
        /// Pause button's horizontalMargin as set in the scene; the banner handler adds the banner
        /// height to this base value.
        /// </summary>
        private float basePauseButtonYPos;
        private float baseDemoButtonYPos;     
        private InfoPopup infoPopup;

        /// <summary>
        /// Stage held until PlayGame or DemoStart copies it into GameController.CurrentStage after
        /// the reset.
        /// </summary>
        private int choosenStage;
        /// <summary>
        /// When true, stage buttons start a demo through InitDemo instead of a game through
        /// InitGame.
        /// </summary>
        private bool isChooseDemoStage;

        public enum RewardKind
        {
            Rescue,
            Bonuses
        }

        private Vector3 stagesPos = new Vector3(0f, 0.65f, -5);

        private GameObject titleLabel;
        private GameObject demoTitleLabel;
	    private SettingsPanel settingsPanel;


        #region Events
        public delegate void GameChange();
        /// <summary>
        /// Raised just before GameController.StartGame in PlayGame and DemoStart; StartGame is
        /// called only when this event has at least one subscriber.
        /// </summary>
        public static event GameChange OnGamePlay;
        #endregion
        #endregion

        #region MonoBehaviourFunctions
        void Awake()
        {
            // Set before base.Awake is called.
            yFinalPosition = -70;

            base.Awake();
            baseYPos = transform.position.y;
            midiPlayer = GameManager.Instance.MidiPlayer;
            
            // The four parts are children of FullScreenPopup found by name; ShowPart relies on all
            // four being present.
            unPausePart = FullScreenPopup.transform.Find("UnPausePart");
            choosePart = FullScreenPopup.transform.Find("ChooseStagePart");
            freePlayPart = FullScreenPopup.transform.Find("FreePlayPart");
            bonusPart = FullScreenPopup.transform.Find("BonusPart");

            pauseButton = transform.Find("UIPauseButton");
            // Kept so ReturnToStageChoos can switch parts through the instance found here.
            choosePausePopup = FindObjectOfType<ChooseStagePausePopup>();

            //ChooseStage buttons
            backButton = choosePart.transform.Find("UIMainMenuButton").GetComponent<UIButtonClick>();
            backButton.buttonClickAction = GUIModel.GuiActions.MainMenu;

            demoButtonPosition = choosePart.transform.Find("UIDemoButton").GetComponent<ScreenRelativePosition>();
            // The demo button's horizontalMargin is stored here, and the button's object is shown
            // or hidden with the demo-choice mode.
            baseDemoButtonYPos = demoButtonPosition.horizontalMargin;

            pauseButtonRelativePos = pauseButton.GetComponent<ScreenRelativePosition>();
            basePauseButtonYPos = pauseButtonRelativePos.horizontalMargin;

            infoPopup = FindObjectOfType<InfoPopup>();

            bonusesButton = choosePart.transform.Find("UIBonusesButton").GetComponent<UIBonusesButton>();
            // The stage-choice bonuses button starts hidden; WaitForRewardedButton shows it once a
            // rewarded ad is loaded.
            bonusesButton.gameObject.SetActive(false);
            bonusPartBonusesButton = bonusPart.transform.Find("UIBonusesButton").GetComponent<UIBonusesButton>();

            // The two titles are swapped by ChooseDemoStage and CancelChooseDemoStage so only one
            // is visible.
            titleLabel = choosePart.Find("Canvas/Title").gameObject;
			demoTitleLabel = choosePart.Find("Canvas/TitleDemo").gameObject;

			settingsPanel = FindObjectOfType<SettingsPanel>();

        }

        // Use this for initialization
        void Start()
        {
            // Career opens on the bonus part and sets lastPopup so MenuBack comes back to it;
            // FreePlay opens on the audio choice; Demo leaves the popup as it is; any other mode
            // hides it.
            switch (GameController.Instance.GameMode)
            {
                case GameController.GameModes.Career:
                    Show();
                    lastPopup = Popups.BonusPart;
                    ShowPart(VisiblePart.BonusPart);
                    break;
                case GameController.GameModes.FreePlay:
                    Show();
                    ShowPart(VisiblePart.ChooseAudio);
                    break;
                case GameController.GameModes.Demo:
                    break;
                default:
                    Hide();
                    break;
            }
            // Starts polling for a loaded rewarded ad so the bonuses button appears as soon as one
            // is ready.
            StartCoroutine(WaitForRewardedButton());
        }
        #endregion

        #region SystemCalls
        void OnEnable()
        {
            // Subscriptions made here are removed in OnDisable, so a disabled popup stops reacting
            // to buttons, ad settings and state changes.
            UIBaseButton.ButtonClicked += UIBaseButton_ButtonClicked;
            if (AdsManager.AllowToShowBanner)
            {
                OnBannerLoaded();
            }

            Settings.OnDisableAds += Settings_OnDisableAds;

            GameModel.OnGameStateChange += GameStateChange;
        }

        void OnDisable()
        {
            UIBaseButton.ButtonClicked -= UIBaseButton_ButtonClicked;
            Settings.OnDisableAds -= Settings_OnDisableAds;

            GameModel.OnGameStateChange -= GameStateChange;

        }
        #endregion

        #region API
        /// <summary>
        /// New Show method for ChooseStagePopup exclusive
        /// Show popup background
        /// </summary>
        public void Show()
        {
            // Leaving demo-choice mode first means every reopened stage list begins in normal mode
            // with the normal title.
            CancelChooseDemoStage();
            AdsManager.Instance.ShowBanner();
            FullScreenPopup.SetActive(true);
            IsActive = true;
            BackgroundSprite.gameObject.SetActive(true);
            BackgroundSprite.color = baseBackgroundColor;

            FullScreenPopup.transform.localScale = Vector3.one;

            if (isChooseDemoStage)
            {
                isChooseDemoStage = false;
            }

			// Every stage button is refreshed each time the popup is shown, not only when it is
			// first created.
			foreach (UIStageButton btn in choosePart.GetComponentsInChildren<UIStageButton>())
			{
				btn.Refresh();
			}
        }

        /// <summary>
        /// New Hide method for ChooseStagePopup exclusive
        /// Hide popup background
        /// </summary>
        public void Hide()
        {
            // Hiding the popup also hides the ad banner that Show displayed.
            base.Hide();
            AdsManager.Instance.HideBanner();
            
        }

        /// <summary>
        /// Unpause game
        /// Hide ChooseStagePause popup
        /// Start midi player and game
        /// </summary>
        public void UnPauseGame()
        {
            Hide();
            // Starts the countdown with false; the rescue path passes true to the same call.
            FindObjectOfType<CounterDownController>().StarCounting(false);
        }

        /// <summary>
        /// Pause game
        /// Show ChooseStagePause popup
        /// </summary>
        public void PauseGame()
        {
            Show();
            // Career pauses and offers the unpause part; Demo resets, shows stage choice and
            // switches the mode to Career so the next stage starts normally; any other mode uses
            // the simple pause and shows the audio choice.
            switch (GameController.Instance.GameMode)
            {
                case GameController.GameModes.Career:
                    GameController.Instance.PauseGame();
                    lastPopup = Popups.UnPausePart;
                    ShowPart(VisiblePart.UnPause);
                    break;
                case GameController.GameModes.Demo:
                    GameController.Instance.ResetGame();                        
                    ShowPart(VisiblePart.ChooseStage);                        
                    GameController.Instance.GameMode = GameController.GameModes.Career;
                    break;
                default:
                    GameController.Instance.PauseGameSimple();
                    ShowPart(VisiblePart.ChooseAudio);
                    break;
            }
        }

        /// <summary>
        /// Turns off all four parts before turning one on, so at most one part is visible after any
        /// call.
        /// </summary>
        public void ShowPart(VisiblePart part)
        {
            IsActive = true;
            choosePart.gameObject.SetActive(false);
            unPausePart.gameObject.SetActive(false);
            freePlayPart.gameObject.SetActive(false);
            bonusPart.gameObject.SetActive(false);


            currentVisiblePart = part;
            switch (part)
            {
                case VisiblePart.ChooseAudio:
                    freePlayPart.gameObject.SetActive(true);
                    break;
                case VisiblePart.ChooseStage:
                    choosePart.gameObject.SetActive(true);
                    // Entering the stage choice or the bonus part calls
                    // BonusesController.GetRandomBonus each time the part is shown.
                    BonusesController.GetRandomBonus();
                    break;
                case VisiblePart.UnPause:
                    unPausePart.gameObject.SetActive(true);
                    break;
                case VisiblePart.BonusPart:
                     BonusesController.GetRandomBonus();
                     bonusPart.gameObject.SetActive(true);
                    break;
            }
        }

        public void AskAboutRescue()
        {
            // Uses the RESCUE layout of the info popup, which needs no text, hence the empty
            // string.
            infoPopup.SetInfo(InfoPopup.VisiblePart.RESCUE, string.Empty);
            infoPopup.Show();
        }

        /// <summary>
        /// disable box collider from pause button
        /// </summary>
        /// <param name="value"></param>
        public void DisablePauseButton(bool value)
        {
            // The flag is inverted: passing true turns the collider off and stops taps on the
            // pause button.
            pauseButton.GetComponent<BoxCollider2D>().enabled = !value;
        }
        #endregion

        #region CallBacks
        void OnBannerLoaded()
        {
            var bannerHeight = AdsManager.Instance.GetBannerHeightMainCameraUnits();
            var popupPosition = transform.position;
            transform.position = popupPosition;
        }

        /// <summary>
        /// Resets only the y coordinate and keeps x and z of the current position.
        /// </summary>
        private void Settings_OnDisableAds()
        {
            var popupPosition = transform.position;
            popupPosition.y = baseYPos;
            transform.position = popupPosition;
        }

        /// <summary>
        /// Applies the chosen bonus and hides the bonuses button, since that reward has been used.
        /// </summary>
        void RewardedAds_OnBonusAdShowed()
        {
            BonusesController.ChooseBonus();
            bonusesButton.gameObject.SetActive(false);
            // On the bonus part the reward also closes the popup and starts the current level and
            // stage, the same steps as CloseBonusPart.
            if (currentVisiblePart == VisiblePart.BonusPart)
            {
                FullScreenPopup.SetActive(false);
                IsActive = false;
                AdsManager.Instance.HideBanner();
                InitGame(GameController.Instance.CurrentLvl, GameController.Instance.CurrentStage);
                return;
            }
        }

        void RewardedAds_OnRescueAdFailed()
        {
            // A failed or skipped rescue ad ends the run by showing the end-game popup.
            GameController.Instance.ShowEndGamePopup();
        }


        void RewardedAds_OnRescueAdShowed()
        {
            // A watched rescue ad re-enables the GUI, assigns negative values to Misses and Score
            // and zeroes Combo, then restarts the MIDI player and the countdown.
            GameController.Instance.DisableGUI(false);
            ScoreController.Misses = -2;
            ScoreController.Combo = 0;
            // The score value depends on the miss streak: above 1 it is -(MISS_POINTS *
            // MISS_COMBO_MULTIPLIER + MISS_POINTS) and MissCombo is cleared; otherwise it is
            // -(MISS_POINTS * 2).
            if (ScoreController.MissCombo > 1)
            {
                ScoreController.MissCombo = 0;
                ScoreController.Score = -(Constants.Scores.MISS_POINTS * Constants.Scores.MISS_COMBO_MULTIPLIER + Constants.Scores.MISS_POINTS);
            }
            else
            {
                ScoreController.Score = -(Constants.Scores.MISS_POINTS * 2);
            }

            GameManager.Instance.MidiPlayer.ResetGame();
            FindObjectOfType<CounterDownController>().StarCounting(true);           
        }


        /// <summary>
        /// With the banner shown, the pause button margin becomes its base margin plus the banner
        /// height in main-camera units; when hidden it goes back to the base margin.
        /// </summary>
        void AdMobManager_OnBannerShowHide(bool show)
        {
            if (show)
            {
                var bannerHeight = AdsManager.Instance.GetBannerHeightMainCameraUnits();
                pauseButtonRelativePos.horizontalMargin = basePauseButtonYPos + bannerHeight;
            }
            else
            {
                pauseButtonRelativePos.horizontalMargin = basePauseButtonYPos;
            }
        }
        
        
        
        /// <summary>
        /// Every UIBaseButton raises this static event, so the sender's buttonClickAction picks the
        /// branch; the Stage, ChooseAudio and RewardedAds branches cast the sender to a more
        /// specific button type.
        /// </summary>
        void UIBaseButton_ButtonClicked(object sender, EventArgs e)
        {
            UIBaseButton button = sender as UIBaseButton;
            switch (button.buttonClickAction)
            {
                case GUIModel.GuiActions.Stage:
                    var stageBtn = button as UIStageButton;
                    // The same stage button starts a demo while demo-choice mode is on, and a
                    // normal game otherwise.
                    if (isChooseDemoStage)
                    {
                        InitDemo(stageBtn.LevelNumber, stageBtn.stageNumber);
                    }
                    else
                    {
						settingsPanel.Hide();
                        InitGame(stageBtn.LevelNumber, stageBtn.stageNumber);
                    }
                    break;
                case GUIModel.GuiActions.Play:
	                settingsPanel.Hide();
                    UnPauseGame();
                    break;
                case GUIModel.GuiActions.Pause:
                    PauseGame();
                    break;
                case GUIModel.GuiActions.ShowStages:
                    ReturnToStageChoos();
                    break;
                case GUIModel.GuiActions.Bonuses:
                    GetBonus();
                    break;
                case GUIModel.GuiActions.BackFromAudio:
                case GUIModel.GuiActions.MainMenu:
                    ReturnToMainMenu();
                    break;
                case GUIModel.GuiActions.ChoosePopupBack: //used in pause popup to return to unpause part
                    ReturnToPause();
                    break;
                case GUIModel.GuiActions.ChooseAudio:
                    ChooseAudio(button as UIAudioBackgroundButton);
                    break;
                case GUIModel.GuiActions.PlayAudio:
                    StartPlaying();
                    break;
                case GUIModel.GuiActions.RewardedAds:
                    RewardKind kind = (button as UIRewardedAdsButton).RewardKind;
                    ShowRewardAd(kind);
                    break;
                case GUIModel.GuiActions.Demo:
                    ChooseDemoStage();
                    break;

                // Closing the info popup starts the chosen stage and starts a new poll for a
                // rewarded ad.
                case GUIModel.GuiActions.CloseInfoPopup:
                    StartCoroutine(PlayGame());
                    StartCoroutine(WaitForRewardedButton());
                    break;

                case GUIModel.GuiActions.RepeatLevel:
                    RepeatLevel();
                    break;

                case GUIModel.GuiActions.RescueAd:
                    ShowRewardAd(RewardKind.Rescue);
                    // The rescue ad is requested before the info popup is hidden.
                    infoPopup.Hide();
                    break;

                case GUIModel.GuiActions.DemoBack:
                    CancelChooseDemoStage();
                    break;

                case GUIModel.GuiActions.MenuBack:
                    // MenuBack first leaves demo-choice mode if it is active; only otherwise does
                    // it go back to the part stored in lastPopup.
                    if (isChooseDemoStage)
                    {
                        CancelChooseDemoStage();
                    }
                    else
                    {
                        BackToPrevPopup();
                    }

                    break;

                case GUIModel.GuiActions.CloseBonusPart:
                    // Skipping the bonus closes the popup and its banner, then starts the current
                    // level and stage.
                    FullScreenPopup.SetActive(false);
                    IsActive = false;
                    AdsManager.Instance.HideBanner();
                    InitGame(GameController.Instance.CurrentLvl, GameController.Instance.CurrentStage);
                    break;
            }
        }

        /// <summary>
        /// Passes two callbacks to AdsManager. The first gets a success flag: on success the reward
        /// matching the kind is applied, and on failure only a rescue ends the run. The second
        /// callback also ends the run for a rescue, while for Bonuses nothing happens and the popup
        /// stays open.
        /// </summary>
        private void ShowRewardAd(RewardKind kind)
        {
			AdsManager.Instance.ShowRewardAd (success => {
					if (success) {
						switch (kind) {
							case RewardKind.Rescue:
								RewardedAds_OnRescueAdShowed();
								break;
							case RewardKind.Bonuses:
								RewardedAds_OnBonusAdShowed();
								break;
							default:
								// Raised only for a RewardKind with no branch here; both current
								// kinds are handled.
								throw new ArgumentOutOfRangeException();
						}
					} else {
							if (kind == RewardKind.Rescue) {
							RewardedAds_OnRescueAdFailed();
							}
						}
				}
				
				, () =>
				{
					if (kind == RewardKind.Rescue)
					{
						RewardedAds_OnRescueAdFailed();
					}
				}
		      );
        }

	    /// <summary>
	    /// EndPart and WinPart both lead to the end-game popup; the other two values reopen a part
	    /// of this popup.
	    /// </summary>
	    private void BackToPrevPopup()
        {
            switch (lastPopup)
            {
                case Popups.UnPausePart:
                    ShowPart(VisiblePart.UnPause);
                    break;
                case Popups.BonusPart:
                    ShowPart(VisiblePart.BonusPart);
                    break;
                case Popups.EndPart:
                    GameController.Instance.ShowEndGamePopup();
                    break;
                case Popups.WinPart:
                    GameController.Instance.ShowEndGamePopup();
                    break;
            }


        }


        /// <summary>
        /// Restarts the current stage: the popup is hidden, the game reset and the current stage
        /// staged for PlayGame.
        /// </summary>
        private void RepeatLevel()
        {
            Hide();
            GameController.Instance.ResetGame();
            choosenStage = GameController.Instance.CurrentStage;
            StartCoroutine(PlayGame());
        }

        private void InitDemo(int lvl, int stage)
        {
            // Only the stage is kept; DemoStart then applies it after the reset.
            choosenStage = stage;
            DemoStart();
        }

        /// <summary>
        /// Example: after a tap on Demo the flag is true, so the bonuses button, normal title and
        /// demo button are hidden and the demo title is shown.
        /// </summary>
        private void ChooseDemoStage()
        {
            isChooseDemoStage = true;
            bonusesButton.gameObject.SetActive(!isChooseDemoStage);

            titleLabel.SetActive(!isChooseDemoStage);
            demoTitleLabel.SetActive(isChooseDemoStage);

            demoButtonPosition.gameObject.SetActive(!isChooseDemoStage);

        }

        private void CancelChooseDemoStage()
        {
            isChooseDemoStage = false;

            // The bonuses button is shown again only if a rewarded ad is loaded; otherwise it
            // stays in its current state, while the titles and demo button are always reset.
            if (AdsManager.Instance.IsRewardAdLoaded)
            {
                bonusesButton.gameObject.SetActive(!isChooseDemoStage);
            }

            titleLabel.SetActive(!isChooseDemoStage);
            demoTitleLabel.SetActive(isChooseDemoStage);
            demoButtonPosition.gameObject.SetActive(!isChooseDemoStage);

        }
        private void DemoStart()
        {
            infoPopup.Hide();
            GameController.Instance.ResetGame();
            // Stage and Demo mode are set after ResetGame, so the reset does not clear them.
            GameController.Instance.CurrentStage = choosenStage;
            GameController.Instance.GameMode = GameController.GameModes.Demo;
			if (OnGamePlay != null)
			{
				OnGamePlay();
				GameController.Instance.StartGame();
			}
            Hide();
        }

        private void GetBonus()
        {
            ShowRewardAd(RewardKind.Bonuses);
        }

        private void StartPlaying()
        {
            Hide();
            // Resumes a paused game or starts simple playback; either way the player is stopped
            // afterwards if no audio button is active, so free play runs without music.
            if (GameController.Instance.IsGamePaused)
            {
                GameController.Instance.UnPauseGameSimple();
            }
            else
            {
                midiPlayer.PlaySimple();
            }

            var isAudio = false;
            foreach (UIAudioBackgroundButton btn in freePlayPart.GetComponentsInChildren<UIAudioBackgroundButton>())
            {
                if (btn.IsActive)
                {
                    isAudio = true;
                }
            }

            if (!isAudio)
            {
                midiPlayer.Stop();
            }
            
            // Setting Run also triggers GameStateChange, which shows the pause button.
            GameController.Instance.GameModel.GameState = GameModel.GameStates.Run;
        }

        private void ChooseAudio(UIAudioBackgroundButton audioButton)
        {
            int lvlNumber = audioButton.levelNumber;
            // A locked button only shows an info popup naming the stage to finish; an unlocked one
            // toggles its own state.
            if (audioButton.Active)
            {
                audioButton.IsActive = !audioButton.IsActive;
                //deactivate others
                foreach (UIAudioBackgroundButton btn in freePlayPart.GetComponentsInChildren<UIAudioBackgroundButton>())
                {
                    if (btn.levelNumber != lvlNumber)
                    {
                        btn.IsActive = false;
                    }
                }


                // A new track is prepared only when the button was turned on; turning it off
                // leaves the player as it is.
                if (audioButton.IsActive)
                {
                    if (GameController.Instance.IsGamePaused)
                    {
                        GameController.Instance.UnPauseGameSimple();
                        midiPlayer.StopSimple();
                    }

                    var trackName = string.Empty;
                    // Example: level 3 selects LEVEL_3; a number outside 1 to 5 leaves trackName
                    // empty and still calls InitSimple with it.
                    switch (lvlNumber)
                    {
                        case 1:
                            trackName = Constants.SongNames.LEVEL_1;
                            break;
                        case 2:
                            trackName = Constants.SongNames.LEVEL_2;
                            break;
                        case 3:
                            trackName = Constants.SongNames.LEVEL_3;
                            break;
                        case 4:
                            trackName = Constants.SongNames.LEVEL_4;
                            break;
                        case 5:
                            trackName = Constants.SongNames.LEVEL_5;
                            break;
                    }
                    midiPlayer.InitSimple(trackName, lvlNumber);
                }
            }
            else
            {
                infoPopup.SetInfo(InfoPopup.VisiblePart.INFO, "Finish stage " + lvlNumber + " to unlock this song");
                infoPopup.Show();
            }
        }

        private void ReturnToPause()
        {
            ShowPart(VisiblePart.UnPause);
        }

        private void ReturnToMainMenu()
        {
            // FreePlay is not reset when leaving; in all modes a pause is cleared and timeScale
            // set back to 1 before the menu loads, so the game is not left frozen.
            if (GameController.Instance.GameMode != GameController.GameModes.FreePlay)
            {
                GameController.Instance.ResetGame();
            }
            if (GameController.Instance.IsGamePaused)
            {
                GameController.Instance.IsGamePaused = false;
                Time.timeScale = 1;
            }
            GameManager.Instance.LoadMainMenu();
        }

        private void ReturnToStageChoos()
        {
            choosePausePopup.ShowPart(VisiblePart.ChooseStage);
        }

        /// <summary>
        /// Loads level if needed
        /// Starts game
        /// Hide popup
        /// </summary>
        /// <param name="lvl">level to load</param>
        /// <param name="stage">stage from level</param>
        private void InitGame(int lvl, int stage)
        {
            if (lvl != GameController.Instance.CurrentLvl)
            {
                Debug.LogWarning("InitGame: " + lvl);
                Debug.LogWarning("GameMode: " + GameController.Instance.GameMode);
                if (GameController.Instance.GameMode != GameController.GameModes.FreePlay)
                {
                    GameController.Instance.ResetGame();
                }

                if (GameController.Instance.IsGamePaused)
                {
                    GameController.Instance.IsGamePaused = false;
                    Time.timeScale = 1;
                }
                GameManager.Instance.MidiPlayer.ResetPlayer();     
                ScoreController.ResetAll();
                GameController.Instance.CurrentLvl = lvl;
                GameController.Instance.CurrentStage = stage;
                StartCoroutine(LoadLevelDelay());
            }
            else
            {
                // Bonuses are cleared unless the bonuses button reports an active bonus, so a
                // bonus earned from an ad carries into this run.
                if(!bonusesButton.BonusActive)
                {
                    BonusesController.ResetBonuses();
                }
                
                choosenStage = stage;
                StartCoroutine(PlayGame());
                StartCoroutine(WaitForRewardedButton());
            }
        }

        IEnumerator LoadLevelDelay()
        {
            // The level load waits until the end of the current frame.
            yield return new WaitForEndOfFrame();
            GameManager.Instance.LoadLevel();
        }

        IEnumerator PlayGame()
        {
            // The reset comes first, and the stage is assigned after two end-of-frame waits, so
            // the reset cannot overwrite choosenStage.
            GameController.Instance.ResetGame();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            GameController.Instance.CurrentStage = choosenStage;
			if (OnGamePlay != null)
			{
				OnGamePlay();
				GameController.Instance.StartGame();
			}
            Hide();
        }

        /// <summary>
        /// Polls every 0.1 seconds by starting a new copy of itself until a rewarded ad is loaded,
        /// then shows the bonuses button; each call starts its own chain, and each chain ends once
        /// an ad is loaded.
        /// </summary>
        IEnumerator WaitForRewardedButton()
        {
            if (AdsManager.Instance.IsRewardAdLoaded)
            {
                bonusesButton.gameObject.SetActive(true);
                yield return null;
            }
            else
            {
                yield return new WaitForSeconds(0.1f);
                StartCoroutine(WaitForRewardedButton());
            }
        }

        #region GameStates
        private void GameStateChange(GameModel.GameStates newState)
        {
            // The pause button is visible only during Run and CountToStart; every other state
            // hides it.
            if (newState == GameModel.GameStates.Run || newState == GameModel.GameStates.CountToStart)
            {
                pauseButton.gameObject.SetActive(true);
            }
            else
            {
                pauseButton.gameObject.SetActive(false);
            }
        }
        #endregion
        #endregion



    }
}
