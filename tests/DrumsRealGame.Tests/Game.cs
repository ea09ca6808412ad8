using System;
using System.IO;
using Player;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DrumsRealGame.Tests
{
    /// <summary>
    /// The host as a player drives it, with its printed lines kept; each test gets a fresh game.
    /// </summary>
    public sealed class Game : IDisposable
    {
        private readonly StringWriter output = new StringWriter();
        /// <summary>
        /// True only when this game made its own prefs file; a file passed in is left for the
        /// caller.
        /// </summary>
        private readonly bool ownsPrefs;

        /// <summary>From the start to career Normal, level 1, stage 1, with the bonus part closed: the notes start to fall.</summary>
        public static readonly string[] StartStageOne =
        {
            "wait 6", "tap Career", "wait 1", "tap Normal", "wait 1", "tap Level_1/Stages/Stage1", "wait 3", "tap UICloseBonusButton"
        };

        /// <summary>After StartStageOne: each of stage 1's eight notes hit as it reaches its target, then the end popup.</summary>
        public static readonly string[] PerfectStageOne =
        {
            "wait 3.4", "tap Drum_SnareDrum", "wait 0.9833", "tap Drum_HiHat", "wait 0.9833", "tap Drum_Kick", "wait 0.9833", "tap Drum_Tom",
            "wait 0.9833", "tap Drum_SnareDrum", "wait 0.9833", "tap Crash", "wait 0.9833", "tap Drum_Kick", "wait 0.9833", "tap Drum_HiHat", "wait 5"
        };

        /// <summary>
        /// Pass an existing prefs file to restart on saved progress; a test that needs another
        /// random run, such as the rate-us popup, passes its own seed.
        /// </summary>
        public Game(string prefsFile = null, int seed = 2)
        {
            ownsPrefs = prefsFile == null;
            PrefsFile = prefsFile ?? NewPrefsFile();
            Host = new Host(PrefsFile, seed, output);
        }

        public Host Host { get; }

        /// <summary>A new PlayerPrefs file name; a test that restarts on it deletes it itself.</summary>
        public static string NewPrefsFile()
        {
            // A GUID in the name keeps each game's prefs apart in the shared temp folder.
            return Path.Combine(Path.GetTempPath(), "drums-" + Guid.NewGuid().ToString("N") + ".prefs.xml");
        }

        public string PrefsFile { get; }

        /// <summary>What the host printed so far (open URL lines and the like).</summary>
        public string Output
        {
            get { return output.ToString(); }
        }

        /// <summary>
        /// Runs the commands in order and returns this game, so calls chain.
        /// </summary>
        public Game Do(params string[] commands)
        {
            foreach (string command in commands)
            {
                Host.Execute(command);
            }
            return this;
        }

        public string Show()
        {
            return Host.Show();
        }

        public void Dispose()
        {
            // Any engine error logged during the test fails it here. Engine.Errors,
            // GameManager.Instance and the active scene are static, which is why parallel tests
            // are off for the assembly.
            Assert.Empty(Engine.Errors);
            if (ownsPrefs && File.Exists(PrefsFile))
            {
                File.Delete(PrefsFile);
            }
        }
    }
}
