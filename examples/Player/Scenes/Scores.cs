/*
 * Builds the scores scene's object tree and registers it, with two other scenes and an app prefab,
 * under names and numbers. BuildScores adds the shared camera and settings panel, then a
 * ScoresSceneController root that holds three edge-pinned Google Play buttons and a canvas scaled
 * to 0.01, so the canvas children are laid out in hundredths of a unit. The canvas holds the
 * total-score text and a panel of difficulty, level and stage buttons above a column of score
 * rows. The helpers make each button or row with the components and child names that its scripts
 * read.
 */
using Torvotor.DrumsRealGame.Game.Levels;
using Torvotor.DrumsRealGame.GUI;
using Torvotor.TorvotorGUI;
using Torvotor.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        static partial void RegisterOthers()
        {
            // Each scene goes in under a name and a number, together with the method that builds
            // its objects; the prefab path is paired with its builder in the same way.
            Engine.AddScene("ScoresScene", 7, BuildScores);
            Engine.AddScene("MoreAppsScene", 8, BuildMoreApps);
            Engine.AddScene("AboutUsScene", 9, BuildAboutUs);
            Engine.AddPrefab("Prefabs/App", BuildAppPrefab);
        }

        // ScoresScene: camera, settings panel, ScoresSceneController with the scores panel and the
        // Google Play buttons, the info popup (its close button sends CloseInfoScores), a back button.
        static void BuildScores()
        {
            Shared.Camera();
            // A null parent puts the settings panel at the top of the scene rather than under the
            // controller.
            Shared.SettingsPanel(null);

            Transform root = Kit.Add<ScoresSceneController>("ScoresScene").transform;
            // The three buttons sit 1.5 units apart on one row, and ScoresGooglePlayButton turns
            // each x into a distance from the side edge.
            ScoresGooglePlayButton("UILeaderboardsButton", root, GUIModel.GuiActions.Leaderboard, new Vector3(4.5f, -4f, 0f));
            ScoresGooglePlayButton("UIAchievementsButton", root, GUIModel.GuiActions.Achievements, new Vector3(6f, -4f, 0f));
            Transform google = ScoresGooglePlayButton("UIGooglePlayGamesButton", root, GUIModel.GuiActions.GooglePlayGames, new Vector3(7.5f, -4f, 0f));
            // Only the Google Play Games button gets a label, on a Canvas child.
            Kit.Text("Text", Kit.Obj("Canvas", google).transform, "Log In");

            Transform canvas = Kit.Obj("CanvasScores", root).transform;
            // At this scale 100 canvas units make one unit of the root's space, so MainScore's 400
            // puts it 4 units up and the 800 by 600 panel spans 8 by 6.
            canvas.localScale = new Vector3(0.01f, 0.01f, 1f);

            GameObject mainScore = Kit.Obj("MainScore", canvas);
            mainScore.transform.localPosition = new Vector3(0f, 400f, 0f);
            // Only the distance from the top or bottom edge is set, at 1 unit; the side margin is
            // left at 0.
            mainScore.AddComponent<ScreenRelativePosition>().horizontalMargin = 1f;
            Kit.Text("Text", mainScore.transform, "Total score: ");

            GameObject panel = Kit.Obj("Panel", canvas);
            panel.AddComponent<RectTransform>().sizeDelta = new Vector2(800f, 600f);
            panel.AddComponent<ScreenRelativePosition>();

            Transform difficulty = Kit.Obj("Difficulty", panel.transform).transform;
            // The two difficulty buttons show their own names as labels.
            ScoresButton("Normal", difficulty, UIScoresSceneButton.PanelPart.Difficulty, "Normal");
            ScoresButton("Hard", difficulty, UIScoresSceneButton.PanelPart.Difficulty, "Hard");

            Transform levels = Kit.Obj("Levels", panel.transform).transform;
            for (int level = 1; level <= 5; level++)
            {
                // Level buttons get empty text and are named UILevel_1 to UILevel_5, so the number
                // comes from the name.
                ScoresButton("UILevel_" + level, levels, UIScoresSceneButton.PanelPart.Levels, "");
            }

            Transform stages = Kit.Obj("Stages", panel.transform).transform;
            for (int stage = 1; stage <= 5; stage++)
            {
                // Stage buttons are named and labelled with the bare digits 1 to 5.
                ScoresButton(stage.ToString(), stages, UIScoresSceneButton.PanelPart.Stage, stage.ToString());
            }

            Transform scores = Kit.Obj("ScoresPart", Kit.Obj("ScoresView", panel.transform).transform).transform;
            ScoresRow("HighScore", scores, "High score", false);
            ScoresRow("Perfect", scores, "Perfect", true);
            ScoresRow("Brilliant", scores, "Brilliant", true);
            ScoresRow("Good", scores, "Good", true);
            ScoresRow("Miss", scores, "Miss", true);
            ScoresRow("ComboMistakes", scores, "Combo and mistakes", false);
            ScoresRow("LvlBonus", scores, "Level bonus", false);
            ScoresRow("Bonus", scores, "no miss bonus", false);

            // The info popup goes at the scene's top level, and its close button sends
            // CloseInfoScores instead of the default CloseInfoPopup.
            Shared.InfoPopup(null, GUIModel.GuiActions.CloseInfoScores);
            OthersBackButton();
        }

        // The leaderboard, achievements and Google Play buttons keep their place from the screen's edge.
        static Transform ScoresGooglePlayButton(string name, Transform parent, GUIModel.GuiActions action, Vector3 position)
        {
            UIButtonClick button = Kit.Button<UIButtonClick>(name, parent, action);
            // The world position is set before ScreenRelativePosition is added, because its Start
            // decides from this position which edges the button keeps to.
            button.transform.position = position;
            ScreenRelativePosition place = button.gameObject.AddComponent<ScreenRelativePosition>();
            place.horizontalMargin = 1f;
            // For the leaderboard button at x 4.5 this gives 8.89 - 4.5 = 4.39 units from the side
            // edge; the achievements button gets 2.89 and the Google Play Games button 1.39. The
            // horizontal margin keeps each button 1 unit from the top or bottom.
            place.verticalMargin = 8.89f - position.x;
            return button.transform;
        }

        // UIScoresSceneButton reads its Text and Outline, and a level button its number from its name.
        static void ScoresButton(string name, Transform parent, UIScoresSceneButton.PanelPart part, string text)
        {
            // Every scores button sends the same ScoresButton action; the buttons differ only by
            // panelPart, name and text.
            UIScoresSceneButton button = Kit.Button<UIScoresSceneButton>(name, parent, GUIModel.GuiActions.ScoresButton);
            button.panelPart = part;
            // Text and Outline go on the button's own object, not on a child.
            button.gameObject.AddComponent<Text>().text = text;
            button.gameObject.AddComponent<Outline>();
        }

        // A row of the scores view: its label, Number and (for the counted hits) Sum.
        static void ScoresRow(string name, Transform parent, string label, bool sum)
        {
            Transform row = Kit.Text(name, parent, label).transform;
            // Number starts at 0 and is a child of the label object, which is itself the row.
            Kit.Text("Number", row, "0");
            if (sum)
            {
                // Sum is created with no text.
                Kit.Text("Sum", row);
            }
        }

        // An on-screen back arrow: the SettingsPanel of the scene answers MainMenu with the main menu.
        static void OthersBackButton()
        {
            UIButtonClick back = Kit.Button<UIButtonClick>("UIBackButton", null, GUIModel.GuiActions.MainMenu);
            // The position is fixed and the button has no ScreenRelativePosition, so unlike the
            // Google Play buttons it does not follow the view's edges.
            back.transform.position = new Vector3(-8f, 4.2f, 0f);
        }
    }
}
