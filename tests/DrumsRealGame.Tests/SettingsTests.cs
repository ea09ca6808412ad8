/*
 * Drives the game through text commands to check the settings screen: sliders set the audio mixer,
 * toggles switch features and the menu music, the no-ads button goes through the store, and bad or
 * short saved data falls back. Tests that check saving run two Game instances in turn on one prefs
 * file, so the second acts as a restart that reads what the first wrote, and their finally blocks
 * delete that file. NewPrefsFile writes saved data into the prefs file in the XML shape the game
 * saves.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Torvotor.Audio;
using Torvotor.DrumsRealGame.Game;
using UnityEngine;
using Xunit;
using static Torvotor.DrumsRealGame.Game.Settings;

namespace DrumsRealGame.Tests
{
    public class SettingsTests
    {
        // The order of Settings.SettingsValuesNames: Vibrations, DrumsVolume, AudioVolume, DisableAds,
        // Headphones, Effects, EffectsVolume, RateUs, MenuMusic.
        private static readonly string[] Defaults = { "false", "1", "1", "false", "true", "true", "1", "true", "true" };

        [Fact]
        public void SlidersReachTheMixerAndAreSaved()
        {
            // A fresh prefs file with no Settings entry, shared by both games below.
            string prefs = NewPrefsFile();
            try
            {
                using (Game game = new Game(prefs))
                {
                    // The six-second wait takes the game past the splash screen to the main menu,
                    // where the settings button exists.
                    game.Do("wait 6", "tap UISettingsButton", "slide AudioSlider 0.2", "slide DrumsSlider 0.5", "slide EffectSlider 0");

                    // Slider 0.2 is expected to give -12 on the exposed mixer parameter, 0.5 to
                    // give -7.5 and 0 to give -80; the third argument compares to three decimal
                    // places.
                    Assert.Equal(-12f, Mixer("MusicVolume"), 3);
                    Assert.Equal(-7.5f, Mixer("DrumsVolume"), 3);
                    Assert.Equal(-80f, Mixer("EffectVolume"), 3);
                }
                // A second game on the same file acts as a restart, so the slider positions and
                // mixer level below must come from what the first game saved.
                using (Game game = new Game(prefs))
                {
                    game.Do("wait 6", "tap UISettingsButton");

                    string shown = game.Show();
                    Assert.Contains("AudioSlider slider 0.2", shown);
                    Assert.Contains("DrumsSlider slider 0.5", shown);
                    // Dropping carriage returns and requiring a newline makes the match end at the
                    // value; without the newline, "slider 0" would also match a line reading 0.2
                    // or 0.5.
                    Assert.Contains("EffectSlider slider 0\n", shown.Replace("\r", ""));
                    Assert.Equal(-12f, Mixer("MusicVolume"), 3);
                }
            }
            finally
            {
                File.Delete(prefs);
            }
        }

        [Fact]
        public void TogglesSwitchStopTheMenuMusicAndAreSaved()
        {
            string prefs = NewPrefsFile();
            try
            {
                using (Game game = new Game(prefs))
                {
                    // Each tap flips one toggle away from its default, and the wait gives the menu
                    // music time to stop before it is checked.
                    game.Do("wait 6", "tap UISettingsButton", "tap Vibrations", "tap Effects", "tap MenuMusic", "wait 1.5");

                    Assert.Contains("Vibrations [on]", game.Show());
                    Assert.False(Music().isPlaying);
                }
                using (Game game = new Game(prefs))
                {
                    game.Do("wait 6", "tap UISettingsButton");

                    string shown = game.Show();
                    Assert.Contains("Vibrations [on]", shown);
                    Assert.Contains("Effects [off]", shown);
                    Assert.Contains("MenuMusic [off]", shown);
                    // The saved MenuMusic off keeps the music silent after the restart too.
                    Assert.False(Music().isPlaying);
                }
            }
            finally
            {
                File.Delete(prefs);
            }
        }

        [Fact]
        public void NoAdsIsUnpaidAtTheStoreAndOnlyAPaymentRemovesTheAds()
        {
            using (Game game = new Game())
            {
                game.Do("wait 6");
                string asked = null;
                // Subscribed before the tap, so a purchase the store does not complete records
                // which product was asked for.
                GameManager.Instance.PurchasingManager.PurchaseFail += product => asked = product.ID;

                game.Do("tap UISettingsButton", "tap UIAdsButton");

                Assert.Equal("noads", asked);
                Assert.False(Settings.Instance.GetBoolValue(SettingsValuesNames.DisableAds));
                Assert.Contains("UIAdsButton (tap: Ads)", game.Show());

                // Marking the product paid flips DisableAds to true and removes the ads button
                // from the shown screen.
                GameManager.Instance.PurchasingManager.MarkPaid("noads");
                Assert.True(Settings.Instance.GetBoolValue(SettingsValuesNames.DisableAds));
                Assert.DoesNotContain("UIAdsButton", game.Show());
            }
        }

        [Fact]
        public void AStartWithoutSavedSettingsUsesTheDefaults()
        {
            using (Game game = new Game())
            {
                game.Do("wait 6", "tap UISettingsButton");

                string shown = game.Show();
                Assert.Contains("AudioSlider slider 1", shown);
                Assert.Contains("Vibrations [off]", shown);
                Assert.Contains("Effects [on]", shown);
                Assert.Contains("MenuMusic [on]", shown);
                Assert.Equal(0f, Mixer("MusicVolume"), 3);
                // The stored values are strings in SettingsValuesNames order, so the whole array
                // is compared with Defaults.
                Assert.Equal(Defaults, Settings.Instance.values);
            }
        }

        [Fact]
        public void AnUnreadableVolumeResetsEverySettingToItsDefault()
        {
            // "loud" sits in the DrumsVolume slot, and Vibrations true, AudioVolume 0.2 and
            // MenuMusic false differ from their defaults, so finding them at defaults shows the
            // whole set was reset.
            string prefs = NewPrefsFile("true", "loud", "0.2", "false", "true", "false", "0.3", "true", "false");
            try
            {
                using (Game game = new Game(prefs))
                {
                    game.Do("wait 6", "tap UISettingsButton");

                    string shown = game.Show();
                    Assert.Contains("AudioSlider slider 1", shown);
                    Assert.Contains("Vibrations [off]", shown);
                    Assert.Contains("MenuMusic [on]", shown);
                    Assert.Equal(0f, Mixer("MusicVolume"), 3);
                    Assert.Equal(Defaults, Settings.Instance.values);
                }
            }
            finally
            {
                File.Delete(prefs);
            }
        }

        [Fact]
        public void AnUnreadableToggleReadsAsOffAndKeepsTheOtherSettings()
        {
            // Only Vibrations holds an unreadable value; AudioVolume 0.2 must survive and give -12
            // on the mixer, as in the slider test.
            string prefs = NewPrefsFile("yes", "1", "0.2", "false", "true", "true", "1", "true", "true");
            try
            {
                using (Game game = new Game(prefs))
                {
                    game.Do("wait 6", "tap UISettingsButton");

                    string shown = game.Show();
                    Assert.Contains("Vibrations [off]", shown);
                    Assert.Contains("AudioSlider slider 0.2", shown);
                    Assert.Equal(-12f, Mixer("MusicVolume"), 3);
                    // The raw "yes" stays in the stored values and is only read as off.
                    Assert.Equal("yes", Settings.Instance.values[(int)SettingsValuesNames.Vibrations]);
                }
            }
            finally
            {
                File.Delete(prefs);
            }
        }

        [Fact]
        public void MenuMusicSwitchedBackOnPlaysAtTheMusicVolume()
        {
            using (Game game = new Game())
            {
                // The volume is lowered to 0.2 while the music plays, then the music is switched
                // off and back on, with a wait after each toggle.
                game.Do("wait 6", "tap UISettingsButton", "slide AudioSlider 0.2", "tap MenuMusic", "wait 1.5", "tap MenuMusic", "wait 1.5");

                Assert.True(Music().isPlaying);
                // Unlike the mixer parameter checked elsewhere, the source volume is expected to
                // equal the slider value, 0.2.
                Assert.Equal(0.2f, Music().volume, 3);
            }
        }

        [Fact]
        public void SettingsSavedWithFewerEntriesResetToTheDefaults()
        {
            // Eight entries, one short of the nine SettingsValuesNames, with the MenuMusic slot
            // missing.
            string prefs = NewPrefsFile("true", "1", "0.2", "false", "true", "false", "0.3", "true");
            try
            {
                using (Game game = new Game(prefs))
                {
                    game.Do("wait 6", "tap UISettingsButton");

                    Assert.Contains("MenuMusic [on]", game.Show());
                    // MenuMusic back at its default of true means the menu music plays.
                    Assert.True(Music().isPlaying);
                    Assert.Equal(Defaults, Settings.Instance.values);
                }
            }
            finally
            {
                File.Delete(prefs);
            }
        }

        private static float Mixer(string name)
        {
            // Asserting on GetFloat fails the test when the mixer has no exposed parameter of that
            // name, instead of going on with an unset value.
            Assert.True(AudioManager.Instance.audioMixer.GetFloat(name, out float value));
            return value;
        }

        private static AudioSource Music()
        {
            return AudioManager.Instance.GetAudioSource(AudioSourceNames.Music);
        }

        // A prefs file path; with values, the file holds a "Settings" string as the game saves it.
        private static string NewPrefsFile(params string[] values)
        {
            // Game.NewPrefsFile supplies the path; with no values nothing is written, which gives
            // a start without saved settings.
            string path = Game.NewPrefsFile();
            if (values.Length > 0)
            {
                // The Settings element is turned into text and stored as the value of a string
                // entry keyed Settings, so the saved document holds XML nested as escaped text.
                XElement settings = new XElement("Settings",
                    new XElement("values", values.Select(v => new XElement("string", v))),
                    new XElement("lowMemory", "false"));
                new XDocument(new XElement("prefs",
                    new XElement("string", new XAttribute("key", "Settings"), settings.ToString()))).Save(path);
            }
            return path;
        }
    }
}
