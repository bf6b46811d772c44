/*
 * Handles Game Center login through Unity's Social API. available starts true, drops to false
 * after a failed Authenticate, and returns to true on a focus change once the user is
 * authenticated. A native access-token callback stores the token statically and completes
 * authenticateCallback when one is stored. GetPlatformInfo parses that token as JSON. Friends,
 * invites and sharing throw NotSupportedException.
 */
using AOT;
using TelteRex;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using System.Security.Cryptography;
using System;
using TelteRex.LitJson;
using static MaldivesNative;
using Champion.SocialPlatforms;
using Evdebex.GameAuth;

namespace Champion.SocialPlatforms
{
	public class GameCenter : ISocialPlatform
	{

		private bool _available = true;

		public GameCenter()
		{
		
		}

		#region ISocialPlatform Member
		public Evdebex.GameAuth.PlatformType platformType
		{
			get {
				return Evdebex.GameAuth.PlatformType.GameCenter; 
			}
		}

		public bool authenticated
		{
			get { return Social.localUser.authenticated; }
		}

		public bool available
		{
			get {
				return _available;
			}

			private set {
				_available = value;
			}
		}

		public IUserProfile[] friends
		{
			get; private set;
		}

		private delegate void DelegateCallbackFunction(string result);
	
		private static string accessToken;
		/// <summary>
		/// Marked as a native callback for AOT builds. An empty token reports failure with "no
		/// access token". The stored callback is cleared after use, so it fires only once per
		/// assignment.
		/// </summary>
		[MonoPInvokeCallback(typeof(DelegateCallbackFunction))]
		private static void DelegateGetAccessToken(string token)
		{
			accessToken = token;

			if (authenticateCallback != null) {
				var success = !string.IsNullOrEmpty(accessToken);
				var error = success ? string.Empty : "no access token";

				authenticateCallback(success, error);

				authenticateCallback = null;
			}
		}

		private static System.Action<bool, string> authenticateCallback;
		public void Authenticate(System.Action<bool, string> callback)
		{
            if (authenticated)
            {
                OnAuthenticated(callback);
                return;
            }

            // The attempt counts as a success if either the callback or localUser reports
            // authentication. On failure, available is cleared so that CustomSocial.IsAvailable
            // returns false.
            Social.localUser.Authenticate((bool success, string error) =>
            {
                var result = success || authenticated;
                if (!result)
                {
                    available = false;
                    if (callback != null)
                    {
                        callback(result, error);
                        return;
                    }
                }

				OnAuthenticated(callback);
            });
		}

		private void OnAuthenticated(System.Action<bool, string> callback)
		{
		}

		public void SignOut()
		{

		}

		public Evdebex.GameAuth.PlatformInfo GetPlatformInfo()
		{
			var result = new Evdebex.GameAuth.PlatformInfo {
				PlatformType = Evdebex.GameAuth.PlatformType.GameCenter
			};

			if (authenticated) {
				result.PlatformId = Social.localUser.id;

				if (!string.IsNullOrEmpty(accessToken)) {
					// The stored token must be JSON that maps onto GameCenterAuth.
					result.gamecenter = JsonMapper.ToObject<GameCenterAuth>(accessToken);
				}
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

        public void OnApplicationFocus(bool focus) {
            // Restores available once the user is authenticated. This line never clears it.
            available |= authenticated;
        }

		#endregion
	}
}
