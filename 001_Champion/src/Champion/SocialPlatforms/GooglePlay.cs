/*
 * Handles Google Play Games login through Unity's Social API. Authenticate checks Play services
 * first and logs two user actions. It installs and activates the Play Games platform only when
 * that platform is not already the active Social platform. It then hands the caller's callback to
 * localUser.Authenticate. GetPlatformInfo adds the user id and server auth code when signed in.
 * Friends, invites and sharing throw NotSupportedException.
 */
using TelteRex;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using static MaldivesNative;
using GooglePlayGames.BasicApi;
using Champion.SocialPlatforms;
using Evdebex.GameAuth;

namespace Champion.SocialPlatforms
{
	public class GooglePlay : ISocialPlatform
	{
		#region ISocialPlatform Member

		public GooglePlay()
		{
		}

		public Evdebex.GameAuth.PlatformType platformType
		{
			get {
				return Evdebex.GameAuth.PlatformType.GooglePlay;
			}
		}

		public bool authenticated
		{
			get { return Social.localUser.authenticated; }
		}

		public bool available
		{
			get {
				return true;
			}
		}

		public IUserProfile[] friends
		{
			get; private set;
		}

		public void Authenticate(System.Action<bool, string> callback)
		{
			// Stops with an error message before any platform setup when Play services are
			// missing.
			if (!Android.CheckGooglePlayService(true)) {
				if (callback != null) {
					callback(false, "Google Play Service Not Available.");
				}

				return;
			}

			LogManager.instance.UserAction(LogBase.ActionName.GOOGLE_PLAY_CHECK, new string[0] { });

            var playGamesPlatform = Social.Active as PlayGamesPlatform;
            if (playGamesPlatform == null) {
				// Requests a server auth code without forcing a refresh, and an ID token.
				// GetPlatformInfo later reads that server auth code.
				var config = new PlayGamesClientConfiguration.Builder()
					.RequestServerAuthCode(false)
					.RequestIdToken()
					.Build();

				PlayGamesPlatform.InitializeInstance(config);
				PlayGamesPlatform.Activate();
			}
			LogManager.instance.UserAction(LogBase.ActionName.GOOGLE_PLAY_INIT, new string[0] { });
			// The callback is passed straight through, so it receives Social's own success flag
			// and error text.
			Social.localUser.Authenticate(callback);
		}

		public void SignOut()
		{
			PlayGamesPlatform.Instance.SignOut();
		}

		public Evdebex.GameAuth.PlatformInfo GetPlatformInfo()
		{
			var result = new Evdebex.GameAuth.PlatformInfo();
			result.PlatformType = platformType;
			if (authenticated) {
				result.PlatformId = PlayGamesPlatform.Instance.GetUserId();
				result.PlatformToken = PlayGamesPlatform.Instance.GetServerAuthCode();
			}

			return result;
		}

		public void LoadFriends(System.Action<bool> callback)
		{
			throw new System.NotSupportedException("use facebook instead");
		}

		public void Invite(System.Action<bool, List<string>> callback)
		{
			throw new System.NotSupportedException("use facebook instead");
		}

        public void Share(string title, string desc, string url, System.Action<bool, string> callback)
		{
			throw new System.NotSupportedException("use facebook instead");
		}

		public void Share(string title, string desc, string action, string image, string url, string hashtag, string href, System.Action<bool, string> callback)
		{
			throw new System.NotSupportedException("use facebook instead");
		}

        public void OnApplicationFocus(bool focus)
        {
        }

        #endregion
    }
}
