/*
 * Drives the main menu scene by switching between four panels (main, difficulty, levels, free
 * play) and by starting level loading. Awake caches child transforms, popups, the banner-offset
 * button and the screen fader. Later methods assume all of these were found. OnEnable subscribes
 * this object to static button, ads and level-select events, and OnDisable removes the same
 * handlers. Clicks reach one handler that branches on the button's action, while Escape and the
 * Back button share one back-navigation chain. A flag stops a second level load from starting once
 * one is under way.
 */
using System.Collections;
using Torvotor.DrumsRealGame.Popups;
using Torvotor.DrumsRealGame.Utils;
using static Torvotor.TorvotorGUI.GUIModel;
using Torvotor.SkillTitans.Game;
using Torvotor.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Torvotor.DrumsRealGame.Game.Levels
{
    public class MainMenuController : MonoBehaviour
    {
        private MenuParts currentPart;

        Transform mainPart;
        Transform levelsPart;
        Transform freePlayPart;
        Transform difficultyPart;
        Transform externalAdsButton;
        
        Animation mainAnimation;
        Animation playAnimation;

        ExitPopup exitPopup;
        float baseExternalAdButtonPosition;
        MainMenuShowsManager mainMenuShowsManager;
        RateUsPopup rateUsPopup;
        private bool isStartLoadNextLevel;
        private ScreenFader screenFader;

        void Awake()
        {
            // Each time the menu loads, the mode resets to Career, so a free-play choice from
            // earlier does not carry over.
            GameController.Instance.GameMode = GameController.GameModes.Career;

            // Find returns null for a missing path, and ShowPart and MenuBack would then throw on
            // these fields.
            mainPart = transform.Find("Menu/Canvas/MainMenu");
            levelsPart = transform.Find("Menu/Canvas/Levels");
            freePlayPart = transform.Find("Menu/Canvas/FreePlayLevels");
            difficultyPart = transform.Find("Menu/Canvas/Difficulty");
            
            mainAnimation = GetComponent<Animation>();
            playAnimation = transform.Find("Play").GetComponent<Animation>();
            
            exitPopup = FindObjectOfType<ExitPopup>();
            rateUsPopup = FindObjectOfType<RateUsPopup>();
            mainMenuShowsManager = GetComponent<MainMenuShowsManager>();
            
            externalAdsButton = transform.Find("UIExternalAdsButton");
            // Holds the margin before any banner offset, so it can be restored when ads are turned
            // off.
            baseExternalAdButtonPosition = externalAdsButton.GetComponent<ScreenRelativePosition>().horizontalMargin;

            // Camera.main needs a camera tagged MainCamera, and that camera needs a child named
            // ScreenFader.
            screenFader = Camera.main.transform.Find("ScreenFader").GetComponent<ScreenFader>();
        }

        void Start()
        {
            ShowPart(MenuParts.MainMenu);
            StartCoroutine(PlayAnimations());
            // Input colliders stay off during the intro animation, and PlayAnimations turns them
            // back on when it ends.
            SetColliders(false);
            InitMusic();
        }

        void Update()
        {
            // On Android, the hardware back key arrives as Escape.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                BackAction();
            }
        }

        void OnEnable()
        {
            // ButtonClicked is static, so every UIBaseButton click in the scene lands here.
            // OnDisable must remove the handler so it is not kept after this object is destroyed.
            Torvotor.TorvotorGUI.UIBaseButton.ButtonClicked += UIBaseButton_ButtonClicked;

            Settings.OnDisableAds += Settings_OnDisableAds;

            LevelScreen.OnSelect += LevelSelected;

            if (GleyPlugins.Torvotor.AdsManager.AllowToShowBanner)
            {
                GleyPlugins.Torvotor.AdsManager.Instance.ShowBanner();
                // Called directly after ShowBanner, so the button margin is set from the banner
                // height straight away.
                AdMobManager_OnBannerLoaded();
            }
        }

        void OnDisable()
        {
            Torvotor.TorvotorGUI.UIBaseButton.ButtonClicked -= UIBaseButton_ButtonClicked;

            Settings.OnDisableAds -= Settings_OnDisableAds;

            LevelScreen.OnSelect -= LevelSelected;
        }

        void InitMusic()
        {
            GameManager.Instance.GameAudioManager.PlayMenuMusic();
        }

        private void UIBaseButton_ButtonClicked(object sender, System.EventArgs e)
        {
            // If the sender is not a UIBaseButton, the cast yields null and the log line throws.
            var button = sender as Torvotor.TorvotorGUI.UIBaseButton;
            Debug.Log("button name: " + button.name);
      
            // Level, Stage and Play do nothing here, because level selection arrives through
            // LevelScreen.OnSelect instead.
            switch (button.buttonClickAction)
            {
                case GuiActions.Career:
                    SetMode(GameController.GameModes.Career);
                    break;
                case GuiActions.FreePlay:
                    SetMode(GameController.GameModes.FreePlay);
                    break;
                case GuiActions.RateUsFromMenu:
                    Application.OpenURL(
                        Constants.GameModel.RATE_US_LINK);
                    break;
                case GuiActions.Level:
                    break;
                case GuiActions.Stage:
                    break;
                case GuiActions.Normal:
                    ChooseDifficulty(GameController.LevelsDifficulty.NORMAL);
                    break;
                case GuiActions.Hard:
                    ChooseDifficulty(GameController.LevelsDifficulty.HARD);
                    break;
                case GuiActions.MenuBack:
                    MenuBack();
                    break;
                case GuiActions.ResetAdsPreferences:
                    GleyPlugins.Torvotor.AdsManager.Instance.ResetAdsPreferences();
                    break;
                case GuiActions.Play:
                    break;
                case GuiActions.Scores:
                    SceneManager.LoadScene(Constants.ScenesNames.SCORES);
                    break;
                case GuiActions.MoreApps:
                    SceneManager.LoadScene(Constants.ScenesNames.MOREAPPS);
                    break;
                case GuiActions.AboutUs:
                    SceneManager.LoadScene(Constants.ScenesNames.ABOUT_US);
                    break;
                case GuiActions.ExternalAd:
                    Debug.Log("ExternalAd");
                    Application.OpenURL(Constants.GameModel.EXTERNAL_AD_LINK);
                    break;
            }

            // The click sound plays after every action, including the ones with no case.
            GameController.Instance.PlayButtonSound();
        }

        void AdMobManager_OnBannerLoaded()
        {
            // The button moves past the banner, for example a base margin of 0.5 plus a banner of
            // 1.2 gives 1.7 in main-camera units.
            var bannerHeight = GleyPlugins.Torvotor.AdsManager.Instance.GetBannerHeightMainCameraUnits();
            externalAdsButton.GetComponent<ScreenRelativePosition>().horizontalMargin =
                baseExternalAdButtonPosition + bannerHeight;
        }

        void Settings_OnDisableAds()
        {
            // When ads are turned off, every banner shifter in the scene goes back to its
            // unshifted position, and the button margin returns to its cached base.
            var views = FindObjectsOfType<AdMobBannerShifter>();
            foreach (var view in views)
            {
                view.ResetPosition();
            }

            externalAdsButton.GetComponent<ScreenRelativePosition>().horizontalMargin =
                baseExternalAdButtonPosition;
        }

        void BackAction()
        {
            MenuBack();
        }

        /// <summary>
        /// Free play goes straight to its level list, while Career first asks for a difficulty.
        /// </summary>
        void SetMode(GameController.GameModes mode)
        {
            GameController.Instance.GameMode = mode;

            if (mode == GameController.GameModes.FreePlay)
            {
                ShowPart(MenuParts.FreePlay);
            }
            else
            {
                ShowPart(MenuParts.Difficulty);
            }
        }

        enum MenuParts
        {
            MainMenu,
            Levels,
            Difficulty,
            FreePlay
        }

        void ChooseDifficulty(GameController.LevelsDifficulty diff)
        {
            GameController.Instance.LevelDifficulty = diff;
            
            ShowPart(MenuParts.Levels);
            // Play comes after ShowPart because ShowPart(Levels) stops a running playAnimation. In
            // the reverse order the animation would stop at once.
            playAnimation.Play();
        }
        
        /// <summary>
        /// Checks run in priority order. A career level list goes back to difficulty. A difficulty
        /// or free-play panel, or free-play mode, goes to the main panel and resets the mode to
        /// Career. After that, an open rate-us popup is hidden, then the exit popup is toggled. For
        /// example, pressing back four times from a career level list gives difficulty, then main,
        /// then the exit popup shown, then hidden.
        /// </summary>
        void MenuBack()
        {
            if (levelsPart.gameObject.activeSelf && GameController.Instance.GameMode != GameController.GameModes.FreePlay)
            {
                ShowPart(MenuParts.Difficulty);
            }
            else if (freePlayPart.gameObject.activeSelf || difficultyPart.gameObject.activeSelf ||
                     GameController.Instance.GameMode == GameController.GameModes.FreePlay)
            {
                ShowPart(MenuParts.MainMenu);
                GameController.Instance.GameMode = GameController.GameModes.Career;
            }
            else if (rateUsPopup.IsActive)
            {
                rateUsPopup.Hide();
            }
            else if (exitPopup.IsActive)
            {
                exitPopup.Hide();
            }
            else
            {
                exitPopup.Show();
            }
        }

        void LevelSelected()
        {
            // The flag is never cleared here, so repeated selections during the fade start only
            // one load.
            if (isStartLoadNextLevel == false)
            {
                isStartLoadNextLevel = true;
                screenFader.gameObject.SetActive(true);
                screenFader.Show(0.1f);
                
                GameManager.Instance.GameAudioManager.StopMenuMusic();
                // The level loads 0.4 seconds after the fader is shown and the menu music stops.
                StartCoroutine(LoadLevelDelay(0.4f));
            }
        }

        /// <summary>
        /// Works like LevelSelected, but also stores the level number in GameController before
        /// loading.
        /// </summary>
        void PlayLevel(int lvl)
        {
            if (isStartLoadNextLevel == false)
            {
                isStartLoadNextLevel = true;
                screenFader.gameObject.SetActive(true);
                screenFader.Show(0.1f);
                GameManager.Instance.GameAudioManager.StopMenuMusic();

                GameController.Instance.CurrentLvl = lvl;
                StartCoroutine(LoadLevelDelay(0.4f));
            }
        }

        IEnumerator LoadLevelDelay(float delay)
        {
            yield return new WaitForSeconds(delay);

            GameManager.Instance.LoadLevel();
        }

        /// <summary>
        /// Hides all four panels, then turns on only the requested one, so exactly one panel stays
        /// visible.
        /// </summary>
        void ShowPart(MenuParts part)
        {
            mainPart.gameObject.SetActive(false);
            levelsPart.gameObject.SetActive(false);
            freePlayPart.gameObject.SetActive(false);
            difficultyPart.gameObject.SetActive(false);

            switch (part)
            {
                case MenuParts.MainMenu:
                    mainPart.gameObject.SetActive(true);
                    break;
                case MenuParts.Levels:
                    levelsPart.gameObject.SetActive(true);
                    if (playAnimation.isPlaying)
                    {
                        playAnimation.Stop();
                    }

                    break;
                case MenuParts.FreePlay:
                    freePlayPart.gameObject.SetActive(true);
                    break;
                case MenuParts.Difficulty:
                    difficultyPart.gameObject.SetActive(true);
                    break;
            }
        }

        void SetColliders(bool enabled)
        {
            // GetComponentsInChildren skips inactive objects by default, so colliders on hidden
            // panels are not changed.
            var colliders = GetComponentsInChildren<BoxCollider2D>();
            foreach (var coll in colliders)
            {
                coll.enabled = enabled;
            }
        }

        IEnumerator PlayAnimations()
        {
            // Waits for the intro clip plus 0.12 seconds, so a 1.5 second clip gives 1.62 seconds.
            // mainAnimation must have a clip assigned.
            yield return new WaitForSeconds(mainAnimation.clip.length + 0.12f);
            mainMenuShowsManager.ShowSomething();

            SetColliders(true);
        }
    }
}
