// Stand-in for Google Play Games' PlayGamesPlatform: signs in at once, no server; screens print what they would show.
using System;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        private static PlayGamesPlatform instance;

        private readonly LocalUser user = new LocalUser();

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PlayGamesPlatform();
                }
                return instance;
            }
        }

        // A new, signed-out instance with this configuration.
        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            // The configuration is ignored here, while the real InitializeInstance builds its Play
            // Games client from it.
            instance = new PlayGamesPlatform();
        }

        // Makes the instance the active social platform.
        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser
        {
            get { return user; }
        }

        public bool IsAuthenticated()
        {
            return user.authenticated;
        }

        public void SignOut()
        {
            user.SignOut();
        }

        public void ReportProgress(string achievementId, double progress, Action<bool> callback)
        {
            if (callback != null)
            {
                callback(user.authenticated);
            }
        }

        /// <summary>
        /// The callback gets only the sign-in state, while the real ReportScore submits the score
        /// to the leaderboard and reports whether that worked.
        /// </summary>
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (callback != null)
            {
                callback(user.authenticated);
            }
        }

        public void ShowLeaderboardUI(string leaderboardId)
        {
            if (user.authenticated)
            {
                Engine.Out.WriteLine("leaderboard " + leaderboardId);
            }
        }

        public void ShowAchievementsUI()
        {
            if (user.authenticated)
            {
                Engine.Out.WriteLine("achievements");
            }
        }

        private class LocalUser : ILocalUser
        {
            private bool signedIn;

            public bool authenticated
            {
                get { return signedIn; }
            }

            public void Authenticate(Action<bool> callback)
            {
                signedIn = true;
                if (callback != null)
                {
                    callback(true);
                }
            }

            public void SignOut()
            {
                signedIn = false;
            }
        }
    }
}
