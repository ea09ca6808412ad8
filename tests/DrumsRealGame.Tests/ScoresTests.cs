/*
 * Passes stage 1 perfectly, returns to the main menu and reads that stage's results on the scores
 * screen, then checks the Google Play log-in gate on the leaderboard. The result parts add up to
 * the total: 8 perfect notes × 3 = 24, plus 20, plus the level bonus 250, plus the perfect bonus
 * 300, gives 594.
 */
using Xunit;

namespace DrumsRealGame.Tests
{
    public class ScoresTests
    {
        [Fact]
        public void ScoresShowTheSavedStageResultsPerDifficulty()
        {
            using (Game game = new Game())
            {
                // The end popup's main menu button, then the Scores screen and its first stage.
                game.Do(Game.StartStageOne).Do(Game.PerfectStageOne).Do(
                    "tap EndGamePopup/FullScreenPopup/Normal/Back/MainMenu", "wait 5", "tap Scores", "wait 1",
                    "tap Stages/1");

                string shown = game.Show();
                Assert.Contains("MainScore/Text \"Total score: 594\"", shown);
                Assert.Contains("HighScore/Number \"594\"", shown);
                Assert.Contains("Perfect/Number \"8\"", shown);
                Assert.Contains("Perfect/Sum \"3 = 24\"", shown);
                Assert.Contains("ComboMistakes/Number \"20\"", shown);
                Assert.Contains("LvlBonus/Number \"250\"", shown);
                Assert.Contains("ScoresPart/Bonus \"perfect bonus\"", shown);
                Assert.Contains("Bonus/Number \"300\"", shown);

                game.Do("tap Difficulty/Hard");
                // Nothing has been played at Hard, so its high score reads 0.
                Assert.Contains("HighScore/Number \"0\"", game.Show());
            }
        }

        [Fact]
        public void LeaderboardAndAchievementsNeedTheGooglePlayLogIn()
        {
            using (Game game = new Game())
            {
                // While logged in, the leaderboard and achievements buttons each print a line to
                // Output, and the log-in button reads Log Out.
                game.Do("wait 6", "tap Scores", "wait 1", "tap UILeaderboardsButton", "tap UIAchievementsButton");

                Assert.Contains("leaderboard ", game.Output);
                Assert.Contains("achievements", game.Output);
                Assert.Contains("UIGooglePlayGamesButton/Canvas/Text \"Log Out\"", game.Show());

                // After logging out, the leaderboard opens an info popup that asks for a log-in.
                game.Do("tap UIGooglePlayGamesButton", "tap UILeaderboardsButton");
                string shown = game.Show();
                Assert.Contains("UIGooglePlayGamesButton/Canvas/Text \"Log In\"", shown);
                Assert.Contains("\"to show leaderboard log in\"", shown);

                // The popup is closed before the log-in tap; after it, the message is gone and the
                // button reads Log Out again.
                game.Do("tap InfoPopup/FullScreenPopup/Back/Canvas/InfoPart/UICloseButton", "wait 1", "tap UIGooglePlayGamesButton");
                shown = game.Show();
                Assert.Contains("UIGooglePlayGamesButton/Canvas/Text \"Log Out\"", shown);
                Assert.DoesNotContain("to show leaderboard log in", shown);
            }
        }
    }
}
