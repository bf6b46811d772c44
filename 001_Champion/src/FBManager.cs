using System;
using System.Collections.Generic;
using Evdebex.Friend;
using Facebook.Unity;
using TelteRex;

/// <summary>
/// The player's social-network side: whether they are logged in, their id, name and picture,
/// their social-network friends (read by FBGraph), the invites sent, and the friend-list rules
/// shared with FriendService.
/// </summary>
public static class FBManager
{
	internal static readonly HashSet<string> friendIds = new HashSet<string>();
	internal static readonly HashSet<long> invitedMembers = new HashSet<long>();
	internal static string userName = string.Empty;
	internal static string userImageUrl = string.Empty;
	internal static int todayInviteCount;

	public static bool IsLoggedIn { get { return FB.IsLoggedIn; } }

	public static string GetPlayerId()
	{
		AccessToken token = AccessToken.CurrentAccessToken;
		return token != null && IsLoggedIn ? token.UserId : string.Empty;
	}

	public static string GetUserName() { return IsLoggedIn ? userName : string.Empty; }

	public static string GetUserImageUrl() { return IsLoggedIn ? userImageUrl : string.Empty; }

	/// <summary>Invites that reached a player who joined (from the game data).</summary>
	public static int completeInviteCount
	{
		get
		{
			Intent data = MonoSingleton<GameManager>.available ? MonoSingleton<GameManager>.instance.cachedInitGameData : null;
			return data != null && data.Contains("FACEBOOK_INVITED_COUNT") ? (int)data["FACEBOOK_INVITED_COUNT"] : 0;
		}
	}

	/// <summary>Every invite reward is reached: no more invites are offered.</summary>
	public static bool IsLimitation
	{
		get
		{
			List<FriendInviteData> rewards = MaldivesFriend.InviteRewards;
			if (rewards == null || rewards.Count == 0)
				return false;
			int max = 0;
			foreach (FriendInviteData reward in rewards)
				max = Math.Max(max, reward.InviteReachingPoint);
			return completeInviteCount >= max;
		}
	}

	public static bool CanTodayInvite()
	{
		return IsLoggedIn && !IsLimitation;
	}

	public static bool FindInvite(long memberIdx) { return invitedMembers.Contains(memberIdx); }

	public static bool IsFacebookFriend(string facebookId)
	{
		return !string.IsNullOrEmpty(facebookId) && friendIds.Contains(facebookId);
	}

	public static bool IsFacebookMark(eFriendType listType, string facebookId)
	{
		return listType == eFriendType.Facebook || IsFacebookFriend(facebookId);
	}

	public static bool CanSendGift(FriendProfileData friend) { return FriendService.CanSendGift(friend); }

	public static bool IsRestStateFriend(FriendProfileData friend) { return FriendService.IsRestStateFriend(friend); }

	public static TimeSpan GetLastLoginTime(FriendProfileData friend) { return FriendService.GetLastLoginTime(friend); }

	/// <summary>Friend lists: those a gift can go to first, then the most recently logged in.</summary>
	public static int Sort(FriendProfileData a, FriendProfileData b)
	{
		int c = CanSendGift(b).CompareTo(CanSendGift(a));
		return c != 0 ? c : b.LastLoginTime.CompareTo(a.LastLoginTime);
	}
}
