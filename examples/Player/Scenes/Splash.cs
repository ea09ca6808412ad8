using Torvotor.DrumsRealGame;
using Torvotor.DrumsRealGame.Utils;
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        static partial void RegisterMenus()
        {
            Engine.AddScene("SplashScreen", 0, BuildSplash);
            Engine.AddScene("MainMenuScene", 1, BuildMainMenu);
            Engine.AddPrefab("Prefabs/GameManager", BuildGameManager);
        }

        // SplashScreen: the camera (GameManager reads Camera.main), GamePlatform (activates Google Play Games before
        // SplashController's sign-in), SplashController with its Logo and Title animations.
        static void BuildSplash()
        {
            Kit.Add<Camera>("Main Camera");
            Kit.Add<GamePlatform>("GamePlatform");

            SplashController splash = Kit.Add<SplashController>("Splash");
            splash.splashMusic = new AudioClip { name = "SplashMusic" };
            Kit.Anim(Kit.Obj("Logo", splash.transform), 2f, "LogoAnimation");
            Kit.Anim(Kit.Obj("Title", splash.transform), "TitleAnimation");
        }
    }
}
