/*
 * A rating prompt that handles every UIBaseButton click while enabled: RateYes opens the store
 * page and hides, RateNo stores the RateUs setting as false and hides, and RateClose just hides.
 * It moves down by half the banner height when banners may show and returns to y = 0 when ads are
 * disabled.
 */
using GleyPlugins.Torvotor;
using Torvotor.DrumsRealGame.Game;
using Torvotor.TorvotorGUI;
using System;
using UnityEngine;

namespace Torvotor.DrumsRealGame.Popups
{
    public class RateUsPopup : PopupBase
    {
        #region MonoBehaviour methods

        void OnEnable()
        {
            UIBaseButton.ButtonClicked += UIButtonTouchHandler;

            // This runs after PopupBase.Awake has placed the popup at the camera, so this y
            // replaces the camera's y.
            if (AdsManager.AllowToShowBanner)
                AdMobManager_OnBannerLoaded();
            Settings.OnDisableAds += Settings_OnDisableAds;
        }

        void OnDisable()
        {
            UIBaseButton.ButtonClicked -= UIButtonTouchHandler;
            Settings.OnDisableAds -= Settings_OnDisableAds;
        }

        #endregion

        #region Private methods 

        void AdMobManager_OnBannerLoaded()
        {
            float bannerSize = AdsManager.Instance.GetBannerHeightMainCameraUnits();
            Vector3 tempPos = transform.position;
            tempPos.y = -bannerSize / 2f;
            transform.position = tempPos;
        }

        void Settings_OnDisableAds()
        {
            Vector3 tempPos = transform.position;
            tempPos.y = 0;
            transform.position = tempPos;
        }

        private void AdMobManager_OnBannerShowHide(bool show)
        {
            if (!show)
                transform.position = Vector3.forward * -90;
        }

        private void UIButtonTouchHandler(object sender, EventArgs eventArgs)
        {
            UIBaseButton tmpUIButton = sender as UIBaseButton;

            switch (tmpUIButton.buttonClickAction)
            {
                case GUIModel.GuiActions.MainMenu:
                    break;

                case GUIModel.GuiActions.RateClose:
                    Hide();
                    break;

                case GUIModel.GuiActions.RateYes:
                    RateUs();
                    break;

                case GUIModel.GuiActions.RateNo:
                    DontShowItAgain();
                    break;

                default:
                    break;
            }
        }

        private void DontShowItAgain()
        {
            // A refusal is recorded by writing false to the RateUs setting before the popup
            // closes.
            GameManager.Instance.SettingsInstance.SetValue(Settings.SettingsValuesNames.RateUs, false);
            Hide();
        }

        private void RateUs()
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=YOUR_APP_ID");

            // The popup closes right after the link is handed to the platform, because OpenURL
            // gives no result to wait for.
            Hide();
        }

        #endregion
    }
}
