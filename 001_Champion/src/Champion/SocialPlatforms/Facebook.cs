/*
 * Handles Facebook login, profile, friends, invites and sharing through the Facebook Unity SDK.
 * Several entry points first initialise the SDK and then call themselves again from the init
 * callback. Authenticate logs in with read permissions and records login history. It then fetches
 * the profile picture URL and any deferred app-link inviter before it answers.
 * SendRequestLoginFacebook later sends that inviter to the game server, and UpdateProfileUrl
 * copies the cached picture URL to the server profile.
 */
using TelteRex;
using static MaldivesNative;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using TelteRex.LitJson;
using TelteRex.Util;
using Champion.SocialPlatforms;
using Evdebex.GameAuth;
using System;
using System.Collections.Specialized;
using System.Text.RegularExpressions;
using Evdebex.Xml;
using Evdebex.GameCustomData;

namespace Champion.SocialPlatforms
{

    public class Facebook : ISocialPlatform
    {
        private static readonly string loginHistoryKey = "Auth/Social/Facebook/HasLoginHistory";

        private static SocialService.OnUpdateProfileUrl cll; //OnUpdateProfileUrl 델리게이트 설정

        // 설치후 일정 시간이상 경과되어야 공유 강제 보상
        public static float ShareTimeOutSeconds {
            get {
                int res = (int)(BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetIntValue("SHARE_REWARD_FORCE_TIME"));
                return res;
            }
        }

        /// <summary>
        /// Set by GetProfileData only when its Graph request succeeds, and cleared by SignOut.
        /// While it is empty, GetProfileData queries again.
        /// </summary>
        public string profileImageUrl {
            get; private set;
        }

        #region ISocialPlatform Member

        public PlatformType platformType
		{
			get {
				return PlatformType.Facebook;
			}
		}

		public bool authenticated
		{
			get {
				return (FB.IsInitialized && FB.IsLoggedIn);
			}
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

        public string inviter {
            get; private set;
        }

        private static void SaveLoginHistory()
		{
			CommonUtil.SetBool(loginHistoryKey, true);
		}

		private static void ResetLoginHistory()
		{
			CommonUtil.DeleteKey(loginHistoryKey);
		}

		/// <summary>
		/// True only when the key exists and holds true. Authenticate sets it after each successful
		/// login and deletes it after a failed one.
		/// </summary>
		public static bool HasLoginHistory()
		{
			if (!CommonUtil.HasKey(loginHistoryKey)) {
				return false;
			}

			return CommonUtil.GetBool(loginHistoryKey, false);
		}

		public void Authenticate(System.Action<bool, string> callback)
		{
            // When the SDK is not ready, this initialises it, activates the app and re-enters
            // Authenticate from the init callback, so the steps below run only after
            // initialisation.
            if (!FB.IsInitialized)
            {
                FB.Init(
                    () =>
                    {
                        FB.ActivateApp();
                        Authenticate(callback);
                    }
                );
                return;
            }

            // An existing session is reported as success without asking for permissions again.
            if (FB.IsLoggedIn && callback != null) {
                callback(true, null);

                return;
			}

			var permissions = new List<string>() {
				"public_profile",
				"email",
				"user_friends"
            };

            // Success is read from FB.IsLoggedIn after the dialog rather than from the result. On
            // success the picture URL and the inviter are loaded before the caller is told, so
            // inviter is ready when SendRequestLoginFacebook runs.
            FB.LogInWithReadPermissions(permissions, 
				(result) => {
                var success = FB.IsLoggedIn;
                
                if (success) {
					SaveLoginHistory();

					GetProfileData(() => {
						// 딥링크 정보 획득 콜백은 FB.Init() 직후에 호출하면 안되고
						// FB.Init()이나 FB.Login() 이후에 호출해 주어야 한다고
						// https://developers.facebook.com/docs/unity/reference/current/FB.Mobile.FetchDeferredAppLinkData 에 명시되어 있다.
                        FetchDeferredAppLinkData(() => {
                            var error = result.Error;
							if (callback != null) {
								callback(success, error);
							}
						});
					}
                    );
                } else {
					ResetLoginHistory();

                    var error = result.Error;
					if (callback != null) {
						callback(success, error);
					}
				}
			});
		}

		public void GetProfileData(System.Action callback, bool updateUrl = false)
		{
			// A cached URL returns at once unless updateUrl forces a refresh.
			if (!updateUrl && !string.IsNullOrEmpty(profileImageUrl)) {
				if (callback != null) {
					callback();
				}

				return;
			}

			var picPath = "?fields=picture.width(120).height(120)";

            var path = "/me" + picPath;

			// The callback runs whether or not the request fails, and a failed request keeps the
			// previous URL.
			FB.API(path, HttpMethod.GET, (result) => {
				if (string.IsNullOrEmpty(result.Error)) {
					profileImageUrl = GraphUtil.DeserializePictureURL(result.RawResult);
				}

				if (callback != null) {
					callback();
				}
			});
		}

        /// <summary>
        /// Stores the inviter query parameter of a deferred app link. For example, a target URL
        /// ending in ?inviter=42 sets inviter to "42". With no link or an empty URL, inviter keeps
        /// its previous value.
        /// </summary>
        private void FetchDeferredAppLinkData(System.Action callback) {
			FB.Mobile.FetchDeferredAppLinkData(delegate (IAppLinkResult result) {
				if (result != null) {
					var targetUrl = result.TargetUrl;
					if (!string.IsNullOrEmpty(targetUrl)) {
						var uri = new System.Uri( targetUrl );
						var queries = ParseQueryString(uri.Query);

						inviter = queries.Get("inviter");
					}
				}

				if (callback != null) {
					callback();
				}
			});
		}

		private static NameValueCollection ParseQueryString(string s)
		{
			NameValueCollection nvc = new NameValueCollection();
        
			// remove anything other than query string from url
			if (s.Contains("?")) {
				s = s.Substring(s.IndexOf('?') + 1);
			}

			// Splits on '&' and then on '='. A part that does not split into exactly two pieces is
			// stored under its first piece with an empty value, so "a=1&b&c=2=3" gives a=1, b=""
			// and c="". An empty query adds one entry whose key and value are both empty. Values
			// are not URL-decoded.
			foreach (string vp in Regex.Split(s, "&")) {
				string[] singlePair = Regex.Split(vp, "=");
				if (singlePair.Length == 2) {
					nvc.Add(singlePair[0], singlePair[1]);
				} else {
					nvc.Add(singlePair[0], string.Empty);
				}
			}

			return nvc;
		}

        public static void UpdateProfileUrl() {
			var platform = CustomSocial.Get(PlatformType.Facebook);

			// Acts only when the player is logged in to the game service and has a linked Facebook
			// account.
			if (!GameService.isLogin || !GameService.IsLinked(PlatformType.Facebook)) {
				return;
			}

			var profileUrl = (platform as Facebook).profileImageUrl;
			// The server is called only when the cached URL differs from the stored thumbnail, and
			// the local profile is refreshed from the reply only on success.
			if (MonoSingleton<PCDataManager>.instance.ThumbnailUrl != profileUrl) {
				SocialService.UpdateProfileUrl(profileUrl, (MaldivesResult result, JsonData json) => {
					if (result.isSuccess) {
						MonoSingleton<PCDataManager>.instance.RefreshProfile(json, true);
					}

				});
			}
		}

		public static void SendRequestLoginFacebook(System.Action callback = null)
		{
            ISocialPlatform platform = CustomSocial.Get(Evdebex.GameAuth.PlatformType.Facebook);

            var inviter = (platform as Champion.SocialPlatforms.Facebook).inviter;

            // A null inviter is sent as an empty string. The caller's callback runs before
            // UpdateProfileUrl, and both run whatever the server result is.
            SocialService.LoginFacebook(FBManager.GetPlayerId(), string.IsNullOrEmpty(inviter) ? string.Empty : inviter, (result) => {

				if (callback != null) {
					callback();
				}

				UpdateProfileUrl();
			});
		}

		public void SignOut()
		{
			// Clearing the cached URL makes the next GetProfileData call query again.
			profileImageUrl = null;
			FB.LogOut();
		}

		public Evdebex.GameAuth.PlatformInfo GetPlatformInfo()
		{
			var result = new Evdebex.GameAuth.PlatformInfo();
			result.PlatformType = platformType;
			// The id and token come from the current access token and are set only while logged
			// in. Otherwise only the platform type is filled.
			if (authenticated) {
				var token = AccessToken.CurrentAccessToken;
				if (token != null) {
					result.PlatformId = token.UserId;
					result.PlatformToken = token.TokenString;
				}
				if (!string.IsNullOrEmpty(profileImageUrl)) {
					result.ProfileImgUrl = profileImageUrl;
				}
			}

			return result;
		}

		private bool CheckPermission(string permission)
		{
			// Returns false when there is no access token or no permission list.
			if (AccessToken.CurrentAccessToken != null && AccessToken.CurrentAccessToken.Permissions != null) {
				return AccessToken.CurrentAccessToken.Permissions.Contains(permission);
			}

			return false;
		}

		//https://developers.facebook.com/docs/facebook-login/permissions/v2.5?locale=ko_KR
		private static string PublishPermission{
			get{
				return "publish_actions";
			}
		}
		#endregion

		#region Social

		//https://developers.facebook.com/docs/games/services/gamerequests

		public void LoadFriends(System.Action<bool> callback)
		{
			// Fails at once when not logged in.
			if (!authenticated) {
				if (callback != null) {
					callback(false);
				}

				return;
			}

			var fieldsToRetrieve = string.Format("fields=id,middle_name,first_name,last_name,name,picture");
			var path = string.Format("/me/friends?" + fieldsToRetrieve);

			FB.API(path, HttpMethod.GET, (result) => {
				var success = CheckSuccess(result);
				if (success) {
					object data = null;
					result.ResultDictionary.TryGetValue("data", out data);

					// Friends is replaced by a new array only when data is present. If data is
					// missing, the previous array stays and success is still reported.
					if (data != null) {
						var dataList = (List<object>)data;
						friends = new IUserProfile[dataList.Count];

						for (int i = 0; i < dataList.Count; i++)
						{
							var profile = new FacebookUserProfile();
							profile.Deserialize(dataList[i]);
							friends[i] = profile;
						}
					}
				}

				if (callback != null) {
					callback(success);
				}
			});
		}

		public void Invite(System.Action<bool, List<string>> callback)
		{
			if (!authenticated) {
				if (callback != null) {
					callback(false, null);
				}

				return;
			}

            string url = BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetStringValue("SHARE_URL_INVITE");

            // Builds the invite link from SHARE_URL_INVITE with this player's id as the inviter
            // parameter. For example, base u and id 42 give u?inviter=42, the same parameter that
            // FetchDeferredAppLinkData reads. The callback's list argument is always null.
            var appLinkUrl = new System.Uri(string.Format("{0}?inviter={1}",
                url,
				FBManager.GetPlayerId())
			);
            
			System.Uri previewImageUrl = null;

			FB.Mobile.AppInvite(appLinkUrl, previewImageUrl, (result) => {
				if (callback != null) {
					var success = CheckSuccess(result);
					callback(success, null);
				}
			});
		}

		private bool CheckSuccess(IResult result)
		{
			// A null result counts as a failure.
			return result != null && string.IsNullOrEmpty(result.Error);
		}

		public void Share(string title, string desc, string url, System.Action<bool, string> callback)
		{
            if (!FB.IsInitialized)
            {
                FB.Init(
                    () =>
                    {
                        FB.ActivateApp();
                        Share(title, desc, url, callback);
                    }
                );
                return;
            }

            // Only the URL is passed to the share dialog, and title and desc are not sent. A
            // cancelled dialog counts as a failure.
            FB.ShareLink(new Uri(url), string.Empty, string.Empty, null, (result) => {
				var success = !result.Cancelled && string.IsNullOrEmpty(result.Error);
				if (callback != null) {
					callback(success, result.Error);
				}
			});
		}

		public void Share(string title, string desc, string action, string image, string url, string hashtag, string href, System.Action<bool, string> callback)
		{
            if (!FB.IsInitialized)
            {
                FB.Init(
					() => {
						FB.ActivateApp();
						Share(title, desc, action, image, url, hashtag, href, callback);
					}
				);

                return;
            }

			// An empty image or url becomes a null Uri instead of throwing.
			var iconUrl = !string.IsNullOrEmpty(image) ? new Uri(image) : null;
            var cc = !string.IsNullOrEmpty(url) ? new Uri(url) : null;

			FB.ShareOpenGraph(cc, title, desc, action, iconUrl, hashtag, href, result => {
				var success = CheckSuccess(result);
				if (callback != null) {
					// The callback receives the post id rather than the error text.
					callback(success, result.PostId);
				}
			});
		}

		private void _Share(string title, string desc, string url, System.Action<bool, string> callback)
		{
			WWWForm wwwForm = new WWWForm();
			// Uploads the current screenshot as a PNG to the user's photos, with desc as the
			// caption.
			wwwForm.AddBinaryData("image", 
				ScreenShotManager.instance.GetShotImg().EncodeToPNG(), 
				"boxingStar.png");
			wwwForm.AddField("caption", desc);

			FB.API("me/photos", HttpMethod.POST, (result) => {
				var success = CheckSuccess(result);
				callback(success, result.Error);
			}, wwwForm);
		}

		#endregion

		#region helper

		//마이그레이션 관련 기능
		public static void GetProfileName(System.Action<string> cb){
			// Initialises the SDK and logs in as needed, re-entering itself after each step, then
			// passes the 120x120 picture URL to cb. If login or the request fails, cb is never
			// called.
			if (!FB.IsInitialized) {
				FB.Init(
					() => {
						FB.ActivateApp();
						GetProfileName(cb);
					}
				);

				return;
			}

			if (FB.IsLoggedIn == false) {
                var permissions = new List<string>() {
	                    "public_profile",
	                    "email",
	                    "user_friends"
                    };
				FB.LogInWithReadPermissions(permissions,
					(result) => {
						var success = FB.IsLoggedIn;
						if (success ) {
							GetProfileName(cb);
						}
					}
				);

				return;
			}

			var picPath = "?fields=picture.width(120).height(120)";
			var path = "/me" + picPath;

			FB.API(path, HttpMethod.GET, (res) => {
				
				if (string.IsNullOrEmpty(res.Error)) {
					cb(GraphUtil.DeserializePictureURL(res.RawResult));
				}
			});

		}
        public void OnApplicationFocus(bool focus)
        {
        }
        #endregion
    }
}
