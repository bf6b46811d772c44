/*
 * Provides a guest login that needs no external account. It always reports authenticated and
 * available, and Authenticate succeeds at once with an empty error. GetPlatformInfo starts from
 * the info held by GameService and fills in a new GUID only when no id is present. LoadFriends
 * reports success with a null friends list, and invites and sharing throw NotSupportedException.
 */
using TelteRex;
using static MaldivesNative;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using TelteRex.LitJson;
using Champion.SocialPlatforms;
using Evdebex.GameAuth;

namespace Champion.SocialPlatforms
{

    public class Guest : ISocialPlatform
    {
    	public Guest()
    	{
    	}

        #region ISocialPlatform Member

        public Evdebex.GameAuth.PlatformType platformType {
    		get {
    			return Evdebex.GameAuth.PlatformType.GUEST;
    		}
    	}
    
    	public bool authenticated
    	{
    		get { return true; }
    	}
    
    	public bool available
    	{
			get { return true; }
    	}
    
    	public IUserProfile[] friends => null;

		public void Authenticate(System.Action<bool, string> callback)
    	{
			if( callback != null ) {
				callback( true, string.Empty );
			}
    	}

        /// <summary>
        /// 로그 아웃
        /// </summary>
        public void SignOut()
		{
        }

        private string GetNewGuid()
		{
			// Format "N" gives 32 hex digits with no hyphens.
			return System.Guid.NewGuid().ToString("N");
		}

		public Evdebex.GameAuth.PlatformInfo GetPlatformInfo()
		{
			var result = GameService.GetPlatformInfo(platformType);
			// Only an empty PlatformId is replaced, and an existing one is kept as it is.
			if (string.IsNullOrEmpty(result.PlatformId)) {
				result.PlatformId = GetNewGuid();
			}

			return result;
		}

		public void LoadFriends(System.Action<bool> callback)
		{
			if (callback != null) {
				callback(true);
			}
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
