// Stand-in for the engine's social platform API (UnityEngine.Social, UnityEngine.SocialPlatforms). There is no
// platform service here: the local user is never authenticated and sign-in reports failure.
using System;

namespace UnityEngine.SocialPlatforms
{
    public enum UserState { Online, OnlineAndAway, OnlineAndBusy, Offline, Playing }

    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
        bool isFriend { get; }
        UserState state { get; }
        Texture2D image { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
        void Authenticate(Action<bool, string> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
    }

    // The platform used when no other is activated.
    public class Local : ISocialPlatform
    {
        private class User : ILocalUser
        {
            public string userName { get { return "Local"; } }
            public string id { get { return "0"; } }
            public bool isFriend { get { return false; } }
            public UserState state { get { return UserState.Offline; } }
            public Texture2D image { get { return null; } }
            public bool authenticated { get { return false; } }
            public void Authenticate(Action<bool, string> callback)
            {
                if (callback != null) callback(false, "no social platform");
            }
        }
        private readonly User user = new User();
        public ILocalUser localUser { get { return user; } }
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        private static ISocialPlatform active = new Local();
        public static ISocialPlatform Active
        {
            get { return active; }
            set { active = value ?? new Local(); }
        }
        public static ILocalUser localUser { get { return Active.localUser; } }
    }

    // The platform's own achievements and leaderboard screens. There is no screen to show them on, so these do
    // nothing for any platform (extension methods, so that platforms written elsewhere need not declare them).
    public static class SocialPlatformScreens
    {
        public static void ShowAchievementsUI(this ISocialPlatform platform) { }
        public static void ShowLeaderboardUI(this ISocialPlatform platform) { }
    }
}
