/*
 * Plays the start of stage 1 of level 1 and checks how each tap or passed note is scored: hit
 * kinds by distance, miss points, combos and miss combos, and the bonuses that change the misses
 * limit or the combo. Hit times follow PerfectStageOne: notes reach their targets at 3.4 s and
 * then every 0.9833 s, so note 3 lands at about 5.37 s and note 4 at about 6.35 s. The numbers are
 * built from Constants.Scores and Constants.GameModel, not written out.
 */
using Torvotor.DrumsRealGame.Game;
using Torvotor.DrumsRealGame.Utils;
using Xunit;

namespace DrumsRealGame.Tests
{
    public class ScoringRulesTests
    {
        // The first note (snare) reaches its target 3.4 s after the start; it falls 0.325 units each 0.1 s.
        [Theory]
        [InlineData("wait 3.4", "Perfect")]
        [InlineData("wait 3.3", "Brilliant")]
        [InlineData("wait 3.2", "Good")]
        [InlineData("wait 3.0", "Miss")]
        public void TapScoresByTheNotesDistanceFromTheTarget(string wait, string kind)
        {
            using (Game game = new Game())
            {
                // The snare is tapped early by the wait's shortfall: 3.3 s is 0.325 units above
                // the target, 3.2 s is 0.65 and 3.0 s is 1.3, which scores a Miss.
                game.Do(Game.StartStageOne).Do(wait, "tap Drum_SnareDrum");

                // Maps the kind to the points that one tap of that kind adds.
                int points = kind == "Perfect" ? Constants.Scores.PERFECT_POINTS : kind == "Brilliant" ? Constants.Scores.BRILLIANT_POINTS
                    : kind == "Good" ? Constants.Scores.GOOD_POINTS : Constants.Scores.MISS_POINTS;
                string screen = game.Show();
                Assert.Contains("Drums/Drum_SnareDrum/HitController/" + kind + " \"" + kind + "\"", screen);
                Assert.Contains("score: " + points + "\"", screen);
                // Only the Miss case adds one to the misses count.
                Assert.Contains("misses: " + (kind == "Miss" ? 1 : 0) + "\"", screen);
            }
        }

        [Fact]
        public void TapWithNoNoteComingIsNotPunished()
        {
            using (Game game = new Game())
            {
                // Crash is tapped before any note comes, so neither the score nor the misses
                // change.
                game.Do(Game.StartStageOne).Do("tap Crash");

                string screen = game.Show();
                Assert.DoesNotContain("HitController/Miss", screen);
                Assert.Contains("score: 0\"", screen);
                Assert.Contains("misses: 0\"", screen);
            }
        }

        // Notes 1-3 hit (the third lifts the combo), note 4 passes unhit (a miss), note 5 hit with the combo back at 0.
        [Fact]
        public void ThirdHitInARowAddsTheFirstComboAndAMissResetsIt()
        {
            using (Game game = new Game())
            {
                game.Do(Game.StartStageOne);
                // 5.5 s reaches notes 1 to 3, which land at 3.4, 4.38 and 5.37 s.
                game.Play(5.5f, Drummer.Perfect);
                int perfect = Constants.Scores.PERFECT_POINTS;
                int afterThree = 3 * perfect + Constants.Scores.COMBO_1;
                Assert.Contains("combo x2", game.Show());
                Assert.Contains("score: " + afterThree + "\"", game.Show());

                // Play counts notes from 1 again, so n == 1 is note 4, which is skipped; note 5,
                // at about 7.33 s, is hit before the 7.5 s mark.
                game.Play(2f, n => n == 1 ? Drummer.Skip : 0.15f);
                // The miss adds MISS_POINTS and the fifth note adds plain PERFECT_POINTS, since no
                // combo bonus is left after the miss.
                Assert.Contains("score: " + (afterThree + Constants.Scores.MISS_POINTS + perfect) + "\"", game.Show());
            }
        }

        // Notes 1-4 hit; the snare tapped while note 5 is still far above its target.
        [Fact]
        public void AMissAfterAHitOnTheSameDrumScoresTheMissPointsOnly()
        {
            using (Game game = new Game())
            {
                game.Do(Game.StartStageOne);
                // 6.6 s covers notes 1 to 4; note 5, a snare, is not due until about 7.33 s.
                game.Play(6.6f, Drummer.Perfect);
                int before = ScoreController.Score;
                game.Do("tap Drum_SnareDrum");

                Assert.Contains("Drum_SnareDrum/HitController/Miss", game.Show());
                // A tap on a drum whose note is far off is scored as a miss, with MISS_POINTS as
                // the only change.
                Assert.Equal(before + Constants.Scores.MISS_POINTS, ScoreController.Score);
            }
        }

        [Fact]
        public void ComboBoosterBonusDoublesTheCombo()
        {
            using (Game game = new Game(seed: 4))
            {
                // [..^1] drops the last command, UICloseBonusButton, so the bonus offer stays
                // open; with seed 4 it is the combo booster.
                game.Do(Game.StartStageOne[..^1]);
                Assert.Contains("\"combo booster\"", game.Show());
                game.Do("tap UIRewardedAdsButton");
                // Notes 1 to 3 are hit; note 4 is due after 5.8 s, so no miss falls within the
                // run.
                game.Play(5.8f, n => n <= 3 ? 0.15f : Drummer.Skip);

                // The third hit adds 2 × COMBO_1 instead of one COMBO_1.
                Assert.Contains("score: " + (3 * Constants.Scores.PERFECT_POINTS + 2 * Constants.Scores.COMBO_1) + "\"", game.Show());
            }
        }

        // Each note passed unhit is a miss: the fifth ends the stage (the rescue offer), unless a bonus added more.
        [Fact]
        public void ThreeBonusMissesMoveTheMissesLimit()
        {
            using (Game game = new Game(seed: 3))
            {
                game.Do(Game.StartStageOne[..^1]);
                // With seed 3 the open bonus offer is three more misses.
                Assert.Contains("\"3 more misses\"", game.Show());
                game.Do("tap UIRewardedAdsButton", "wait 8");
                string screen = game.Show();
                // By 8 s the misses count has reached the normal limit, but no rescue offer has
                // come.
                Assert.Contains("misses: " + Constants.GameModel.NORMAL_MISSES_LIMIT + "\"", screen);
                Assert.DoesNotContain("(tap: RescueAd)", screen);

                game.Do("wait 3");
                screen = game.Show();
                // Three seconds later the misses reach the limit plus SMALL_BONUS_MISSES, and only
                // then does the rescue button show.
                Assert.Contains("misses: " + (Constants.GameModel.NORMAL_MISSES_LIMIT + Constants.GameModel.SMALL_BONUS_MISSES) + "\"", screen);
                Assert.Contains("(tap: RescueAd)", screen);
            }
        }

        [Fact]
        public void StagePassedWithBonusMissesEndsPassed()
        {
            using (Game game = new Game(seed: 3))
            {
                game.Do(Game.StartStageOne[..^1]).Do("tap UIRewardedAdsButton");
                // Notes 1 to 6 pass unhit and 7 and 8 are hit: six misses, which the added misses
                // allow.
                game.Play(14f, n => n > 6 ? 0.15f : Drummer.Skip);

                string screen = game.Show();
                Assert.Contains("misses: 6\"", screen);
                Assert.Contains("stage passed", screen);
            }
        }

        [Fact]
        public void HardStageOnePlayedPerfectlyScoresHardPointsCombosAndBonuses()
        {
            using (Game game = new Game())
            {
                // Stage 1 reached through the Hard choice, played perfectly for 18 s.
                game.Do(Drummer.StartStageOne("tap Normal", "tap Hard"));
                game.Play(18f, Drummer.Perfect);

                int perfect = Constants.Scores.PERFECT_POINTS;
                // Ten Perfect hits: four with no combo bonus, four with COMBO_1 and two with
                // COMBO_2.
                int hits = 4 * perfect + 4 * (perfect + Constants.Scores.COMBO_1) + 2 * (perfect + Constants.Scores.COMBO_2);
                // The end adds the first Hard bonus and the bonus for all Perfect hits.
                int score = hits + Constants.Scores.HARD_BONUSES[0][0] + Constants.Scores.ALL_PERFECT_BONNUS;
                Assert.Contains("Score/Number \"" + score + "\"", game.Show());
            }
        }

        [Fact]
        public void ThreeMissesInARowMakeAMissCombo()
        {
            using (Game game = new Game())
            {
                game.Do(Game.StartStageOne);
                // The count from earlier runs, so the check below measures this stage's change
                // alone.
                int missCombos = GameManager.Instance.PlayerGameState.missComboCount;
                // With no tap, notes 1 to 3 all pass their targets by 5.6 s.
                game.Do("wait 5.6");

                string screen = game.Show();
                // The first two misses add MISS_POINTS each, and the third adds
                // MISS_COMBO_MULTIPLIER times MISS_POINTS.
                Assert.Contains("score: " + (2 * Constants.Scores.MISS_POINTS + Constants.Scores.MISS_COMBO_MULTIPLIER * Constants.Scores.MISS_POINTS) + "\"", screen);
                Assert.Contains("miss combo", screen);
                Assert.Equal(1, ScoreController.currentStageObject.ComboMisses);
                Assert.Equal(missCombos + 1, GameManager.Instance.PlayerGameState.missComboCount);

                game.Do("tap UIPauseButton", "tap UIStagesButton", "tap Level_1/Stages/Stage1", "wait 1");
                // Leaving and restarting the stage keeps the miss combo counted once, neither
                // adding to it nor undoing it.
                Assert.Equal(missCombos + 1, GameManager.Instance.PlayerGameState.missComboCount);
            }
        }

        [Fact]
        public void AHitBetweenMissesBreaksTheMissCombo()
        {
            using (Game game = new Game())
            {
                game.Do(Game.StartStageOne);
                // Only note 3 is hit, so notes 1, 2 and 4 are misses with the hit between them.
                game.Play(6.6f, n => n == 3 ? 0.15f : Drummer.Skip);

                Assert.Contains("score: " + (3 * Constants.Scores.MISS_POINTS + Constants.Scores.PERFECT_POINTS) + "\"", game.Show());
                Assert.Equal(3, ScoreController.Misses);
                // No three misses came in a row, so no miss combo is counted.
                Assert.Equal(0, ScoreController.currentStageObject.ComboMisses);
            }
        }

        // Stage 1 of level 1 at Normal: every case gets the level bonus; the bonus for no misses depends on the hits.
        [Theory]
        [InlineData("Perfect", "perfect bonus")]
        [InlineData("Brilliant", "no miss bonus")]
        [InlineData("Miss", "no miss bonus")]
        public void StageEndAddsTheLevelBonusAndTheNoMissBonus(string fifthNote, string bonusName)
        {
            using (Game game = new Game())
            {
                game.Do(Game.StartStageOne);
                // Every note but the fifth gets 0.15, a Perfect hit. The fifth gets 0.15 for
                // Perfect, 0.45 for Brilliant, or Drummer.Skip for a miss.
                game.Play(15f, n => n != 5 || fifthNote == "Perfect" ? 0.15f : fifthNote == "Brilliant" ? 0.45f : Drummer.Skip);

                // A Brilliant fifth note gives NO_MISS_BONUS. A missed one still shows the "no
                // miss bonus" name, but with 0 points.
                int bonus = fifthNote == "Perfect" ? Constants.Scores.ALL_PERFECT_BONNUS : fifthNote == "Brilliant" ? Constants.Scores.NO_MISS_BONUS : 0;
                string screen = game.Show();
                Assert.Contains("Bonuses \"" + bonusName + "\"", screen);
                Assert.Contains("Bonuses/Number \"" + bonus + "\"", screen);
                // The level bonus is the first Normal bonus in every case.
                Assert.Contains("LevelBonus/Number \"" + Constants.Scores.NORMAL_BONUSES[0][0] + "\"", screen);
            }
        }
    }
}
