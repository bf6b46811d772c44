// Stand-in for the Google Play Games plugin (namespaces GooglePlayGames, GooglePlayGames.BasicApi): the platform
// can be configured and activated as the engine's social platform, but there is no Play Games service here, so the
// local user is never signed in (Authenticate calls back with failure) and there is no user id or auth code.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi
{
    // What the client asks for at sign-in; nothing is asked of anyone here.
    public struct PlayGamesClientConfiguration
    {
        public class Builder
        {
            public Builder RequestServerAuthCode(bool forceRefresh) { return this; }
            public Builder RequestIdToken() { return this; }
            public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        private class LocalUser : ILocalUser
        {
            public string userName { get { return ""; } }
            public string id { get { return ""; } }
            public bool isFriend { get { return false; } }
            public UserState state { get { return UserState.Offline; } }
            public Texture2D image { get { return null; } }
            public bool authenticated { get { return false; } }

            public void Authenticate(Action<bool, string> callback)
            {
                if (callback != null) callback(false, "Google Play Games is not available");
            }
        }

        private static PlayGamesPlatform instance;
        private readonly LocalUser user = new LocalUser();

        public static PlayGamesPlatform Instance { get { return instance ?? (instance = new PlayGamesPlatform()); } }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration) { }

        // Makes Play Games the engine's active social platform.
        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser { get { return user; } }

        public void SignOut() { }

        public string GetUserId() { return null; }

        public string GetServerAuthCode() { return null; }

        // No Play Games screens exist here.
        public void ShowAchievementsUI() { }

        public void ShowLeaderboardUI() { }
    }
}
