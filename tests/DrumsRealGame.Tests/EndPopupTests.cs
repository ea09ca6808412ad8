/*
 * Checks where each Next or stage choice on the end-of-stage popup leads. Next after stage one
 * starts stage two in the same level. Next after level one's stage 5 unlocks and loads level two.
 * Next after the last stage of the last level passes through an end-game screen to the main menu,
 * from which a level must still load. Two tests reach the popup through Game.StartStageOne and
 * Game.PerfectStageOne. The other two set up progress first and then play with Drummer.Perfect.
 */
using Torvotor.DrumsRealGame.Game;
using UnityEngine.SceneManagement;
using Xunit;

namespace DrumsRealGame.Tests
{
    public class EndPopupTests
    {
        [Fact]
        public void NextPlaysTheNextStage()
        {
            using (Game game = new Game())
            {
                game.Do(Game.StartStageOne).Do(Game.PerfectStageOne).Do("tap Next", "wait 3");
                string shown = game.Show();
                // The popup is gone and stage two is running, with its part label and a note
                // already on the hi-hat.
                Assert.DoesNotContain("\"stage passed\"", shown);
                Assert.Contains("PartText \"Part 2\"", shown);
                Assert.Contains("note on Drum_HiHat distance 0.00", shown);
            }
        }

        [Fact]
        public void StageFivePassedOpensTheNextLevelAndNextLoadsIt()
        {
            using (Game game = new Game())
            {
                game.Do("wait 6");
                // Called before the career menu is opened, so the stage list it shows already
                // reflects this progress and stage 5 can be tapped.
                Drummer.UnlockLevelOneStages();
                game.Do("tap Career", "wait 1", "tap Normal", "wait 1", "tap Level_1/Stages/Stage5", "wait 3", "tap UICloseBonusButton");
                game.Play(42f, Drummer.Perfect);

                SaveGame save = GameManager.Instance.SaveGame;
                Assert.Contains("\"stage passed\"", game.Show());
                // Passing level 1's stage 5 must unlock level 2 at stage 1, keep level 1's last
                // unlocked stage at 5 and count one completed level.
                Assert.Equal(2, save.GetLastUnlockedLevel());
                Assert.Equal(1, save.GetLastUnlockedStage(2));
                Assert.Equal(5, save.GetLastUnlockedStage(1));
                Assert.Equal(1, GameManager.Instance.PlayerGameState.completeLevelsCount);

                game.Do("tap Next", "wait 3");
                // Next loads level 2's own scene at stage 1, which opens on the bonus popup.
                Assert.Equal("Level3Party", SceneManager.GetActiveScene().name);
                Assert.Equal(2, GameController.Instance.CurrentLvl);
                Assert.Equal(1, GameController.Instance.CurrentStage);
                Assert.Contains("BonusPart/UICloseBonusButton (tap: CloseBonusPart)", game.Show());
            }
        }

        [Fact]
        public void NextAfterTheLastStageOfTheLastLevelGoesToTheMainMenuWhereLevelsStillLoad()
        {
            using (Game game = new Game())
            {
                game.Do("wait 6");
                SaveGame save = GameManager.Instance.SaveGame;
                // Calls UnlockNextLevel for levels 1 to 4 and then UnlockNextStage(5) four times,
                // so that stage 5 of level 5 can be chosen from the menu.
                for (int level = 1; level <= 4; level++)
                {
                    save.UnlockNextLevel(level);
                }
                for (int stage = 2; stage <= 5; stage++)
                {
                    save.UnlockNextStage(5);
                }
                game.Do("tap Career", "wait 1", "tap Normal", "wait 1", "tap Level_5/Stages/Stage5", "wait 3", "tap UICloseBonusButton");
                game.Play(50f, Drummer.Perfect);
                // After the last stage of the last level, the end-game screen comes up with its
                // own Next button.
                Assert.Contains("EndEndGame/UIEndGameNextButton (tap: EndGameNext)", game.Show());

                game.Do("tap UIEndGameNextButton", "wait 3");
                // That button brings back the end popup showing three stars; its Next then goes to
                // the main menu and leaves CurrentLvl at 5.
                Assert.Contains("Normal/Stars stars 3 of 3", game.Show());
                game.Do("tap Next", "wait 3");
                Assert.Equal("MainMenuScene", SceneManager.GetActiveScene().name);
                Assert.Equal(5, GameController.Instance.CurrentLvl);

                // A level must still load from the menu after this, here level 1's first stage
                // into its own scene.
                game.Do("tap Career", "wait 1", "tap Normal", "wait 1", "tap Level_1/Stages/Stage1", "wait 1");
                Assert.Equal("Level1Garage", SceneManager.GetActiveScene().name);
            }
        }

        [Fact]
        public void ChooseStageThenStageTwoPlaysStageTwo()
        {
            using (Game game = new Game())
            {
                game.Do(Game.StartStageOne).Do(Game.PerfectStageOne).Do("tap ChooseStage", "wait 1");
                Assert.Contains("ChooseStagePart/Canvas/Title \"choose stage\"", game.Show());

                // Expects the same start of stage two as the Next test above.
                game.Do("tap Level_1/Stages/Stage2", "wait 3");
                string shown = game.Show();
                Assert.Contains("PartText \"Part 2\"", shown);
                Assert.Contains("note on Drum_HiHat distance 0.00", shown);
            }
        }
    }
}
