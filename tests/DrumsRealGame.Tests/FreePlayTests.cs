/*
 * Opens level 1's song list in free play and checks three paths. An unlocked song plays its track,
 * its drums can be hit without any miss or note showing, and pause brings the list back. The back
 * key while a song is paused leaves the game at normal speed on a main menu with its buttons. A
 * locked song stays off and says which stage unlocks it.
 */
using Torvotor.DrumsRealGame.Game;
using UnityEngine;
using Xunit;

namespace DrumsRealGame.Tests
{
    public class FreePlayTests
    {
        /// <summary>
        /// Shared steps that reach level 1's song list from the start of the game.
        /// </summary>
        private static readonly string[] LevelOneSongs =
        {
            "wait 6", "tap FreePlay", "tap FreePlayLevels/LevelsContainer/Level_1/UIFreePlayButton", "wait 2"
        };

        [Fact]
        public void FreePlaySongPlaysWithFreeDrumsAndPauseReturnsToTheSongs()
        {
            using (Game game = new Game())
            {
                game.Do(LevelOneSongs);
                Assert.Contains("FreePlayPart/Lvl1Song/Text \"acoustic rock \"", game.Show());

                game.Do("tap Lvl1Song", "tap UIPlayAudioButton", "wait 1");
                Assert.True(GameManager.Instance.MidiPlayer.IsPlaying);
                Assert.Equal("Lvl1_AcousticRockTrack", GameManager.Instance.MidiPlayer.Source.clip.name);
                Assert.DoesNotContain("FreePlayPart", game.Show());
                // No notes are shown while a free-play song runs.
                Assert.DoesNotContain("note on", game.Show());

                game.Do("tap Drum_Kick");
                Assert.True(game.Host.Find("Drum_Kick/Sprite").GetComponent<Animation>().isPlaying);
                // A tap animates the drum but counts no miss.
                Assert.DoesNotContain("\"Miss\"", game.Show());

                game.Do("wait 1", "tap UIPauseButton");
                Assert.False(GameManager.Instance.MidiPlayer.IsPlaying);
                Assert.Contains("FreePlayPart/UIPlayAudioButton (tap: PlayAudio)", game.Show());
            }
        }

        [Fact]
        public void BackKeyDuringAPausedSongLeavesAMenuThatTakesTaps()
        {
            using (Game game = new Game())
            {
                game.Do(LevelOneSongs).Do("tap Lvl1Song", "tap UIPlayAudioButton", "wait 1", "tap UIPauseButton", "wait 1", "back", "wait 3");
                // Leaving a paused song with back must restore a time scale of 1 and show the main
                // menu with its Career button.
                Assert.Equal(1f, Time.timeScale);
                Assert.Contains("MainMenu/Career (tap: Career)", game.Show());
            }
        }

        [Fact]
        public void LockedSongSaysWhichStageUnlocksIt()
        {
            using (Game game = new Game())
            {
                game.Do(LevelOneSongs).Do("tap Lvl2Song");
                Assert.Contains("InfoPart/Text \"Finish stage 2 to unlock this song\"", game.Show());
                Assert.Contains("Lvl2Song [off]", game.Show());
            }
        }
    }
}
