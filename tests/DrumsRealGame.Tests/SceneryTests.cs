/*
 * Checks the moving props of each level's scene in free play. Each test unlocks levels up to its
 * own, enters that scene, then taps props or samples them over time. Changes are read from Show's
 * dump, from Animation.isPlaying, or from transforms compared before and after a wait.
 */
using System.Collections.Generic;
using System.Linq;
using Torvotor.DrumsRealGame.Game;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace DrumsRealGame.Tests
{
    public class SceneryTests
    {
        // The scene of each level: level 2 is the scene Level3Party, level 3 the scene Level2Club.
        static readonly string[] LevelScenes = { "Level1Garage", "Level3Party", "Level2Club", "Level4Techno", "Level5Ibiza" };

        // From the menu to a level's scene in free play. Levels 2-5 unlock only when all five stages of
        // the level before are passed (job 3); playing up to twenty stages from the host for a scenery
        // test would be very long, so the levels are unlocked in the game's own SaveGame before the
        // free-play levels screen first shows (its buttons read the lock when they start).
        static void FreePlay(Game game, int level)
        {
            game.Do("wait 6");
            // For level 4 this calls UnlockNextLevel(1), (2) and (3); for level 1 the loop does
            // not run.
            for (int i = 1; i < level; i++)
            {
                GameManager.Instance.SaveGame.UnlockNextLevel(i);
            }
            // The level's own free-play button on the levels screen; two seconds let its scene
            // load.
            game.Do("tap FreePlay", "tap Level_" + level + "/UIFreePlayButton", "wait 2");
            // LevelScenes is indexed from 0, so level 2 expects Level3Party and level 3 expects
            // Level2Club.
            Assert.Equal(LevelScenes[level - 1], SceneManager.GetActiveScene().name);
        }

        static Transform Part(Game game, string path)
        {
            // Find takes a path in the dump's form and gives the object, whose transform the tests
            // compare over time.
            return game.Host.Find(path).transform;
        }

        [Fact]
        public void GarageCatPlaysAndLampSwitchTurnsTheLampOnAndOff()
        {
            using (Game game = new Game())
            {
                FreePlay(game, 1);
                Animation cat = Part(game, "Level/Cat").GetComponent<Animation>();
                // The cat's animation is still until the cat is tapped.
                Assert.False(cat.isPlaying);
                game.Do("tap Level/Cat");
                Assert.True(cat.isPlaying);

                Assert.Contains("Level/Lamp/LampOff \"lamp off\"", game.Show());
                // The switch toggles the lamp: one child shows at a time, and the switch itself
                // reads [on] or [off].
                game.Do("tap Level/Switch");
                string on = game.Show();
                Assert.Contains("Level/Lamp/LampOn \"lamp on\"", on);
                Assert.DoesNotContain("lamp off", on);
                Assert.Contains("Level/Switch [on]", on);

                game.Do("tap Level/Switch");
                string off = game.Show();
                Assert.Contains("Level/Lamp/LampOff \"lamp off\"", off);
                Assert.DoesNotContain("lamp on", off);
                Assert.Contains("Level/Switch [off]", off);
            }
        }

        [Fact]
        public void PartyLightsGoFromOnToBlinkingToOffAndOnAgain()
        {
            using (Game game = new Game())
            {
                FreePlay(game, 2);
                // The party lights start out shown.
                Assert.Contains("Level/PartyLights/LightContainer \"party light\"", game.Show());

                game.Do("tap Level/PartyLights");
                // The first tap makes them blink: in one second they were seen both shown and
                // hidden.
                Assert.Equal(new[] { false, true }, LightsSeen(game));

                game.Do("tap Level/PartyLights", "wait 0.5");
                // The second tap, after half a second to settle, turns them off for the whole
                // second.
                Assert.Equal(new[] { false }, LightsSeen(game));

                game.Do("tap Level/PartyLights");
                // The third tap leaves them shown steadily.
                Assert.Equal(new[] { true }, LightsSeen(game));
            }
        }

        // Whether the party lights showed, looked at every 0.1 s for a second.
        static bool[] LightsSeen(Game game)
        {
            // The set keeps each value once and sorts false before true, so the result is { false
            // }, { true } or { false, true }.
            SortedSet<bool> seen = new SortedSet<bool>();
            for (int i = 0; i < 10; i++)
            {
                game.Do("wait 0.1");
                seen.Add(game.Show().Contains("party light"));
            }
            return seen.ToArray();
        }

        [Fact]
        public void ClubFanStartsAndStopsTurning()
        {
            using (Game game = new Game())
            {
                FreePlay(game, 3);
                Animation fan = Part(game, "Level/Fan").GetComponent<Animation>();
                // The fan turns only after a tap, and a second tap stops it.
                Assert.False(fan.isPlaying);

                game.Do("tap Level/Fan", "wait 3");
                Assert.True(fan.isPlaying);

                game.Do("tap Level/Fan");
                Assert.False(fan.isPlaying);
            }
        }

        [Fact]
        public void TechnoMaskOneAwakesWithItsMouthMoving()
        {
            using (Game game = new Game())
            {
                FreePlay(game, 4);
                Assert.Contains("Level/Mask1/Off \"mask 1 asleep\"", game.Show());

                game.Do("tap Level/Mask1");
                // The mouth animation starts on the tap itself; the awake label replaces the
                // asleep one within 2 s.
                Assert.True(Part(game, "Level/Mask1/On/Mouth").GetComponent<Animation>().isPlaying);
                game.Do("wait 2");
                string shown = game.Show();
                Assert.Contains("Level/Mask1/On \"mask 1 awake\"", shown);
                Assert.DoesNotContain("mask 1 asleep", shown);
            }
        }

        [Fact]
        public void IbizaLightsMoveAndFoamButtonShowsTheFoamAndRestsAfterHidingIt()
        {
            using (Game game = new Game())
            {
                FreePlay(game, 5);
                Assert.DoesNotContain("\"foam\"", game.Show());
                Transform light = Part(game, "Level/Lights/Light0");
                Vector3 shone = light.position;
                game.Do("wait 0.3");
                // Light0's world position changes within 0.3 s, with no tap needed.
                Assert.NotEqual(shone, light.position);

                game.Do("tap Level/FoamButton");
                Assert.Contains("Level/Foam \"foam\"", game.Show());
                Assert.True(Part(game, "Level/Foam").GetComponent<Animation>().isPlaying);

                // The second tap hides the foam and takes the tap mark off the button for a while.
                game.Do("tap Level/FoamButton");
                string hidden = game.Show();
                Assert.DoesNotContain("\"foam\"", hidden);
                Assert.DoesNotContain("Level/FoamButton (tap", hidden);

                // After 1.1 s the button takes taps again.
                game.Do("wait 1.1");
                Assert.Contains("Level/FoamButton (tap: ToggleFoam)", game.Show());
            }
        }

        [Fact]
        public void EffectsSettingStopsAndRestartsTheTechnoCrowdAndLasers()
        {
            using (Game game = new Game())
            {
                FreePlay(game, 4);
                Transform crowd = Part(game, "Level/Crowd/Left");
                Transform laser = Part(game, "Level/Lasers/LaserContainer");
                Vector3 before = crowd.localPosition;
                Quaternion turned = laser.localRotation;
                game.Do("wait 0.3");
                // With effects on, both the crowd and the lasers move within 0.3 s.
                Assert.NotEqual(before, crowd.localPosition);
                Assert.NotEqual(turned, laser.localRotation);

                // Effects in the settings turns the setting off; the crowd and laser are then
                // expected to stay put for a full second.
                game.Do("tap UISettingsButton", "tap Effects");
                Assert.False(GameManager.Instance.SettingsInstance.GetBoolValue(Settings.SettingsValuesNames.Effects));
                before = crowd.localPosition;
                turned = laser.localRotation;
                game.Do("wait 1");
                Assert.Equal(before, crowd.localPosition);
                Assert.Equal(turned, laser.localRotation);

                // Tapping Effects again, with no new settings tap, turns the setting back on and
                // motion resumes.
                game.Do("tap Effects", "wait 0.3");
                Assert.NotEqual(before, crowd.localPosition);
                Assert.NotEqual(turned, laser.localRotation);
            }
        }
    }
}
