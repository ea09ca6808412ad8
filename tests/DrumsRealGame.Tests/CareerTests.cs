/*
 * Plays career stage one twice. The first run is perfect: it checks that the stage passes, that
 * its score is shown and saved as the level 1, stage 1 high score, and that stage two is open
 * afterwards. The second run has five misses: it checks that the rescue on offer is taken and that
 * the stage still ends passed.
 */
using Torvotor.DrumsRealGame.Game;
using Xunit;

namespace DrumsRealGame.Tests
{
    public class CareerTests
    {
        [Fact]
        public void PerfectStageOneIsPassedAndOpensStageTwo()
        {
            using (Game game = new Game())
            {
                game.Do(Game.StartStageOne).Do(Game.PerfectStageOne);
                string screen = game.Show();
                Assert.Contains("passed", screen);
                Assert.Contains("594", screen);
                Assert.Contains("Canvas/Perfect/Number \"8 x 3\"", screen);
                Assert.Equal(594, GameManager.Instance.SaveGame.GetHighScore(1, 1));

                game.Do("tap ChooseStage", "wait 1");
                Assert.Contains("Level_1/Stages/Stage2 [on] (tap: Stage)", game.Show());
            }
        }

        [Fact]
        public void FiveMissesOfferARescueThatPlaysOnToAPassedStage()
        {
            using (Game game = new Game())
            {
                game.Do(Game.StartStageOne).Do("wait 7.7");
                string shown = game.Show();
                Assert.Contains("HUD/ScoreGUI/Misses \"misses: 5\"", shown);
                Assert.Contains("RescuePart/UIRescueAdButton (tap: RescueAd)", shown);

                // Taking the rescue lowers the miss count from 5 to 3 and starts a countdown,
                // which reads 2 half a second after the tap.
                game.Do("tap UIRescueAdButton", "wait 0.5");
                shown = game.Show();
                Assert.Contains("CounterDown/Object/Text \"2\"", shown);
                Assert.Contains("HUD/ScoreGUI/Misses \"misses: 3\"", shown);

                game.Do("wait 4.66", "tap Drum_Kick", "wait 0.9833", "tap Drum_HiHat", "wait 4");
                shown = game.Show();
                Assert.Contains("\"stage passed\"", shown);
                // The results list the three misses left after the rescue, not the five counted
                // before it.
                Assert.Contains("Canvas/Miss/Number \"3 x -25\"", shown);
            }
        }
    }
}
