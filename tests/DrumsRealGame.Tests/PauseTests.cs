/*
 * Pauses stage 1 of level 1 at 2.5 s, before its first note reaches the target at 3.4 s, and
 * checks what a pause freezes and where each pause-menu button leads. A pause sets Time.timeScale
 * to 0. Play, a choice of level and the main menu button each leave it at 1 again.
 */
using Torvotor.DrumsRealGame.Game;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace DrumsRealGame.Tests
{
    public class PauseTests
    {
        [Fact]
        public void PauseStopsTheStageAndPlayCountsDownBackIntoIt()
        {
            using (Game game = new Game())
            {
                game.Do(Game.StartStageOne).Do("wait 2.5", "tap UIPauseButton");
                string paused = game.Show();
                Assert.Contains("UnPausePart/UIPlayButton (tap: Play)", paused);
                Assert.Equal(0f, Time.timeScale);
                // A second of waiting must leave the dump the same, so nothing on screen moves
                // while paused.
                game.Do("wait 1");
                Assert.Equal(paused, game.Show());

                // Play starts a countdown that reads 2 half a second in.
                game.Do("tap UIPlayButton", "wait 0.5");
                Assert.Contains("CounterDown/Object/Text \"2\"", game.Show());
                game.Do("wait 2.5");
                Assert.Equal(1f, Time.timeScale);
                // The snare note was 0.9 s of stage time from its target at the pause; three
                // seconds after Play it reads distance 0.00.
                Assert.Contains("note on Drum_SnareDrum distance 0.00", game.Show());
            }
        }

        [Fact]
        public void BackKeyPausesTheStage()
        {
            using (Game game = new Game())
            {
                // The back key during a stage pauses it, just as the pause button does.
                game.Do(Game.StartStageOne).Do("wait 2.5", "back");
                Assert.Contains("UnPausePart/UIPlayButton (tap: Play)", game.Show());
                Assert.Equal(0f, Time.timeScale);
            }
        }

        [Fact]
        public void PausedStageChoiceOfAnotherLevelLoadsThatLevel()
        {
            using (Game game = new Game())
            {
                game.Do(Game.StartStageOne).Do("wait 2.5");
                // Level 2 opens after level 1's five stages; here the game's own save unlocks it instead.
                GameManager.Instance.SaveGame.UnlockNextLevel(1);
                // Stages from the pause menu, then Next to the level 2 page, then that level's
                // first stage.
                game.Do("tap UIPauseButton", "tap UIStagesButton", "tap UINextButton", "wait 1", "tap Level_2/Stages/Stage1", "wait 1");

                // Level 2 plays in the scene named Level3Party.
                Assert.Equal("Level3Party", SceneManager.GetActiveScene().name);
                Assert.Equal(1f, Time.timeScale);
                Assert.Equal(2, GameController.Instance.CurrentLvl);
            }
        }

        [Fact]
        public void PausedMainMenuButtonGoesBackToTheMainMenu()
        {
            using (Game game = new Game())
            {
                // Leaving through the main menu button must also restore the time scale from the
                // pause's 0.
                game.Do(Game.StartStageOne).Do("wait 2.5", "tap UIPauseButton", "tap UIMainMenuButton", "wait 1");
                Assert.Equal("MainMenuScene", SceneManager.GetActiveScene().name);
                Assert.Equal(1f, Time.timeScale);
            }
        }
    }
}
