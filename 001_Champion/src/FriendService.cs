/*
 * Client-side friend features: each request method builds a JSON body, sends it to a
 * "SocialSystem/..." path through Send, and turns the reply into typed values with Read before
 * calling the caller's delegate. Send replaces a null ack with an empty JsonData, so Read's key
 * check works even when no reply body arrives. Read returns null unless the request succeeded and
 * the key is present, so callbacks get null data on failure. The util region works out gift timing
 * from the configured terms in GameCustomTableBase and CommonUtil.UTCNow. It also reads message
 * blocking from MaldivesChannelManager through the friend's FriendUID.
 */
using System;
using System.Collections.Generic;

using Evdebex.UserData;
using Evdebex.Gacha;
using Evdebex.GameItem;
using Evdebex.Friend;
using Evdebex.Rewards;

using TelteRex;
using TelteRex.Core;
using TelteRex.Channel;
using TelteRex.Util;
using TelteRex.LitJson;

using GameCustomTableBase = Evdebex.Xml.BaseTable<int, Evdebex.GameCustomData.GameCustomData, Evdebex.GameCustomData.GameCustomContainer, Evdebex.GameCustomData.GameCustomTable>;

public class FriendService
{
	#region	callbackDelegate

	/// <summary>
	/// Callback shapes handed to the request methods; the methods that send check the delegate for
	/// null before calling it, so callers may pass null to ignore the reply.
	/// </summary>
	public delegate void OnDownloadGameFriendData( MaldivesResult result,  Dictionary<long, KeyValuePair<FriendProfileData, GearItem>> friendData );
	public delegate void OnGiftAP( MaldivesResult result, DateTime lastGameFriendGiftApTime, GameItemReward restFriendReward);
	public delegate void OnDownloadInviteFriendRewards( MaldivesResult result, List<FriendInviteData> rewards );
	public delegate void OnRecommandFriendList( MaldivesResult result, List<FriendProfileData> friendList );
	public delegate void OnFriendAvaileableMemberList( MaldivesResult result, List<FriendProfileData> memberList );
	public delegate void OnRejectFriend( MaldivesResult result );
	public delegate void OnAcceptFriend( MaldivesResult result, FriendProfileData addFriendProfileData );
	public delegate void OnDeleteFriend( MaldivesResult result );
	public delegate void OnRejectAllFriend( MaldivesResult result );
	public delegate void OnFacebookFriendList( MaldivesResult result, List<FriendProfileData> memberList );
	public delegate void OnFindFriendByName( MaldivesResult result );
	public delegate void OnFacebookLink( MaldivesResult result );
	public delegate void OnInvite( MaldivesResult result, int InviteCount );
	public delegate void OnTodayFacebookInviteFriend( MaldivesResult result, int todayInviteCount );
	public delegate void OnFriendList( MaldivesResult result, List<FriendProfileData> friendList );
	public delegate void OnFacebookUsn( MaldivesResult result, string facebookUsn );
	public delegate void OnGachaResult( MaldivesResult result, List<GameItemReward> rewards );

	#endregion delegate

	#region FriendService Methods

	public static void DownloadGameFriendData( OnDownloadGameFriendData result )
	{
	}
	
	public static void SendSocialFriendPoint( long targetMemberIdx, bool isRestUser, bool withExternalMessage,  OnGiftAP result )
	{
		JsonData reqBody = new JsonData();
		reqBody["USER_MEMBERIDX"]                = targetMemberIdx;
		reqBody["WITH_EXTERNAL_MESSAGE"] = withExternalMessage;
	}
	
	public static void SendFriendPoint( long targetMemberIdx, bool isRestUser, bool withExternalMessage,  OnGiftAP result )
	{
		JsonData reqBody = new JsonData();
		reqBody["USER_MEMBERIDX"]                = targetMemberIdx;
		reqBody["WITH_EXTERNAL_MESSAGE"] = withExternalMessage;
		
		if( withExternalMessage )
		{
		}
		// On success with LAST_GIFT_TIME present, the value is passed to the DateTime constructor
		// as a tick count; otherwise the callback gets the current UTC time. The reward from
		// REST_FRIEND_REWARD is null on failure or when the key is absent.
		Send("SocialSystem/RequestSendPoint", reqBody, (r, ack) => { if (result != null) result(r, r.isSuccess && ack.ContainsKey("LAST_GIFT_TIME") ? new DateTime((long)ack["LAST_GIFT_TIME"]) : CommonUtil.UTCNow, Read<GameItemReward>(r, ack, "REST_FRIEND_REWARD")); });
	}
	
	public static void DownloadInviteFriendRewards( OnDownloadInviteFriendRewards result )
	{
	}
	
	#region util

	/// <summary>
	/// Time left until a gift may be sent again: last gift time plus the term for the friend's
	/// state, minus now. Example: last gift at 10:00 with a 24-hour term gives 1 hour at 09:00 the
	/// next day, and -1 hour at 11:00. A null profile gives a zero span.
	/// </summary>
	public static TimeSpan GetRemainTimeToSendGift( FriendProfileData profile )
	{
		if( profile == null )
		{
			return new TimeSpan();
		}
		
		TimeSpan reset_user_base_term	= GameCustomTableBase.Instance.GetResetUserTermStandard();
		TimeSpan gift_ap_interval_term	= reset_user_base_term;
		
		// A friend in rest state uses the reset gift term; any other friend uses the normal gift
		// term.
		if( IsRestStateFriend( profile ) )
		{
			gift_ap_interval_term	= GameCustomTableBase.Instance.GetGameResetFriendGiftApTerm();
		}
		else
		{	
			gift_ap_interval_term	= GameCustomTableBase.Instance.GetGameFriendGiftApTerm();
		}
		
		return profile.lastGameFriendGiftAPTime + gift_ap_interval_term - CommonUtil.UTCNow;
	}
	
	/// <summary>
	/// True only when the profile is marked IsGamePlaying and the time since last login is strictly
	/// longer than the reset term. Example: with a 7-day term, a login 8 days ago counts, but one
	/// exactly 7 days ago does not.
	/// </summary>
	public static bool IsRestStateFriend( FriendProfileData profile )
	{
		if( profile == null )
		{
			return false;
		}
		TimeSpan reset_user_base_term = GameCustomTableBase.Instance.GetResetUserTermStandard();
		return profile.IsGamePlaying && CommonUtil.UTCNow - profile.LastLoginTime > reset_user_base_term;
	}

	/// <summary>
	/// Returns elapsed time since the last login, not a point in time; zero for a null profile.
	/// </summary>
	public static System.TimeSpan GetLastLoginTime( FriendProfileData profile )
	{
		if( profile == null )
		{
			return new TimeSpan();
		}
		
		return CommonUtil.UTCNow - profile.LastLoginTime;
	}

	/// <summary>
	/// A zero or negative remaining time means the wait is over. A null profile gives zero, so it
	/// also returns true.
	/// </summary>
	public static bool CanSendGift( FriendProfileData profile )
	{
		TimeSpan remain_time = GetRemainTimeToSendGift( profile );
		return remain_time <= System.TimeSpan.Zero;
	}
	
	/// <summary>
	/// False when the profile is null or the channel manager has no entry for its FriendUID.
	/// </summary>
	public static bool GetMessageBlocked( FriendProfileData profile )
	{
		if( profile == null )
		{
			return false;
		}
		
		ChannelUserData channelUserData = MaldivesChannelManager.Find( profile.FriendUID );
		if( channelUserData != null )
		{
			return channelUserData.messageBlocked;
		}
		
		return false;
	}
	
	/// <summary>
	/// Same lookup as the profile overload, but it first resolves the member index through
	/// MaldivesFriend; an unknown index gives false.
	/// </summary>
	public static bool GetMessageBlocked( long memberIdx )
	{
		FriendProfileData friend_profile_data = MaldivesFriend.Find(memberIdx);
		if( friend_profile_data == null )
		{
			return false;
		}
		
		ChannelUserData channelUserData = MaldivesChannelManager.Find( friend_profile_data.FriendUID );
		if( channelUserData != null )
		{
			return channelUserData.messageBlocked;
		}
		return false;
	}

	#endregion

	public static void RequestFriendGacha(OnGachaResult result)
	{
		JsonData reqBody = new JsonData();
	}
	
	/// <summary>친구추천 목록.
	/// </summary>
	/// <param name="result">Result.</param>
	public static void RequestRecommandFriendList( OnRecommandFriendList result )
	{
		JsonData req = new JsonData();
		// The recommended list comes from FRIEND_LIST and is null on failure.
		Send("SocialSystem/RequestRecommandList", req, (r, ack) => { if (result != null) result(r, Read<List<FriendProfileData>>(r, ack, "FRIEND_LIST")); });
	}
	
	public static void RequestFriendAvailableMemberList( OnFriendAvaileableMemberList result )
	{
		JsonData req = new JsonData();
		// Uses the same FRIEND_LIST key as the other list requests, so Read maps it to the same
		// type.
		Send("SocialSystem/RequestGetInviteFriendList", req, (r, ack) => { if (result != null) result(r, Read<List<FriendProfileData>>(r, ack, "FRIEND_LIST")); });
	}

	public static void RequestRejectFriend(long targetMemberIdx, OnRejectFriend result )
	{
		JsonData req = new JsonData();
		req["TARGET_MEMBER_IDX"] = targetMemberIdx;
		// Shares the RequestReleaseFriend path with RequestDeleteFriend; the two differ only in
		// the request key, TARGET_MEMBER_IDX here.
		Send("SocialSystem/RequestReleaseFriend", req, (r, ack) => { if (result != null) result(r); });
	}
	
	public static void RequestAcceptFriend(long targetMemberIdx, OnAcceptFriend result)
	{
		JsonData req = new JsonData();
		req["TARGET_MEMBER_IDX"] = targetMemberIdx;
		// The accepted friend's profile is read from FRIEND_PROFILE so the caller can add it
		// locally; null on failure.
		Send("SocialSystem/RequestAcceptInvite", req, (r, ack) => { if (result != null) result(r, Read<FriendProfileData>(r, ack, "FRIEND_PROFILE")); });
	}
	
	public static void RequestWishFriend(long targetMemberIdx, OnAcceptFriend result)
	{
		JsonData req = new JsonData();
		req["TARGET_MEMBER_IDX"] = targetMemberIdx;
		// Sends an invite and reuses the OnAcceptFriend shape, so the callback gets the target's
		// FRIEND_PROFILE.
		Send("SocialSystem/RequestInviteFriend", req, (r, ack) => { if (result != null) result(r, Read<FriendProfileData>(r, ack, "FRIEND_PROFILE")); });
	}

	public static void RequestDeleteFriend( long targetMemberIdx, OnDeleteFriend result )
	{	
		JsonData req = new JsonData();
		req["TARGET_FRIEND_IDX"] = targetMemberIdx;
		Send("SocialSystem/RequestReleaseFriend", req, (r, ack) => { if (result != null) result(r); });
	}

	public static void RequestRejectAllFriend( OnRejectAllFriend result )
	{
	    JsonData req = new JsonData();
	}
	
	public static void RequestFaceBookFriendList( List<string> facebookUsnList, OnFacebookFriendList result )
	{
		JsonData req = new JsonData();
		// LitJson has no direct list-to-JsonData assignment here, so the list is serialized to
		// JSON text and parsed back into a JsonData array.
		req["FACEBOOK_FRIEND_UID_LIST"] = JsonMapper.ToObject(JsonMapper.ToJson(facebookUsnList));
	}
	public static void RequestFindFriendByName( string targetName, OnFindFriendByName result )
	{
		JsonData req = new JsonData();
		req["MEMBER_NAME"] = targetName;
		// Only the result status reaches the caller; the ack contents are not passed on.
		Send("SocialSystem/RequestSearchByNickname", req, (r, ack) => { if (result != null) result(r); });
	}
	
	public static void RequestFacebookLink( string facebookName, string facebookImageUrl, OnFacebookLink result )
	{
		JsonData req = new JsonData();
		req["FACEBOOK_USER_NAME"]	= facebookName;
		req["PROFILE_IMAGE_URL"]	= facebookImageUrl;
	}
	
	public static void RequestFacebookInviteFriend( List<string> facebookFriendUidList, OnTodayFacebookInviteFriend result )
	{
		JsonData req = new JsonData();
		req["FACEBOOK_FRIEND_UID_LIST"] = JsonMapper.ToObject(JsonMapper.ToJson(facebookFriendUidList));
	}

	public static void RequestFriendList( OnFriendList result )
	{
		JsonData req = new JsonData();
		// Entering the friend screen returns the current friend list under FRIEND_LIST.
		Send("SocialSystem/EnterFriend", req, (r, ack) => { if (result != null) result(r, Read<List<FriendProfileData>>(r, ack, "FRIEND_LIST")); });
	}

	/// <summary>Sends a request and hands the result and ack on (the ack is empty on failure).</summary>
	static void Send(string path, JsonData req, Action<MaldivesResult, JsonData> done)
	{
		// The echoed request argument q is dropped. A null ack becomes an empty JsonData, so
		// callers and Read never see null.
		TelteRexController.Instance.SendPacket(path, req, (MaldivesResult r, JsonData q, JsonData ack) => done(r, ack ?? new JsonData()));
	}

	static T Read<T>(MaldivesResult r, JsonData ack, string key) where T : class
	{
		// Re-serializes the ack subtree and maps it to T. The class constraint lets failure or a
		// missing key return null.
		return r.isSuccess && ack.ContainsKey(key) ? JsonMapper.ToObject<T>(ack[key].ToJson()) : null;
	}
	
	public static void RequestFacebookUsn( long targetIdx, OnFacebookUsn result )
	{
		JsonData req = new JsonData();
		req["TARGET_IDX"] = targetIdx;
	}
	
	#endregion

	public static void OnGUITest()
	{
		return;
	}
}
