/*
 * Plays stage 1 of level 1 through Play. For each note, counted from 1, the function gives a value
 * for a hit or Drummer.Skip to let that note pass. The tests then check what a stage's end writes:
 * stars on the end popup, the saved unlock and high score, and PlayerGameState's counters. Play
 * runs 16 s at Normal and 18 s at Hard, long enough for the stage to end with its popup.
 */
using System.Linq;
using Torvotor.DrumsRealGame.Game;
using Torvotor.DrumsRealGame.Utils;
using UnityEngine;
using Xunit;

namespace DrumsRealGame.Tests
{
    public class ProgressRulesTests
    {
        // Stage 1 of level 1 passed with no miss, one miss (note 5) or three (notes 2, 4, 6).
        [Theory]
        [InlineData(new int[0], 3)]
        [InlineData(new[] { 5 }, 2)]
        [InlineData(new[] { 2, 4, 6 }, 1)]
        public void EndPopupStarsFollowTheMisses(int[] missed, int stars)
        {
            using (Game game = new Game())
            {
                game.Do(Game.StartStageOne);
                // Notes named in missed are skipped; every other note gets 0.15, which scores a
                // Perfect hit.
                game.Play(16f, n => missed.Contains(n) ? Drummer.Skip : 0.15f);

                Assert.Contains("stage passed", game.Show());
                // Each skipped note counts as exactly one miss.
                Assert.Equal(missed.Length, ScoreController.Misses);
                // A star shines only when its sprite's alpha is exactly 1. For missed = { 5 }, two
                // of Star00, Star01 and Star02 are expected to shine.
                int shining = Enumerable.Range(0, 3).Count(i => game.Host.Find("Stars/Star0" + i).GetComponent<SpriteRenderer>().color.a == 1f);
                Assert.Equal(stars, shining);
            }
        }

        [Fact]
        public void LostStageUnlocksNothingAndCountsAFailedStage()
        {
            using (Game game = new Game())
            {
                // With no tap, the passing notes end the stage by 8 s with the rescue offer;
                // closing it leads to the failed end popup.
                game.Do(Game.StartStageOne).Do("wait 8", "tap UICloseRescueButton", "wait 3");

                Assert.Contains("stage failed", game.Show());
                Assert.True(game.Host.Find("Stars/Star00").GetComponent<SpriteRenderer>().color.a < 1f);
                // A lost stage leaves the last unlocked stage at 1 and the high score at 0, and
                // adds one to failedStagesCount.
                Assert.Equal(1, GameManager.Instance.SaveGame.GetLastUnlockedStage(1));
                Assert.Equal(0, GameManager.Instance.SaveGame.GetHighScore(1, 1));
                Assert.Equal(1, GameManager.Instance.PlayerGameState.failedStagesCount);
            }
        }

        [Fact]
        public void ReplayWithALowerScoreKeepsTheHighScoreAndOpensNoFurtherStage()
        {
            using (Game game = new Game())
            {
                game.Do(Game.StartStageOne);
                game.Play(16f, Drummer.Perfect);
                // The perfect run's score is the best that the later, worse replay is measured
                // against.
                int best = ScoreController.Score;
                // Repeat, on the end popup, plays the same stage again.
                game.Do("tap Repeat");
                game.Play(16f, n => n == 5 ? Drummer.Skip : 0.15f);

                string screen = game.Show();
                Assert.Contains("Score/Number \"" + ScoreController.Score + "\"", screen);
                Assert.True(ScoreController.Score < best);
                // The lower replay changes neither the high score nor pointsCollectorCount, and
                // unlocks nothing past stage 2.
                Assert.Equal(best, GameManager.Instance.SaveGame.GetHighScore(1, 1));
                Assert.Equal(best, GameManager.Instance.PlayerGameState.pointsCollectorCount);
                Assert.Equal(2, GameManager.Instance.SaveGame.GetLastUnlockedStage(1));
            }
        }

        [Fact]
        public void PassingAHardStageOpensTheHardStageOnly()
        {
            using (Game game = new Game())
            {
                // Stage 1 reached through the Hard choice instead of Normal.
                game.Do(Drummer.StartStageOne("tap Normal", "tap Hard"));
                game.Play(18f, Drummer.Perfect);

                SaveGame save = GameManager.Instance.SaveGame;
                Assert.Contains("stage passed", game.Show());
                // StageList[1] is stage 2 of the first level in each difficulty's list; the Hard
                // pass unlocks it at Hard only.
                Assert.True(save.hardLevelsValues[0].StageList[1].IsUnlocked);
                Assert.False(save.normalLevelsValues[0].StageList[1].IsUnlocked);
            }
        }
    }
}
