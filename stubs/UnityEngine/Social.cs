// Stand-in for Unity's Social API and its SocialPlatforms interfaces (the default platform never signs in).
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }

        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }

        void ReportScore(long score, string board, Action<bool> callback);

        void ShowAchievementsUI();
    }
}

namespace UnityEngine
{
    public static class Social
    {
        private static ISocialPlatform active;

        // The platform in use; null brings back the local one that never signs in.
        public static ISocialPlatform Active
        {
            get { return active ?? (active = new LocalPlatform()); }
            set { active = value; }
        }

        public static ILocalUser localUser
        {
            get { return Active.localUser; }
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Active.ReportScore(score, board, callback);
        }

        public static void ShowAchievementsUI()
        {
            Active.ShowAchievementsUI();
        }

        private class LocalPlatform : ISocialPlatform, ILocalUser
        {
            public ILocalUser localUser { get { return this; } }

            public bool authenticated { get { return false; } }

            /// <summary>
            /// Always fails here, while Unity's built-in local platform signs the user in and
            /// reports success.
            /// </summary>
            public void Authenticate(Action<bool> callback)
            {
                if (callback != null)
                {
                    callback(false);
                }
            }

            public void ReportScore(long score, string board, Action<bool> callback)
            {
                if (callback != null)
                {
                    callback(false);
                }
            }

            public void ShowAchievementsUI()
            {
            }
        }
    }
}
