/*
 * Builds each level's scenery under a given root. Build picks one LevelsController subclass and
 * one builder by level number. Controller adds that controller and loads its music, and each
 * builder adds buttons, sprites and animations as children of the controller's object. Sprite is
 * the shared leaf: an object with a SpriteRenderer, plus a Text when a label is given. A level
 * number outside 1 to 5 matches no case and adds nothing.
 */
using Torvotor.DrumsRealGame.Game;
using Torvotor.DrumsRealGame.Game.Levels;
using Torvotor.DrumsRealGame.GUI;
using Torvotor.DrumsRealGame.Utils;
using Torvotor.TorvotorGUI;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    // Each level's controller (on the scene's "Level" root) and the scenery it and the effect scripts look up.
    // The controller goes by the scene's name: level 2 is the scene Level3Party, level 3 the scene Level2Club.
    // A text stands for each sprite whose showing or hiding the game toggles.
    public static class Scenery
    {
        /// <summary>
        /// Indexed by level number minus one, not by scene name.
        /// </summary>
        static readonly string[] Songs = { "AcousticRock", "FiveCentsBack", "MarathonMan", "KeepItReal", "BustinLooseWLead" };

        public static void Build(int level, Transform root)
        {
            // Levels 2 and 3 swap types: level 2 gets Level3Controller and the party builder, and
            // level 3 gets Level2Controller and the club builder.
            switch (level)
            {
                case 1:
                    Garage(Controller<Level1Controller>(root, level));
                    break;
                case 2:
                    Party(Controller<Level3Controller>(root, level));
                    break;
                case 3:
                    Club(Controller<Level2Controller>(root, level));
                    break;
                case 4:
                    Techno(Controller<Level4Controller>(root, level));
                    break;
                case 5:
                    Ibiza(Controller<Level5Controller>(root, level));
                    break;
            }
        }

        static T Controller<T>(Transform root, int level) where T : LevelsController
        {
            T controller = root.gameObject.AddComponent<T>();
            // For level 3 this loads Audio/Music/Lvl3_MarathonManTrack, since Songs[2] is
            // MarathonMan.
            controller.levelAudio = Resources.Load<AudioClip>("Audio/Music/Lvl" + level + "_" + Songs[level - 1] + "Track");
            return controller;
        }

        // Level1Controller finds Cat (its animation), Lamp/LampOn, Lamp/LampOff and Switch (a UIStateButton with On/Off).
        static void Garage(Level1Controller controller)
        {
            Transform root = controller.transform;
            controller.catSound = Resources.Load<AudioClip>("Audio/Effects/Cat");
            controller.lightSwitchSound = Resources.Load<AudioClip>("Audio/Effects/LightSwitch");

            // The cat is a clickable Cat-action button whose default clip, CatAnimation, is 1
            // second long.
            Kit.Anim(Kit.Button<UIButtonClick>("Cat", root, GUIModel.GuiActions.Cat).gameObject, "CatAnimation");

            Transform lamp = Kit.Obj("Lamp", root).transform;
            // LampOn starts hidden and LampOff shown, so the lamp begins off.
            Sprite(lamp, "LampOn", "lamp on").gameObject.SetActive(false);
            Sprite(lamp, "LampOff", "lamp off");

            UIStateButton lampSwitch = Kit.Button<UIStateButton>("Switch", root, GUIModel.GuiActions.SwitchLight);
            // Both the switch's On and Off children start active, unlike the lamp's pair.
            Sprite(lampSwitch.transform, "On");
            Sprite(lampSwitch.transform, "Off");
        }

        // Level2Controller finds Fan and its looping animation.
        static void Club(Level2Controller controller)
        {
            // Anim returns the Animation, and its clip is FanAnimation as the first and only name,
            // so the loop flag is set on that clip.
            Kit.Anim(Kit.Button<UIButtonClick>("Fan", controller.transform, GUIModel.GuiActions.Fan).gameObject, "FanAnimation").clip.loop = true;
        }

        // Level3Controller finds the PartyLightController (its three LightContainers); the crowd its Part1 and Part2.
        static void Party(Level3Controller controller)
        {
            Transform root = controller.transform;
            // The party lights use the same SwitchLight action as the garage switch.
            UIButtonClick lights = Kit.Button<UIButtonClick>("PartyLights", root, GUIModel.GuiActions.SwitchLight);
            lights.gameObject.AddComponent<PartyLightController>();
            Sprite(lights.transform, "LightContainer", "party light");
            Sprite(lights.transform, "LightContainer1", "party light");
            Sprite(lights.transform, "LightContainer2", "party light");

            // Part1 and Part2 become plain sprite children of an object named Crowd.
            Crowd<Level3CrowdAnimation>(root, "Part1", "Part2");
        }

        // Level4Controller finds Mask1 (On with its Mouth animation, Off) and Mask2 (its On, its on/off animations);
        // TechnoLaserController its eight LaserContainers; the crowd its Left, Middle and Right.
        static void Techno(Level4Controller controller)
        {
            Transform root = controller.transform;
            controller.voodooSound1 = Resources.Load<AudioClip>("Audio/Effects/Voodoo1");
            controller.voodooSound2 = Resources.Load<AudioClip>("Audio/Effects/Voodoo2");
            controller.voodooSound3 = Resources.Load<AudioClip>("Audio/Effects/Voodoo3");

            Transform mask1 = Kit.Button<UIButtonClick>("Mask1", root, GUIModel.GuiActions.Voodoo1).transform;
            Transform mask1On = Sprite(mask1, "On", "mask 1 awake");
            // Mouth is nested under On, so it shows only while On is active; its clip is 2.5
            // seconds long.
            Kit.Anim(Sprite(mask1On, "Mouth").gameObject, 2.5f, "Mask1MouthAnimation");
            mask1On.gameObject.SetActive(false);
            Sprite(mask1, "Off", "mask 1 asleep");

            Transform mask2 = Kit.Button<UIButtonClick>("Mask2", root, GUIModel.GuiActions.Voodoo2).transform;
            // Mask2OnAnimation (3 s) becomes the default clip, and Mask2OffAnimation (0.5 s) is
            // added to the same Animation without becoming the default.
            Kit.Anim(mask2.gameObject, 3f, "Mask2OnAnimation")
                .AddClip(new AnimationClip { name = "Mask2OffAnimation", length = 0.5f }, "Mask2OffAnimation");
            // Mask2 gets only an On sprite, hidden at start, and no Off child.
            Sprite(mask2, "On", "mask 2").gameObject.SetActive(false);

            Transform lasers = Kit.Add<TechnoLaserController>("Lasers", root).transform;
            // This gives eight lasers: LaserContainer, then LaserContainer1 to LaserContainer7
            // from the loop.
            Sprite(lasers, "LaserContainer");
            for (int i = 1; i <= 7; i++)
            {
                Sprite(lasers, "LaserContainer" + i);
            }

            Crowd<Level4CrowdAnimation>(root, "Left", "Middle", "Right");
        }

        // Level5Controller finds Foam (hidden, its looping animation) and FoamButton; LightsController Light0-Light4.
        static void Ibiza(Level5Controller controller)
        {
            Transform root = controller.transform;
            Transform foam = Sprite(root, "Foam", "foam");
            // The loop flag goes on FoamAnimation before Foam is hidden.
            Kit.Anim(foam.gameObject, "FoamAnimation").clip.loop = true;
            foam.gameObject.SetActive(false);
            Kit.Button<UIButtonClick>("FoamButton", root, GUIModel.GuiActions.ToggleFoam);

            Transform lights = Kit.Add<LightsController>("Lights", root).transform;
            // Five sprites, Light0 to Light4, under Lights.
            for (int i = 0; i < 5; i++)
            {
                Sprite(lights, "Light" + i);
            }
        }

        static void Crowd<T>(Transform root, params string[] parts) where T : CrowdBaseAnimation
        {
            // T chooses the crowd animation type, and each name in parts becomes a sprite child in
            // the order given.
            Transform crowd = Kit.Add<T>("Crowd", root).transform;
            foreach (string part in parts)
            {
                Sprite(crowd, part);
            }
        }

        static Transform Sprite(Transform parent, string name, string text = null)
        {
            Transform sprite = Kit.Add<SpriteRenderer>(name, parent).transform;
            if (text != null)
            {
                // The text goes on the sprite's own object, so hiding the sprite hides its label
                // too.
                sprite.gameObject.AddComponent<Text>().text = text;
            }
            return sprite;
        }
    }
}
