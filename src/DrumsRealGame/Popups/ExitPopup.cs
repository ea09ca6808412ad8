/*
 * Asks the player to confirm quitting: while enabled it handles every UIBaseButton click, quitting
 * the application on Yes_Quit and hiding itself on No_Quit. It also moves down by half the banner
 * height when banners may show, and back to y = 0 when ads are turned off.
 */
using UnityEngine;
using Torvotor.TorvotorGUI;
using System;
using GleyPlugins.Torvotor;
using Torvotor.DrumsRealGame.Game;

namespace Torvotor.DrumsRealGame.Popups
{
    public class ExitPopup : PopupBase
    {
        void OnEnable()
        {
            UIBaseButton.ButtonClicked += new EventHandler<EventArgs>(UIBaseButton_ButtonClicked);

            // This runs after PopupBase.Awake has centred the popup on the camera, so this y
            // replaces the camera's y; for example, a banner 1.2 units tall gives y = -0.6.
            if (AdsManager.AllowToShowBanner)
                AdMobManager_OnBannerLoaded();
            Settings.OnDisableAds += Settings_OnDisableAds;
        }

        void OnDisable()
        {
            UIBaseButton.ButtonClicked -= new EventHandler<EventArgs>(UIBaseButton_ButtonClicked);
            Settings.OnDisableAds -= Settings_OnDisableAds;
        }

        void UIBaseButton_ButtonClicked(object sender, EventArgs e)
        {
            UIBaseButton tmpUIButton = sender as UIBaseButton;

            switch (tmpUIButton.buttonClickAction)
            {
                case GUIModel.GuiActions.Yes_Quit:
                    Application.Quit();
                    break;
                case GUIModel.GuiActions.No_Quit:
                    Hide();
                    break;
            }
        }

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
    }
}
