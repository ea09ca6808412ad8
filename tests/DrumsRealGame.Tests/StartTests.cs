/*
 * Checks the first start: the splash screen gives way to the main menu after six seconds, with one
 * GameManager, the menu track playing and a Career button shown.
 */
using Torvotor.Audio;
using Torvotor.DrumsRealGame.Game;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace DrumsRealGame.Tests
{
    public class StartTests
    {
        [Fact]
        public void SplashLeadsToTheMainMenuWithOneGameManagerAndMenuMusic()
        {
            using (Game game = new Game())
            {
                Assert.Equal("SplashScreen", SceneManager.GetActiveScene().name);
                game.Do("wait 6");

                Assert.Equal("MainMenuScene", SceneManager.GetActiveScene().name);
                // Assert.Single fails if more than one GameManager exists after the scene change.
                Assert.Single(Object.FindObjectsOfType<GameManager>());
                AudioSource music = AudioManager.Instance.GetAudioSource(AudioSourceNames.Music);
                Assert.True(music.isPlaying);
                Assert.Equal("Lvl5_BustinLooseWLeadTrack", music.clip.name);
                Assert.Contains("Career (tap: Career)", game.Show());
            }
        }
    }
}
