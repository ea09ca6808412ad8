/*
 * Drives the in-game settings popup. Three sliders take their starting values from the shared
 * settings store, and every change is written straight back to it. A static button-click event
 * routes the show, hide, main-menu, no-ads purchase and restore actions here. Awake finds every
 * child object by path and caches each button's starting horizontal margin; the banner handlers
 * later add the banner height to that margin or restore it. OnEnable and OnDisable pair up the
 * subscriptions to button, ad-disable, game-state and scene-load events, while the purchase
 * subscription made in Awake is dropped after the first success.
 */
using UnityEngine;
using UnityEngine.UI;

using Torvotor.DrumsRealGame.Game;
using Torvotor.DrumsRealGame.Utils;
using Torvotor.TorvotorGUI;
using GleyPlugins.Torvotor;

using UnityEngine.SceneManagement;
using static Torvotor.DrumsRealGame.Game.Settings;
using Torvotor.Purchasing;
using Torvotor.Utils;

namespace Torvotor.DrumsRealGame.Popups
{
    public class SettingsPanel : MonoBehaviour
    {

        const float animationTime = 0.2f;

        Vector3 hidePosition = new Vector3(-10f, 0f, -10f);
        Vector3 showPosition = new Vector3(-0.04f, 0f, -10f);

        public delegate void SettingsAction(bool value);
        /// <summary>
        /// Raised with true when the panel opens and with false whenever Hide runs, even if the
        /// panel was already hidden. Because it is static, listeners need no reference to the
        /// panel.
        /// </summary>
        public static event SettingsAction OnShow;

        Slider audioSlider;
        Slider drumsSlider;
        Slider effectSlider;

        ScreenRelativePosition settingsButtonPosition;
        ScreenRelativePosition adsButtonPosition;
        ScreenRelativePosition restoreButtonPosition;
       
        /// <summary>
        /// Margins as authored, read once in Awake. The banner handlers always compute from these,
        /// so repeated banner loads set the margin again instead of adding to it again.
        /// </summary>
        float baseSettingsButtonPosition;
        float baseAdsButtonPosition;
        float baseRestoreButtonPosition;

        /// <summary>
        /// The active scene at Awake time, which Show branches on. It is not refreshed when a later
        /// scene loads.
        /// </summary>
        Scene currentScene;
        /// <summary>
        /// Looked up only when Awake runs in the main menu scene; it stays null everywhere else.
        /// </summary>
        MainMenuShowsManager showsManager;

        Transform mainPanel;
        Transform infoPanel;
        Transform adsButton;

        SpriteRenderer settingsButton;   

        /// <summary>
        /// Set only by Show and Hide, and exposed read-only through IsActive.
        /// </summary>
        bool isActive;
        public bool IsActive
        {
            get
            {
                return isActive;
            }
        }

        void Awake()
        {

            // Each slider is seeded from the stored value before its listener is added, so the
            // seeding does not fire a write back to the settings.
            audioSlider = transform.Find("Panel/Canvas/AudioVolume/AudioSlider").GetComponent<Slider>();
            audioSlider.value = GameManager.Instance.SettingsInstance.GetFloatValue(SettingsValuesNames.AudioVolume);
            audioSlider.onValueChanged.AddListener(AudioVolumeChanged);


            drumsSlider = transform.Find("Panel/Canvas/DrumsVolume/DrumsSlider").GetComponent<Slider>();
            drumsSlider.value = GameManager.Instance.SettingsInstance.GetFloatValue(SettingsValuesNames.DrumsVolume);
            drumsSlider.onValueChanged.AddListener(DrumsVolumeChanged);

            effectSlider = transform.Find("Panel/Canvas/EffectVolume/EffectSlider").GetComponent<Slider>();
            effectSlider.value = GameManager.Instance.SettingsInstance.GetFloatValue(SettingsValuesNames.EffectsVolume);
            effectSlider.onValueChanged.AddListener(EffectVolumeChanged);

            // Forces the panel's depth to -80 while keeping its x and y.
            transform.position = new Vector3(transform.position.x, transform.position.y, -80f);

            // Children are looked up by exact path. If one is renamed in the scene, Find returns
            // null and the chained GetComponent call throws.
            settingsButtonPosition = transform.Find("UISettingsButton").GetComponent<ScreenRelativePosition>();
            baseSettingsButtonPosition = settingsButtonPosition.horizontalMargin;
            adsButtonPosition = transform.Find("UIAdsButton").GetComponent<ScreenRelativePosition>();
            baseAdsButtonPosition = adsButtonPosition.horizontalMargin;

            mainPanel = transform.Find("Panel");
            infoPanel = transform.Find("InfoPanel");

            settingsButton = transform.Find("UISettingsButton").GetComponent<SpriteRenderer>();
            adsButton = transform.Find("UIAdsButton");

            // The restore-purchases button is optional. When it is present, its margin is cached
            // like the others and the button starts hidden.
            if (transform.Find("UIRestoreIAPButton") != null)
            {
                restoreButtonPosition = transform.Find("UIRestoreIAPButton").GetComponent<ScreenRelativePosition>();
                baseRestoreButtonPosition = restoreButtonPosition.horizontalMargin;

                if (GameManager.Instance.SettingsInstance.GetBoolValue(SettingsValuesNames.DisableAds))
                    restoreButtonPosition.gameObject.SetActive(false);

                restoreButtonPosition.gameObject.SetActive(false);
            }

            currentScene = SceneManager.GetActiveScene();
            if (currentScene.name == Constants.ScenesNames.MAIN_MENU)
            {
                showsManager = GameObject.FindObjectOfType<MainMenuShowsManager>();
            }

            // If ads are already disabled, the no-ads button is hidden at startup, the same way
            // Settings_OnDisableAds hides it when the flag changes later.
            if (GameManager.Instance.SettingsInstance.GetBoolValue(SettingsValuesNames.DisableAds))
                adsButton.gameObject.SetActive(false);

            // Subscribed in Awake rather than OnEnable, so the handler stays attached while the
            // panel is disabled. PurchasingManager_PurchaseSuccess removes it.
            GameManager.Instance.PurchasingManager.PurchaseSuccess += PurchasingManager_PurchaseSuccess;
        }

        /// <summary>
        /// Hides the settings button during the CountToStart state and shows it in every other
        /// state.
        /// </summary>
        void GameStateChange(GameModel.GameStates newState)
        {
            switch (newState)
            {
                case GameModel.GameStates.CountToStart:
                    settingsButton.gameObject.SetActive(false);
                    break;
                default:
                    settingsButton.gameObject.SetActive(true);
                    break;
            }
        }

        /// <summary>
        /// Any successful purchase, whatever the product, stores DisableAds as true. The handler
        /// then unsubscribes itself, so later successes are not handled here.
        /// </summary>
        private void PurchasingManager_PurchaseSuccess(Product product)
        {
            GameManager.Instance.SettingsInstance.SetValue(SettingsValuesNames.DisableAds, true);
            GameManager.Instance.PurchasingManager.PurchaseSuccess -= PurchasingManager_PurchaseSuccess;
        }

        /// <summary>
        /// When a banner may be shown, the buttons are offset by the banner height straight away,
        /// without waiting for a load event.
        /// </summary>
        private void OnEnable()
        {
            UIBaseButton.ButtonClicked += UIBaseButton_ButtonClicked;
            if (AdsManager.AllowToShowBanner)
            {
                AdMobManager_OnBannerLoaded();
            }
            Settings.OnDisableAds += Settings_OnDisableAds;
            GameModel.OnGameStateChange += GameStateChange;
            SceneManager.sceneLoaded += OnLevelFinishedLoading;
        }

        private void OnDisable()
        {

            UIBaseButton.ButtonClicked -= UIBaseButton_ButtonClicked;
            Settings.OnDisableAds -= Settings_OnDisableAds;
            GameModel.OnGameStateChange -= GameStateChange;
            SceneManager.sceneLoaded -= OnLevelFinishedLoading;
        }

        /// <summary>
        /// Runs on every scene load while the panel is enabled. The info panel is visible only in
        /// level scenes when the game mode is not FreePlay.
        /// </summary>
        void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
        {
            if (GameManager.Instance.InLevelsScenes && GameController.Instance.GameMode != GameController.GameModes.FreePlay)
                infoPanel.gameObject.SetActive(true);
            else
                infoPanel.gameObject.SetActive(false);
        }

        /// <summary>
        /// In the main menu, the panel opens only if the shows manager was found and reports
        /// nothing showing; otherwise the call does nothing. In any other scene it always opens.
        /// Opening makes the settings button transparent rather than disabling it.
        /// </summary>
        public void Show()
        {
            if (currentScene.name == Constants.ScenesNames.MAIN_MENU)
            {
                
                // ReferenceEquals checks only for a plain null reference, so it bypasses Unity's
                // overloaded null comparison.
                if (!ReferenceEquals(null, showsManager) && (!showsManager.IsShowed))
                {
                    if (OnShow != null)
                    {
                        OnShow(true);
                    }
                    mainPanel.gameObject.SetActive(true);
                    settingsButton.color = Color.clear;
                    isActive = true;
                }


            }
            else
            {
                mainPanel.gameObject.SetActive(true);
                settingsButton.color = Color.clear;
                isActive = true;
            }
        }

        /// <summary>
        /// Closes the main panel and turns the settings button back to opaque white.
        /// </summary>
        public void Hide()
        {
            if (OnShow != null)
            {
                OnShow(false);
            }
            mainPanel.gameObject.SetActive(false);
            settingsButton.color = Color.white;
            isActive = false;
        }

        /// <summary>
        /// Slider callback: writes the new value under its own settings key on every change,
        /// including each step while dragging.
        /// </summary>
        public void AudioVolumeChanged(float value)
        {
            GameManager.Instance.SettingsInstance.SetValue(SettingsValuesNames.AudioVolume, value);
        }

        public void DrumsVolumeChanged(float value)
        {
            GameManager.Instance.SettingsInstance.SetValue(SettingsValuesNames.DrumsVolume, value);
        }

        public void EffectVolumeChanged(float value)
        {
            GameManager.Instance.SettingsInstance.SetValue(SettingsValuesNames.EffectsVolume, value);
        }

        /// <summary>
        /// Every UIBaseButton raises this static event, so each click in the scene reaches this
        /// handler. Actions not listed in the switch are ignored.
        /// </summary>
        void UIBaseButton_ButtonClicked(object sender, System.EventArgs e)
        {
            UIBaseButton clickedButton = sender as UIBaseButton;

            switch (clickedButton.buttonClickAction)
            {
                case GUIModel.GuiActions.ShowSettings:
                    Show();
                    break;
                case GUIModel.GuiActions.HideSettings:
                    Hide();
                    break;
                case GUIModel.GuiActions.MainMenu:
                    GameManager.Instance.LoadMainMenu();
                    break;
                case GUIModel.GuiActions.Ads:
                    NoAds();
                    break;
                case GUIModel.GuiActions.RestoreIAP:
                    RestoreIAP();
                    break;
            }
        }

        /// <summary>
        /// Buys using the shared internal id. A success comes back through
        /// PurchasingManager_PurchaseSuccess.
        /// </summary>
        void NoAds()
        {
            GameManager.Instance.PurchasingManager.BuyProduct(Constants.Purchasing.NO_ADS_ID);
        }

        void RestoreIAP()
        {
            GameManager.Instance.RestorePurchases();
        }

        /// <summary>
        /// Adds the banner height, in main-camera units, to each cached base margin. For example, a
        /// base of 0.3 with a 0.5 banner gives 0.8. The restore button is skipped when Awake did
        /// not find it.
        /// </summary>
        void AdMobManager_OnBannerLoaded()
        {
            float bannerSizeInCameraUnits = AdsManager.Instance.GetBannerHeightMainCameraUnits();
            settingsButtonPosition.horizontalMargin = baseSettingsButtonPosition + bannerSizeInCameraUnits;
            adsButtonPosition.horizontalMargin = baseAdsButtonPosition + bannerSizeInCameraUnits;

            if (restoreButtonPosition != null)
            {
                restoreButtonPosition.horizontalMargin = baseRestoreButtonPosition + bannerSizeInCameraUnits;
            }
        }

        /// <summary>
        /// Puts the margins back to their base values, then hides the ads button and, when it
        /// exists, the restore button.
        /// </summary>
        void Settings_OnDisableAds()
        {
            settingsButtonPosition.horizontalMargin = baseSettingsButtonPosition;
            adsButtonPosition.horizontalMargin = baseAdsButtonPosition;

            if (restoreButtonPosition != null)
            {
                restoreButtonPosition.horizontalMargin = baseRestoreButtonPosition;
            }

            adsButton.gameObject.SetActive(false);
            if (transform.Find("UIRestoreIAPButton") != null)
                restoreButtonPosition.gameObject.SetActive(false);
        }

        /// <summary>
        /// Puts the margins back to their base values without changing which buttons are visible.
        /// </summary>
        void OnBannerHide()
        {
            settingsButtonPosition.horizontalMargin = baseSettingsButtonPosition;
            adsButtonPosition.horizontalMargin = baseAdsButtonPosition;

            if (restoreButtonPosition != null)
            {
                restoreButtonPosition.horizontalMargin = baseRestoreButtonPosition;
            }
        }

        /// <summary>
        /// Sends true to the banner-loaded offset and false to the reset.
        /// </summary>
        void AdMobManager_OnBannerShowHide(bool show)
        {
            if (show)
                AdMobManager_OnBannerLoaded();
            else
                OnBannerHide();
        }
    }

}
