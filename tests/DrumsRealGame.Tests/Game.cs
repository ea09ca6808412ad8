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
        private readonly bool ownsPrefs;

        public Game(string prefsFile = null, int seed = 1)
        {
            ownsPrefs = prefsFile == null;
            PrefsFile = prefsFile ?? Path.Combine(Path.GetTempPath(), "drums-" + Guid.NewGuid().ToString("N") + ".prefs.xml");
            Host = new Host(PrefsFile, seed, output);
        }

        public Host Host { get; }

        public string PrefsFile { get; }

        /// <summary>What the host printed so far (open URL lines and the like).</summary>
        public string Output
        {
            get { return output.ToString(); }
        }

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
            Assert.Empty(Engine.Errors);
            if (ownsPrefs && File.Exists(PrefsFile))
            {
                File.Delete(PrefsFile);
            }
        }
    }
}
