using UnityEngine;

namespace Torvotor.TorvotorGUI
{
    /// <summary>
    /// GUI model.
    /// </summary>
    public class GUIModel
    {

        #region gui actions

        /// <summary>
        /// GUI actions.
        /// </summary>
        public enum GuiActions
        {
            None,

            /// <summary>
            /// The drum.
            /// </summary>
            Drum,

            /// <summary>
            /// The next stage.
            /// </summary>
            NextStage,

            /// <summary>
            /// The back to stages.
            /// </summary>
            BackToStages,

            /// <summary>
            /// The main menu.
            /// </summary>
            MainMenu,

            RateUsFromMenu,

            /// <summary>
            /// The career.
            /// </summary>
            Career,

            /// <summary>
            /// The level.
            /// </summary>
            Level,

            /// <summary>
            /// The SwitchLight.
            /// </summary>
            SwitchLight,

            /// <summary>
            /// The cat.
            /// </summary>
            Cat,

            /// <summary>
            /// The easy.
            /// </summary>
            Easy,

            /// <summary>
            /// The normal.
            /// </summary>
            Normal,

            /// <summary>
            /// The hard.
            /// </summary>
            Hard,

            /// <summary>
            /// The menu back.
            /// </summary>
            MenuBack,

            /// <summary>
            /// The play.
            /// </summary>
            Play,

            /// <summary>
            /// The fan.
            /// </summary>
            Fan,

            /// <summary>
            /// The pause.
            /// </summary>
            Pause,


            /// <summary>
            /// Show settings.
            /// </summary>
            ShowSettings,

            /// <summary>
            /// Hide settings
            /// </summary>
            HideSettings,

            /// <summary>
            /// The toggle foam.
            /// </summary>
            ToggleFoam,

            /// <summary>
            /// The stage.
            /// </summary>
            Stage,

            /// <summary>
            /// The stages.
            /// </summary>
            ShowStages,

            /// <summary>
            /// The bonuses.
            /// </summary>
            Bonuses,

            /// <summary>
            /// The free play.
            /// </summary>
            FreePlay,

            Ads,

            Yes_Quit,
            No_Quit,

            Voodoo1,
            Voodoo2,

            ChoosePopupBack,

            ChooseAudio,
            PlayAudio,



            BackFromAudio,

            Scores,

            ScoresButton,

            MoreApps,
            AboutUs,
            RewardedAds,

            LoadGame,

            CloseHeadphones,

            CloseInfoPopup,

            RateClose,

            RateYes,

            RateNo,

            Leaderboard,
            Achievements,
            GooglePlayGames,

            Demo,

            RepeatLevel,
            EndGameNext,

            RescueAd,
            CloseRescue,

            CloseInfoScores,
            DemoBack,

            RestoreIAP,
            ExternalAd,
            LevelNext,
            LevelPrev,
            CloseBonusPart,
            FreePlayStage,

            ResetAdsPreferences
        }

        #endregion
    }

}
