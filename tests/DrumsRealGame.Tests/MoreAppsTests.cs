/*
 * Opens the more-apps screen from the main menu and checks its app list: the five default names,
 * the link a tapped app prints, and that dragging the list moves it without opening anything. The
 * second test pans at 3.25 s, earlier than the first test's 4 s wait, when the list already holds
 * its five children.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace DrumsRealGame.Tests
{
    public class MoreAppsTests
    {
        [Fact]
        public void MoreAppsListsTheDefaultAppsPansAndOpensTheTappedOnesLink()
        {
            using (Game game = new Game())
            {
                game.Do("wait 6", "tap MoreApps", "wait 4");

                string shown = game.Show();
                // The five default apps, each found by its name text in the dump.
                foreach (string app in new[] { "Real Piano", "Real Guitar", "Real Drum Pads", "Real Xylophone", "Real Bass" })
                {
                    Assert.Contains("App(Clone)/App/AppName/Text \"" + app + "\"", shown);
                }

                // App#2 is the second App(Clone); its printed link is the guitar game's.
                game.Do("tap App(Clone)/App#2");
                Assert.Contains("open URL https://play.google.com/store/apps/details?id=pl.torvotor.realguitargame", game.Output);

                Transform list = game.Host.Find("AppsList/List").transform;
                float before = list.localPosition.x;
                // A pan of -3 must carry the list more than 2 units to the left of where it was.
                game.Do("pan AppsList -3", "wait 1");
                Assert.True(list.localPosition.x < before - 2f);
                // A single "open URL" line is still there, so the drag was not taken as a tap on
                // an app.
                Assert.Single(game.Output.Split('\n'), line => line.StartsWith("open URL"));

                // The back key leaves this screen for the main menu scene.
                game.Do("back", "wait 3");
                Assert.Equal("MainMenuScene", SceneManager.GetActiveScene().name);
            }
        }

        [Fact]
        public void PanningTheListWhileItsAppsAreStillBeingAddedMovesItAndTheAppsStillOpenTheirLinks()
        {
            using (Game game = new Game())
            {
                game.Do("wait 6", "tap MoreApps", "wait 3.25");

                Transform list = game.Host.Find("AppsList/List").transform;
                // Five children exist already at 3.25 s, which is when the pan is done.
                Assert.Equal(5, list.childCount);
                float before = list.localPosition.x;
                game.Do("pan AppsList -3");
                Assert.True(list.localPosition.x < before - 2f);

                // After the early pan, the list still shows every name, and the second app still
                // opens its link.
                game.Do("wait 4");
                string shown = game.Show();
                foreach (string app in new[] { "Real Piano", "Real Guitar", "Real Drum Pads", "Real Xylophone", "Real Bass" })
                {
                    Assert.Contains("App(Clone)/App/AppName/Text \"" + app + "\"", shown);
                }
                game.Do("tap App(Clone)/App#2");
                Assert.Contains("open URL https://play.google.com/store/apps/details?id=pl.torvotor.realguitargame", game.Output);
            }
        }
    }
}
