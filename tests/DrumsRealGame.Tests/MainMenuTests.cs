/*
 * Drives the menus of a fresh game per test with the host's text commands, then checks the text
 * dump from Show, the printed Output or the active scene. Each test opens with a wait before its
 * first tap: 6 s to reach the main menu, or 8 s when the rate-us popup is expected. Line picks a
 * single object's line out of a dump, so that a check on whether something is tappable touches
 * that object alone.
 */
using System.Linq;
using UnityEngine.SceneManagement;
using Xunit;

namespace DrumsRealGame.Tests
{
    public class MainMenuTests
    {
        /// <summary>The shown line of the object whose path ends with <paramref name="path"/>.</summary>
        private static string Line(string shown, string path)
        {
            // Only the first space-separated token, the object path, is matched, and only by its
            // ending. Single throws when no line or several lines match, so a path that is too
            // short fails the test instead of silently checking the wrong object.
            return shown.Split('\n').Select(l => l.Trim()).Single(l => l.Split(' ')[0].EndsWith(path));
        }

        [Fact]
        public void CareerNormalOpensLevelOneStageOneOnlyAndAStageLoadsItsLevel()
        {
            using (Game game = new Game())
            {
                // Career then Normal leads to the normal levels screen, whose stage buttons are
                // then read from the dump.
                game.Do("wait 6", "tap Career", "wait 1", "tap Normal", "wait 1");

                string shown = game.Show();
                // The dump marks a tappable object with "(tap: ...)"; on a fresh save, level 1's
                // first stage carries that mark and the other stages checked here do not.
                Assert.Contains("(tap: Stage)", Line(shown, "Level_1/Stages/Stage1"));
                Assert.DoesNotContain("(tap", Line(shown, "Level_1/Stages/Stage2"));
                Assert.DoesNotContain("(tap", Line(shown, "Level_2/Stages/Stage1"));
                // The level 2 entry itself must not take taps either, not just its stages.
                Assert.DoesNotContain("UILevel_2 (tap", shown);

                // Level 1 stage 1 loads the scene named Level1Garage.
                game.Do("tap Level_1/Stages/Stage1", "wait 1");
                Assert.Equal("Level1Garage", SceneManager.GetActiveScene().name);
            }
        }

        [Fact]
        public void MenuBackStepsBackAndTheBackKeyAtTheRootAsksBeforeQuitting()
        {
            using (Game game = new Game())
            {
                // MenuBack on the levels screen returns to the difficulty choice.
                game.Do("wait 6", "tap Career", "wait 1", "tap Normal", "wait 1", "tap Levels/MenuBack", "wait 1");
                Assert.Contains("Difficulty/Normal (tap: Normal)", game.Show());
                game.Do("tap Difficulty/MenuBack", "wait 1");
                Assert.Contains("MainMenu/Career (tap: Career)", game.Show());
                // Stepping back with MenuBack reaches the root without opening the quit popup.
                Assert.DoesNotContain("UIYesQuitButton", game.Show());

                // The back key at the root asks first through the exit popup; it does not quit at
                // once.
                game.Do("back", "wait 1");
                Assert.Contains("ExitPopup/FullScreenPopup/UIYesQuitButton (tap: Yes_Quit)", game.Show());
                game.Do("tap UINoQuitButton", "wait 1");
                Assert.DoesNotContain("UIYesQuitButton", game.Show());
                // Declining leaves the host running; the Yes button in the next step is what stops
                // it.
                Assert.True(game.Host.Running);

                game.Do("back", "wait 1", "tap UIYesQuitButton");
                Assert.False(game.Host.Running);
            }
        }

        [Fact]
        public void BackKeyAtTheRootAfterFreePlayAsksBeforeQuitting()
        {
            using (Game game = new Game())
            {
                // After free play, the back key returns to the main menu; it does not open the
                // quit popup there.
                game.Do("wait 6", "tap FreePlay", "wait 1", "back", "wait 1");
                Assert.Contains("MainMenu/Career (tap: Career)", game.Show());

                game.Do("back", "wait 1");
                Assert.Contains("ExitPopup/FullScreenPopup/UIYesQuitButton (tap: Yes_Quit)", game.Show());
            }
        }

        [Fact]
        public void RateUsAndExternalAdButtonsOpenTheirStoreLinks()
        {
            // Seed 1 is used instead of the default 2; with it the rate-us popup is up by 8 s.
            using (Game game = new Game(seed: 1))
            {
                game.Do("wait 8");
                Assert.Contains("RateUsPopup/FullScreenPopup/UIRateYesButton (tap: RateYes)", game.Show());

                game.Do("tap UIRateYesButton", "wait 1");
                // The host prints opened links as "open URL" lines, so links are checked in Output
                // and not in the dump.
                Assert.Contains("open URL https://play.google.com/store/apps/details?id=YOUR_APP_ID", game.Output);
                Assert.DoesNotContain("UIRateYesButton", game.Show());

                // No wait is needed between these taps, because both links are printed at once.
                game.Do("tap UIExternalAdsButton", "tap MainMenu/RateUs");
                Assert.Contains("open URL https://play.google.com/store/apps/details?id=pl.torvotor.pianomusicgame", game.Output);
                Assert.Contains("open URL https://play.google.com/store/apps/details?id=pl.torvotor.realdrumsgame", game.Output);
            }
        }

        [Theory]
        [InlineData("Scores", "ScoresScene")]
        [InlineData("MoreApps", "MoreAppsScene")]
        [InlineData("AboutUs", "AboutUsScene")]
        public void MenuButtonLoadsItsScene(string button, string scene)
        {
            using (Game game = new Game())
            {
                // Each data row taps its main menu button and expects its scene to be active a
                // second later.
                game.Do("wait 6", "tap MainMenu/" + button, "wait 1");

                Assert.Equal(scene, SceneManager.GetActiveScene().name);
            }
        }
    }
}
