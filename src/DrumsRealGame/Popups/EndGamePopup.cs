/*
 * Shows the results screen after a stage ends, plays a win or lose sound, shows stars and routes
 * the player to the next stage, a repeat, stage selection or the main menu. Awake must run before
 * Show because it caches every child element by path under FullScreenPopup and finds the scene's
 * ChooseStagePausePopup and SettingsPanel. Show chooses between the final "EndEndGame" panel and
 * the normal results panel, then fills the text fields from the StageObject it receives. Clicks
 * arrive through the static UIBaseButton.ButtonClicked event, which is subscribed only while the
 * popup is enabled. The ad banner is shown with the results and hidden again in Hide, and the
 * popup moves down to make room for it.
 */
using GleyPlugins.Torvotor;
using Torvotor.TorvotorGUI;
using System;
using UnityEngine;
using UnityEngine.UI;
using Torvotor.DrumsRealGame.Game;
using Torvotor.DrumsRealGame.Utils;
using Torvotor.Audio;

namespace Torvotor.DrumsRealGame.Popups
{
    public class EndGamePopup : PopupBase
    {
        public delegate void EndGameEvent();
        /// <summary>
        /// Static and argument-free, so listeners need no reference to the popup; it is raised from
        /// Show after the popup appears and before the result texts are filled.
        /// </summary>
        public static event EndGameEvent OnGameEnd;

        private Text scorePoints;
        private Text highScorePoints;
        private Text perfectPoints;
        private Text brilliantPoints;
        private Text goodPoints;
        private Text missPoints;
        private Text combo;
        private Text bonusesName;
        private Text bonuses;
        private Text levelBonus;
        private GameObject passedTitle;
        private GameObject failedTitle;

        private ChooseStagePausePopup choosePausePopup;
        /// <summary>
        /// World Y read once in Awake and used as the reference for the banner offset, so repeated
        /// offsets never accumulate.
        /// </summary>
        private float baseYPos;

        private Transform endEndPart;
        private Transform normalPart;
        private Transform canvas;
        private Transform nextButton;
        private Transform repeatButton;
        private Transform stagesButton;
        /// <summary>
        /// Original local positions of Repeat and ChooseStage, kept so SetButtons can restore the
        /// win layout after a loss has moved the buttons.
        /// </summary>
        private Vector3 baseStagesButtPos;
        private Vector3 baseRepeatButtPos;

        public AudioClip winSound;
        public AudioClip loseSound;

        private SettingsPanel settingsPanel;
        private StarsAnimation starsAnimation;

        void Awake()
        {
            yFinalPosition = -80f;
            base.Awake();
            // Read after base.Awake, from wherever the transform sits at that point.
            baseYPos = transform.position.y;

            scorePoints = FullScreenPopup.transform.Find("Normal/Canvas/Score/Number").GetComponent<Text>();
            starsAnimation = FullScreenPopup.transform.Find("Normal/Stars").GetComponent<StarsAnimation>();
           
            highScorePoints = FullScreenPopup.transform.Find("Normal/Canvas/HighScore/Number").GetComponent<Text>();
            perfectPoints = FullScreenPopup.transform.Find("Normal/Canvas/Perfect/Number").GetComponent<Text>();
            brilliantPoints = FullScreenPopup.transform.Find("Normal/Canvas/Brilliant/Number").GetComponent<Text>();
            goodPoints = FullScreenPopup.transform.Find("Normal/Canvas/Good/Number").GetComponent<Text>();
            missPoints = FullScreenPopup.transform.Find("Normal/Canvas/Miss/Number").GetComponent<Text>();
            combo = FullScreenPopup.transform.Find("Normal/Canvas/Combo/Number").GetComponent<Text>();
            bonusesName = FullScreenPopup.transform.Find("Normal/Canvas/Bonuses").GetComponent<Text>();
            
            // The Bonuses element has two roles: its own Text holds the label and its "Number"
            // child holds the value.
            bonuses = bonusesName.transform.Find("Number").GetComponent<Text>();
            levelBonus = FullScreenPopup.transform.Find("Normal/Canvas/LevelBonus/Number").GetComponent<Text>();

            passedTitle = FullScreenPopup.transform.Find("Normal/Title/Passed").gameObject;
            failedTitle = FullScreenPopup.transform.Find("Normal/Title/Failed").gameObject;

            // FindObjectOfType returns null when no such object exists, and Show and BackToStages
            // would then throw on first use.
            choosePausePopup = FindObjectOfType<ChooseStagePausePopup>();

            endEndPart = FullScreenPopup.transform.Find("EndEndGame");
            normalPart = FullScreenPopup.transform.Find("Normal");
            canvas = FullScreenPopup.transform.Find("Normal/Canvas");

            nextButton = FullScreenPopup.transform.Find("Normal/Back/Next");
            repeatButton = FullScreenPopup.transform.Find("Normal/Back/Repeat");
            baseRepeatButtPos = repeatButton.transform.localPosition;
            stagesButton = FullScreenPopup.transform.Find("Normal/Back/ChooseStage");
            baseStagesButtPos = stagesButton.transform.localPosition;

            settingsPanel = FindObjectOfType<SettingsPanel>();
        }

        void OnEnable()
        {
            // Every UIBaseButton click in the scene reaches the handler, so it is removed again in
            // OnDisable to keep a disabled popup from reacting.
            UIBaseButton.ButtonClicked += UIButtonTouchHandler;

            if (AdsManager.AllowToShowBanner)
                AdMobManager_OnBannerShowHide(true);
        }

        void OnDisable()
        {
            UIBaseButton.ButtonClicked -= UIButtonTouchHandler;
        }

        public void Show(int score, int highScore, StageObject stageObject)
        {
            if (choosePausePopup.IsActive)
            {
                choosePausePopup.Hide();
            }

            normalPart.gameObject.SetActive(false);
            endEndPart.gameObject.SetActive(false);

            // lastPopup records which part ChooseStagePausePopup should return to, matching the
            // panel activated here.
            if (GameController.Instance.IsGameFinish)
            {
                endEndPart.gameObject.SetActive(true);
                choosePausePopup.lastPopup = ChooseStagePausePopup.Popups.EndPart;
            }
            else
            {
                normalPart.gameObject.SetActive(true);
                choosePausePopup.lastPopup = ChooseStagePausePopup.Popups.WinPart;
            }

            Show();

            AdsManager.Instance.ShowBanner();

            if(OnGameEnd != null)
                OnGameEnd.Invoke();

            passedTitle.SetActive(false);
            failedTitle.SetActive(false);

            // On a win with the final panel showing, stars are left for the EndGameNext button to
            // show; a loss always shows zero stars and hides Next.
            if (GameController.Instance.EndGameState == GameController.EndGameStates.WIN)
            {
                passedTitle.SetActive(true);
                SetButtons(true);
                AudioManager.Instance.GetAudioSource(Audio.AudioSourceNames.Effects).PlayOneShot(winSound);
                if (!GameController.Instance.IsGameFinish)
                    starsAnimation.ShowStars(GameManager.Instance.SaveGame.GetStarsNumber(stageObject.MissesCount));
            }
            else
            {
                failedTitle.SetActive(true);
                SetButtons(false);
                AudioManager.Instance.GetAudioSource(Audio.AudioSourceNames.Effects).PlayOneShot(loseSound);
                starsAnimation.ShowStars(0);
            }
            BonusesController.ResetBonuses();
                

            scorePoints.text = score.ToString();

            highScorePoints.text = highScore.ToString();
            perfectPoints.text = stageObject.PerfectCount + " x " + Constants.Scores.PERFECT_POINTS;
            brilliantPoints.text = stageObject.BrilliantCount + " x " + Constants.Scores.BRILLIANT_POINTS;
            goodPoints.text = stageObject.GoodCount + " x " + Constants.Scores.GOOD_POINTS;
            missPoints.text = stageObject.MissesCount + " x " + Constants.Scores.MISS_POINTS;
            // Each combo miss adds twice MISS_POINTS to Combo, so Combo 40 with ComboMisses 2
            // displays 40 + 4 × MISS_POINTS.
            combo.text = (stageObject.Combo + stageObject.ComboMisses * Constants.Scores.MISS_POINTS * 2).ToString();

            // GetBonuses()[1] picks the label (0 gives "perfect bonus", anything else "no miss
            // bonus"), while index 0 holds the amount shown.
            if (stageObject.GetBonuses()[1] == 0)
                bonusesName.text = "perfect bonus";
            else
                bonusesName.text = "no miss bonus";

            bonuses.text = stageObject.GetBonuses()[0].ToString();
            levelBonus.text = stageObject.LevelBonus.ToString();
        }

        /// <summary>
        /// Declared with new, not override, so a call through a PopupBase reference runs only the
        /// base Hide and leaves the banner visible.
        /// </summary>
        public new void Hide()
        {
            base.Hide();
            AdsManager.Instance.HideBanner();
        }

        /// <summary>
        /// True activates the background object and false deactivates it; either way its colour
        /// becomes fully transparent.
        /// </summary>
        public void DisableGUI(bool disabled)
        {
            BackgroundSprite.gameObject.SetActive(disabled);
            BackgroundSprite.color = Color.clear;
        }

        /// <summary>
        /// With hide false the results popup stays active under the stage chooser.
        /// </summary>
        public void BackToStages(bool hide)
        {
            if (hide)
            {
                HideWithoutAnimation();
            }

            choosePausePopup.Show();
            choosePausePopup.ShowPart(ChooseStagePausePopup.VisiblePart.ChooseStage);
        }

        /// <summary>
        /// False hides Next, moves Repeat into Next's slot and sets ChooseStage's local y to 0;
        /// true puts both back at the positions saved in Awake.
        /// </summary>
        private void SetButtons(bool fourVisible)
        {
            if (fourVisible)
            {
                nextButton.gameObject.SetActive(true);
                repeatButton.transform.localPosition = baseRepeatButtPos;
                stagesButton.transform.localPosition = baseStagesButtPos;
            }
            else
            {
                nextButton.gameObject.SetActive(false);
                repeatButton.transform.localPosition = nextButton.transform.localPosition;
                var temp = stagesButton.transform.localPosition;
                temp.y = 0;
                stagesButton.transform.localPosition = temp;
            }
        }

        private void UIButtonTouchHandler(object sender, EventArgs eventArgs)
        {
            UIBaseButton tmpUIButton = sender as UIBaseButton;

            // The clicked button's buttonClickAction picks the branch, and actions not listed here
            // are ignored.
            switch (tmpUIButton.buttonClickAction)
            {
                case GUIModel.GuiActions.BackToStages:
                    settingsPanel.Hide();
                    BackToStages(true);
                    break;

                case GUIModel.GuiActions.NextStage:
                    settingsPanel.Hide();
                    NextStage();
                    break;

                case GUIModel.GuiActions.MainMenu:
                    BackToMainMenu();
                    break;

                // Switches from the final panel to the normal results and shows the stars Show
                // skipped, reading misses from ScoreController.currentStageObject and not from
                // Show's stageObject.
                case GUIModel.GuiActions.EndGameNext:
                    settingsPanel.Hide();
                    endEndPart.gameObject.SetActive(false);
                    normalPart.gameObject.SetActive(true);
                    starsAnimation.ShowStars(GameManager.Instance.SaveGame.GetStarsNumber(ScoreController.currentStageObject.MissesCount));
                    break;

                // Only hides the popup and banner; nothing in this class restarts the stage.
                case GUIModel.GuiActions.RepeatLevel:
                    settingsPanel.Hide();
                    Hide();
                    break;

                default:
                    break;
            }
        }

        private void AdMobManager_OnBannerShowHide(bool show)
        {
            if (show)
            {
                // The banner height comes in main-camera world units and the popup drops by three
                // quarters of it, so a 2-unit banner with baseYPos 0 gives y = -1.5.
                float bannerSize = AdsManager.Instance.GetBannerHeightMainCameraUnits();

                Vector3 tempPosition = transform.position;
                tempPosition.y = baseYPos - bannerSize * 0.75f;
                transform.position = tempPosition;
            }
            else
            {
                Vector3 tempPosition = transform.position;
                tempPosition.y = baseYPos;
                transform.position = tempPosition;
            }
        }

        /// <summary>
        /// After the last stage of the last level the game goes to the main menu; after the last
        /// stage of any other level it resets the MIDI player and scores, moves to stage 1 of the
        /// next level and reloads; otherwise it hides the popup and starts the following stage in
        /// place, for example stage 3 to 4.
        /// </summary>
        private void NextStage()
        {
            if (GameController.Instance.CurrentStage == Constants.GameModel.STAGE_COUNT)
            {
                if (GameController.Instance.CurrentLvl == Constants.GameModel.LEVEL_COUNT)
                {
                    GameManager.Instance.LoadMainMenu();
                    return;
                }

                GameManager.Instance.MidiPlayer.ResetPlayer();

                ScoreController.ResetAll();

                // Level and stage must be set before LoadLevel so loading uses the new values.
                GameController.Instance.CurrentLvl++;
                GameController.Instance.CurrentStage = 1;

                GameManager.Instance.LoadLevel();
            }
            else
            {
                Hide();
                GameController.Instance.CurrentStage++;
                GameController.Instance.StartGame();
            }
        }

        /// <summary>
        /// Skips base.Hide and its animation, clearing the background and FullScreenPopup directly
        /// and setting IsActive by hand; the banner is not hidden here.
        /// </summary>
        private void HideWithoutAnimation()
        {
            BackgroundSprite.color = Color.clear;
            BackgroundSprite.gameObject.SetActive(false);

            FullScreenPopup.SetActive(false);
            IsActive = false;
        }

        private void BackToMainMenu()
        {
            // Game state is reset before the menu loads so a new run starts from clean values.
            GameController.Instance.ResetGame();

            GameManager.Instance.LoadMainMenu();
        }
    }
}
