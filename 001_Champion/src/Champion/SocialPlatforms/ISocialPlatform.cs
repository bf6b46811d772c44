using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace Champion.SocialPlatforms
{
	/// <summary>
	/// Same name as Unity's interface; inside this namespace IUserProfile means this one, adding
	/// imageURL.
	/// </summary>
	public interface IUserProfile : UnityEngine.SocialPlatforms.IUserProfile
	{
		string imageURL { get; }
	}

	public interface ISocialPlatform
	{
		Evdebex.GameAuth.PlatformType platformType { get; }

		/// <summary>
		/// 인증 여부
		/// </summary>
		bool authenticated { get; }

		/// <summary>
		/// 사용할 수 있는 지 여부
		/// </summary>
		bool available { get; }

		/// <summary>
		/// 친구
		/// </summary>
		IUserProfile[] friends { get; }

		/// <summary>
		/// Action authenticates.
		/// </summary>
		void Authenticate(Action<bool, string> callback);

		/// <summary>
		/// Sign out
		/// </summary>
		void SignOut();

		Evdebex.GameAuth.PlatformInfo GetPlatformInfo();

		/// <summary>
		/// Load friends asynchronously
		/// </summary>
		void LoadFriends(Action<bool> callback);

		/// <summary>
		/// Action invites.
		/// </summary>
		void Invite(Action<bool, List<string>> callback);

		/// <summary>
		/// Both Share overloads report success and a string through the callback.
		/// </summary>
		void Share(string title, string desc, string url, Action<bool, string> callback);
		void Share(string title, string desc, string action, string image,
			string url, string hashtag, string href, Action<bool, string> callback);

		void OnApplicationFocus(bool focus);
	}
}
