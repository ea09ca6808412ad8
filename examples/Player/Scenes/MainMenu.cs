/*
 * Builds the main menu scene: camera and settings panel, then a MenuController root with
 * MainMenuController, a MainMenuAnimation clip and MainMenuShowsManager. Under Menu/Canvas, four
 * parts are built in turn: the main buttons, the difficulty choice, the shared levels screen with
 * its own back button, and a second LevelScreen for free play. An external-ad button, an exit
 * popup and a rate-us popup follow. Each popup has its buttons under a FullScreenPopup that starts
 * inactive.
 */
using Torvotor.DrumsRealGame.Game.Levels;
using Torvotor.DrumsRealGame.Game;
using Torvotor.DrumsRealGame.GUI;
using Torvotor.DrumsRealGame.Popups;
using Torvotor.DrumsRealGame.Utils;
using Torvotor.TorvotorGUI;
using Torvotor.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        // MainMenuScene: camera with the fader, settings panel, MainMenuController with its parts, exit and rate-us popups.
        static void BuildMainMenu()
        {
            Shared.Camera();
            Shared.SettingsPanel(null);

            GameObject root = Kit.Add<MainMenuController>("MenuController").gameObject;
            // The one-clip Anim overload makes MainMenuAnimation 1 second long and the default
            // clip.
            Kit.Anim(root, "MainMenuAnimation");
            root.AddComponent<MainMenuShowsManager>();

            Transform canvas = Kit.Obj("Canvas", Kit.Obj("Menu", root.transform).transform).transform;

            Transform main = Kit.Obj("MainMenu", canvas).transform;
            UIPlayButton career = Kit.Button<UIPlayButton>("Career", main, GUIModel.GuiActions.Career);
            // Only Career's collider is set to 5 by 5; every other button keeps the size
            // BoxCollider2D starts with.
            career.GetComponent<BoxCollider2D>().size = new Vector2(5f, 5f);
            Kit.Button<UIButtonClickTransform>("FreePlay", main, GUIModel.GuiActions.FreePlay);
            Kit.Button<UIButtonClickTransform>("Scores", main, GUIModel.GuiActions.Scores);
            Kit.Button<UIButtonClickTransform>("MoreApps", main, GUIModel.GuiActions.MoreApps);
            Kit.Button<UIButtonClickTransform>("AboutUs", main, GUIModel.GuiActions.AboutUs);
            Kit.Button<UIButtonClickTransform>("RateUs", main, GUIModel.GuiActions.RateUsFromMenu);
            Kit.Button<UIButtonClickTransform>("AdsPreferences", main, GUIModel.GuiActions.ResetAdsPreferences);

            Transform difficulty = Kit.Obj("Difficulty", canvas).transform;
            Kit.Button<UIButtonClickTransform>("Normal", difficulty, GUIModel.GuiActions.Normal);
            Kit.Button<UIButtonClickTransform>("Hard", difficulty, GUIModel.GuiActions.Hard);
            // The difficulty, levels and free-play parts each get their own MenuBack button, all
            // using the MenuBack action.
            Kit.Button<UIButtonClickTransform>("MenuBack", difficulty, GUIModel.GuiActions.MenuBack);

            Transform levels = Shared.LevelsScreen(canvas).transform;
            // LevelsScreen returns the object it builds, so this back button goes inside the
            // levels screen rather than beside it.
            Kit.Button<UIButtonClickTransform>("MenuBack", levels, GUIModel.GuiActions.MenuBack);

            MenuFreePlayLevels(canvas);

            // Play is a child with its own default PlayAnimation clip, separate from the root's
            // MainMenuAnimation.
            Kit.Anim(Kit.Obj("Play", root.transform), "PlayAnimation");

            UIExternalAdButon externalAd = Kit.Button<UIExternalAdButon>("UIExternalAdsButton", root.transform, GUIModel.GuiActions.ExternalAd);
            // iOSSprite is given a new Sprite, so the field is not null.
            externalAd.iOSSprite = new Sprite();
            externalAd.gameObject.AddComponent<ScreenRelativePosition>();

            Transform exit = Kit.Add<ExitPopup>("ExitPopup").transform;
            Shared.PopupBackground(exit);
            GameObject exitPopup = Kit.Obj("FullScreenPopup", exit);
            // The exit and rate-us buttons are plain UIButtonClick, while the menu parts use
            // UIButtonClickTransform.
            Kit.Button<UIButtonClick>("UIYesQuitButton", exitPopup.transform, GUIModel.GuiActions.Yes_Quit);
            Kit.Button<UIButtonClick>("UINoQuitButton", exitPopup.transform, GUIModel.GuiActions.No_Quit);
            exitPopup.SetActive(false);

            Transform rate = Kit.Add<RateUsPopup>("RateUsPopup").transform;
            Shared.PopupBackground(rate);
            GameObject ratePopup = Kit.Obj("FullScreenPopup", rate);
            Kit.Button<UIButtonClick>("UIRateYesButton", ratePopup.transform, GUIModel.GuiActions.RateYes);
            Kit.Button<UIButtonClick>("UIRateNoButton", ratePopup.transform, GUIModel.GuiActions.RateNo);
            Kit.Button<UIButtonClick>("UIRateCloseButton", ratePopup.transform, GUIModel.GuiActions.RateClose);
            ratePopup.SetActive(false);
        }

        // The free-play part is a LevelScreen too (it handles FreePlayStage); UIFreePlayBtn and StageLabel read the level from their parent's name.
        static void MenuFreePlayLevels(Transform canvas)
        {
            GameObject root = Kit.Add<LevelScreen>("FreePlayLevels", canvas).gameObject;
            Transform container = Kit.Obj("LevelsContainer", root.transform).transform;
            for (int level = 1; level <= 5; level++)
            {
                Transform levelObject = Kit.Obj("Level_" + level, container).transform;
                // Levels are spaced 1400 units apart in local x: level 1 at 0, level 3 at 2800,
                // level 5 at 5600.
                levelObject.localPosition = new Vector3((level - 1) * 1400f, 0f, 0f);
                // All five buttons share the name UIFreePlayButton, so the Level_N parent is the
                // only place their level number appears.
                Kit.Button<UIFreePlayBtn>("UIFreePlayButton", levelObject, GUIModel.GuiActions.FreePlayStage);
                Transform label = Kit.Add<StageLabel>("StageLabel", levelObject).transform;
                label.gameObject.AddComponent<Image>();
                // The label reads LevelNames[level - 1], so LevelNames needs at least five entries
                // or level 5 throws.
                Kit.Text("Text", label, Constants.GameModel.LevelNames[level - 1]);
            }
            Kit.Button<UIButtonClickTransform>("UIPrevButton", root.transform, GUIModel.GuiActions.LevelPrev);
            Kit.Button<UIButtonClickTransform>("UINextButton", root.transform, GUIModel.GuiActions.LevelNext);
            Kit.Button<UIButtonClickTransform>("MenuBack", root.transform, GUIModel.GuiActions.MenuBack);
        }
    }
}
