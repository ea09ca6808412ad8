/*
 * Opens demo mode from the pause menu, picks stage one and checks that it plays by itself with no
 * misses and no rescue offer, then returns to the stage choice.
 */
using UnityEngine;
using Xunit;

namespace DrumsRealGame.Tests
{
    public class DemoTests
    {
        [Fact]
        public void DemoStagePlaysItselfAndReturnsToTheStageChoice()
        {
            using (Game game = new Game())
            {
                game.Do(Game.StartStageOne).Do("wait 1", "tap UIPauseButton", "tap UIStagesButton", "tap UIDemoButton");
                Assert.Contains("ChooseStagePart/Canvas/TitleDemo \"choose a stage to watch\"", game.Show());

                game.Do("tap Level_1/Stages/Stage1", "wait 3.4");
                // The snare drum animates even though the test taps no drum.
                Assert.True(game.Host.Find("Drum_SnareDrum/Sprite").GetComponent<Animation>().isPlaying);
                game.Do("wait 6");
                string shown = game.Show();
                Assert.Contains("HUD/ScoreGUI/Misses \"misses: 0\"", shown);
                Assert.DoesNotContain("UIRescueAdButton", shown);

                game.Do("wait 8");
                // The title is the plain stage-choice one again, not the demo title checked at the
                // start.
                Assert.Contains("ChooseStagePart/Canvas/Title \"choose stage\"", game.Show());
            }
        }
    }
}
