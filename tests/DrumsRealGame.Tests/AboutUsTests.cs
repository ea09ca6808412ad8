/*
 * Goes from the start of the game to the about screen by scripted waits and taps, checks that each
 * of its four follow buttons writes an open-URL line to the game's output, then checks that back
 * returns to the main menu scene.
 */
using UnityEngine.SceneManagement;
using Xunit;

namespace DrumsRealGame.Tests
{
    public class AboutUsTests
    {
        [Fact]
        public void FollowUsButtonsOpenTheirLinksAndBackReturnsToTheMenu()
        {
            using (Game game = new Game())
            {
                game.Do("wait 6", "tap AboutUs", "wait 1",
                    "tap UIFacebookButton", "tap UIWebsiteButton", "tap UITwitterButton", "tap UIGooglePlusButton");

                Assert.Contains("open URL https://www.facebook.com/examplestudio/", game.Output);
                Assert.Contains("open URL http://studio.example/", game.Output);
                Assert.Contains("open URL https://twitter.com/examplestudio", game.Output);
                Assert.Contains("open URL https://plus.google.com/000000000000000000000/posts", game.Output);

                // The wait after back gives the menu scene time to load before the active scene's
                // name is read.
                game.Do("back", "wait 3");
                Assert.Equal("MainMenuScene", SceneManager.GetActiveScene().name);
            }
        }
    }
}
