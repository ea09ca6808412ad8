/*
 * Builds the object trees that several scenes reuse: the camera with its screen fader, the
 * settings panel, the info popup, the level selection screen and a popup background. Each builder
 * adds the root component and then the children that component looks up by name. It returns the
 * root so that a caller can place or extend it. Parts that must start hidden are switched off
 * after their children are made, except the popup body, which stays active at zero scale.
 */
using Torvotor.DrumsRealGame;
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
    // The parts that several scenes hold alike.
    public static class Shared
    {
        // MainMenuController looks up Camera.main's child ScreenFader; ScreenFader looks up fader and icons.
        public static GameObject Camera()
        {
            GameObject camera = Kit.Add<UnityEngine.Camera>("Main Camera").gameObject;

            // The fader is a child of the camera, so it moves with the view.
            GameObject fader = Kit.Add<ScreenFader>("ScreenFader", camera.transform).gameObject;
            Kit.Add<SpriteRenderer>("fader", fader.transform);
            Transform icons = Kit.Obj("icons", fader.transform).transform;
            for (int i = 0; i < 3; i++)
            {
                // Icon0 to Icon2 start inactive on their own, so activating the fader does not
                // show them.
                Kit.Add<SpriteRenderer>("Icon" + i, icons).gameObject.SetActive(false);
            }
            // The fader is switched off only after its children are added, and everything under it
            // stays hidden until it is activated.
            fader.SetActive(false);

            return camera;
        }

        // SettingsPanel looks it up (and InfoPanel its Canvas texts, UISettingsButton its On/Off parts).
        public static GameObject SettingsPanel(Transform parent)
        {
            GameObject root = Kit.Add<SettingsPanel>("SettingsPanel", parent).gameObject;

            GameObject panel = Kit.Obj("Panel", root.transform);
            Transform canvas = Kit.Obj("Canvas", panel.transform).transform;
            // Each slider sits in its own named holder on the canvas: AudioVolume, DrumsVolume or
            // EffectVolume.
            Kit.Add<Slider>("AudioSlider", Kit.Obj("AudioVolume", canvas).transform);
            Kit.Add<Slider>("DrumsSlider", Kit.Obj("DrumsVolume", canvas).transform);
            Kit.Add<Slider>("EffectSlider", Kit.Obj("EffectVolume", canvas).transform);
            SettingsToggle("Vibrations", canvas, Settings.SettingsValuesNames.Vibrations);
            SettingsToggle("Effects", canvas, Settings.SettingsValuesNames.Effects);
            SettingsToggle("MenuMusic", canvas, Settings.SettingsValuesNames.MenuMusic);
            // The hide button lives inside Panel, so it is hidden and shown together with the
            // sliders and toggles.
            Kit.Button<UIButtonClick>("UIHideSettingsButton", panel.transform, GUIModel.GuiActions.HideSettings);
            // Only Panel and InfoPanel start hidden; the settings, ads and restore buttons sit on
            // the root and stay visible.
            panel.SetActive(false);

            GameObject info = Kit.Add<InfoPanel>("InfoPanel", root.transform).gameObject;
            Transform infoCanvas = Kit.Obj("Canvas", info.transform).transform;
            Kit.Text("StageText", infoCanvas, "Stage");
            Kit.Text("PartText", infoCanvas, "Part");
            info.SetActive(false);

            // These three buttons carry ScreenRelativePosition with both margins left at 0, so
            // each is held exactly on the view's edge on whichever side of the camera it starts.
            UIButtonClick settingsButton = Kit.Button<UIButtonClick>("UISettingsButton", root.transform, GUIModel.GuiActions.ShowSettings);
            // Only the settings button gets a SpriteRenderer here.
            settingsButton.gameObject.AddComponent<SpriteRenderer>();
            settingsButton.gameObject.AddComponent<ScreenRelativePosition>();
            Kit.Button<UIButtonClick>("UIAdsButton", root.transform, GUIModel.GuiActions.Ads)
                .gameObject.AddComponent<ScreenRelativePosition>();
            Kit.Button<UIButtonClick>("UIRestoreIAPButton", root.transform, GUIModel.GuiActions.RestoreIAP)
                .gameObject.AddComponent<ScreenRelativePosition>();

            return root;
        }

        // InfoPopup (through PopupBase) looks it up; ChooseStagePausePopup and ScoresSceneController show it.
        public static GameObject InfoPopup(Transform parent, GUIModel.GuiActions closeAction = GUIModel.GuiActions.CloseInfoPopup)
        {
            // closeAction defaults to CloseInfoPopup; the scores scene passes CloseInfoScores so
            // that its own close action is sent instead.
            GameObject root = Kit.Add<InfoPopup>("InfoPopup", parent).gameObject;
            // The background goes in before FullScreenPopup and starts inactive.
            PopupBackground(root.transform);

            GameObject popup = Kit.Obj("FullScreenPopup", root.transform);
            Transform canvas = Kit.Obj("Canvas", Kit.Obj("Back", popup.transform).transform).transform;
            Transform infoPart = Kit.Obj("InfoPart", canvas).transform;
            Kit.Text("Text", infoPart);
            // The close button sits in InfoPart next to the text, so closeAction is what closing
            // the info text sends.
            Kit.Button<UIButtonClick>("UICloseButton", infoPart, closeAction);
            // DemoPart is an empty holder.
            Kit.Obj("DemoPart", canvas);
            Transform rescuePart = Kit.Obj("RescuePart", canvas).transform;
            // The rescue buttons keep fixed actions whatever closeAction is.
            Kit.Button<UIButtonClick>("UIRescueAdButton", rescuePart, GUIModel.GuiActions.RescueAd);
            Kit.Button<UIButtonClick>("UICloseRescueButton", rescuePart, GUIModel.GuiActions.CloseRescue);
            // Active but scaled to nothing: InfoPopup.Start finds InfoPart's Text only on an active object; Show scales it up.
            popup.transform.localScale = Vector3.zero;

            return root;
        }

        // LevelScreen looks it up (LevelsContainer, UIPrevButton, UINextButton); UILevelButton and UIStageButton read their numbers from the names.
        public static GameObject LevelsScreen(Transform parent)
        {
            // The LevelScreen root is named Levels.
            GameObject root = Kit.Add<LevelScreen>("Levels", parent).gameObject;
            Transform container = Kit.Obj("LevelsContainer", root.transform).transform;
            for (int level = 1; level <= 5; level++)
            {
                Transform levelObject = Kit.Obj("Level_" + level, container).transform;
                // Levels are laid side by side 1400 units apart on x: level 1 at 0, level 3 at
                // 2800 and level 5 at 5600.
                levelObject.localPosition = new Vector3((level - 1) * 1400f, 0f, 0f);

                UILevelButton levelButton = Kit.Button<UILevelButton>("UILevel_" + level, levelObject, GUIModel.GuiActions.Level);
                // The label is the number followed by the name; for example, level 2 reads 2.
                // followed by LevelNames[1]. LevelNames needs at least five entries, or this index
                // throws.
                Kit.Text("Text", levelButton.transform, level + ". " + Constants.GameModel.LevelNames[level - 1]);

                Transform stages = Kit.Obj("Stages", levelObject).transform;
                for (int stage = 1; stage <= 5; stage++)
                {
                    // Each level holds Stage1 to Stage5, and each stage has On and Off holders and
                    // three star renderers, Star00 to Star02.
                    Transform button = Kit.Button<UIStageButton>("Stage" + stage, stages, GUIModel.GuiActions.Stage).transform;
                    Kit.Obj("On", button);
                    Kit.Obj("Off", button);
                    Kit.Add<SpriteRenderer>("Star00", button);
                    Kit.Add<SpriteRenderer>("Star01", button);
                    Kit.Add<SpriteRenderer>("Star02", button);
                }
            }
            // The previous and next buttons use UIButtonClickTransform rather than UIButtonClick
            // and sit on the root, outside every level.
            Kit.Button<UIButtonClickTransform>("UIPrevButton", root.transform, GUIModel.GuiActions.LevelPrev);
            Kit.Button<UIButtonClickTransform>("UINextButton", root.transform, GUIModel.GuiActions.LevelNext);

            return root;
        }

        // The Background and FullScreenPopup that PopupBase looks up; FullScreenPopup is added by the caller.
        public static void PopupBackground(Transform popup)
        {
            SpriteRenderer background = Kit.Add<SpriteRenderer>("Background", popup);
            // The background is black at 70% opacity and stays hidden until it is switched on.
            background.color = new Color(0f, 0f, 0f, 0.7f);
            background.gameObject.SetActive(false);
        }

        /// <summary>
        /// Builds one on/off settings button. It sends no GUI action, settingsValueName names the
        /// setting it stands for, and On and Off are empty children.
        /// </summary>
        static void SettingsToggle(string name, Transform parent, Settings.SettingsValuesNames value)
        {
            UISettingsButton toggle = Kit.Button<UISettingsButton>(name, parent, GUIModel.GuiActions.None);
            toggle.settingsValueName = value;
            Kit.Obj("On", toggle.transform);
            Kit.Obj("Off", toggle.transform);
        }
    }
}
