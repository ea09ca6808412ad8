/*
 * Builds the about-us scene in order: camera and settings panel, then an AboutUsController root
 * with a Canvas scaled to 0.01 in x and y, then an 800 by 600 panel with two texts and four
 * follow-us buttons, then the shared back button.
 */
using Torvotor.DrumsRealGame.Game;
using Torvotor.DrumsRealGame.GUI;
using Torvotor.DrumsRealGame.Utils;
using Torvotor.TorvotorGUI;
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        // AboutUsScene: camera, settings panel, AboutUsController with Canvas/AboutUsPanel (resized for
        // the banner) holding the texts and the follow-us buttons, a back button.
        static void BuildAboutUs()
        {
            Shared.Camera();
            Shared.SettingsPanel(null);

            Transform root = Kit.Add<AboutUsController>("AboutUs").transform;
            Transform canvas = Kit.Add<Canvas>("Canvas", root).transform;
            // At this scale the 800-unit-wide panel spans 8 world units and its 600 height spans
            // 6.
            canvas.localScale = new Vector3(0.01f, 0.01f, 1f);
            GameObject panel = Kit.Obj("AboutUsPanel", canvas);
            panel.AddComponent<RectTransform>().sizeDelta = new Vector2(800f, 600f);
            Kit.Text("Title", panel.transform, "Real Drums");
            Kit.Text("Text", panel.transform, "Made by Torvotor. Follow us!");

            AboutUsFollowButton("UIFacebookButton", panel.transform, FollowUs.TypeOfFollow.Facebook);
            AboutUsFollowButton("UIWebsiteButton", panel.transform, FollowUs.TypeOfFollow.Website);
            AboutUsFollowButton("UITwitterButton", panel.transform, FollowUs.TypeOfFollow.Twitter);
            AboutUsFollowButton("UIGooglePlusButton", panel.transform, FollowUs.TypeOfFollow.GooglePlus);

            OthersBackButton();
        }

        static void AboutUsFollowButton(string name, Transform parent, FollowUs.TypeOfFollow type)
        {
            // All four follow buttons carry GuiActions.None, so Type, set just after, is the only
            // field here that tells them apart.
            UIFollowUsButton button = Kit.Button<UIFollowUsButton>(name, parent, GUIModel.GuiActions.None);
            button.Type = type;
        }
    }
}
