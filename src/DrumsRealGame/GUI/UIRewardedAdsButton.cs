/*
 * Button that triggers the rewarded-ads GUI action and carries a RewardKind set in the Inspector,
 * which is not read here.
 */
using Torvotor.DrumsRealGame.Popups;
using Torvotor.TorvotorGUI;
using static Torvotor.TorvotorGUI.GUIModel;
using UnityEngine;

namespace Torvotor.DrumsRealGame.GUI
{
    public class UIRewardedAdsButton : UIButtonClick
    {
        public ChooseStagePausePopup.RewardKind RewardKind;

        void Awake()
        {
            base.Awake();
            buttonClickAction = GuiActions.RewardedAds;
        }
    }
}
