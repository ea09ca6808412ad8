/*
 * Shares one PlayerPrefs file between two Game instances, showing that a passed stage survives a
 * restart. A Game given a file does not delete it on Dispose, so the finally block removes the
 * file, even when an assertion fails.
 */
using System.IO;
using Torvotor.DrumsRealGame.Utils;
using Xunit;

namespace DrumsRealGame.Tests
{
    public class SavedStateTests
    {
        [Fact]
        public void CareerStageOnePassedUnlocksStageTwoAfterARestart()
        {
            string prefs = Game.NewPrefsFile();
            try
            {
                using (Game game = new Game(prefs))
                {
                    // The first run passes stage 1 perfectly, then is disposed, which ends that
                    // game.
                    game.Do(Game.StartStageOne).Do(Game.PerfectStageOne);
                    Assert.Contains("\"stage passed\"", game.Show());
                }
                using (Game game = new Game(prefs))
                {
                    game.Do("wait 6", "tap Career", "wait 1", "tap Normal", "wait 1");

                    string shown = game.Show();
                    // Stage 2 shows as on and tappable; stage 3 is off and has no tap mark.
                    Assert.Contains("Level_1/Stages/Stage2 [on] (tap: Stage)", shown);
                    Assert.Contains("Level_1/Stages/Stage3 [off]", shown);
                    Assert.DoesNotContain("Level_1/Stages/Stage3 [off] (tap", shown);
                    // 594 is the total of the perfect stage 1 run, read back from the saved state.
                    Assert.Equal(594, PlayerGameState.Instance.pointsCollectorCount);
                }
            }
            finally
            {
                File.Delete(prefs);
            }
        }
    }
}
