/*
 * Each method here is a static wrapper around one social-system server call. It builds a JsonData
 * request, sends it through TelteRexController.Instance.SendPacket to a named route, and handles
 * the reply in an anonymous callback. When req_result.isSuccess is true, the callback maps any
 * expected keys in ack into typed objects with JsonMapper. It then invokes the caller's delegate
 * whether or not the call succeeded, so failed or partial replies arrive as null (or false)
 * arguments next to req_result. No state is shared between calls.
 */
using TelteRex;
using TelteRex.Core;
using TelteRex.LitJson;
using Evdebex.Social;
using Evdebex.UserData;
using System.Collections.Generic;

public class SocialService
{
	public delegate void OnAcceptInvite(MaldivesResult result, GameFriendInfo friendInfo);

	public delegate void OnDeleteFriend(MaldivesResult result, SocialStatus socialStatus);

	public delegate void OnEnterFriend(MaldivesResult result, bool isSocialSync, SocialStatus socialStatus, List<GameFriendInfo> gameFriendList, List<SocialFriendInfo> socialFriendList, List<SocialTimeList> timeList);

	public delegate void OnFacebookFriendSync(MaldivesResult result, List<SocialFriendInfo> socialFriendList, List<SocialTimeList> timeList);

	public delegate void OnGetInviteFriendList(MaldivesResult result, List<FriendInviteInfo> inviteList);

	public delegate void OnGetRecommendFriendList(MaldivesResult result, List<RCGameFriend> recommendList);

	public delegate void OnInviteFriend(MaldivesResult result);

	public delegate void OnLoginFacebook(MaldivesResult result);

	public delegate void OnSearchByNickname(MaldivesResult result, RCGameFriend searchResult);

	public delegate void OnSendGift(MaldivesResult result, SocialTimeList timeInfo, SocialStatus socialStatus, PlayerWealth wealth);

	public delegate void OnUpdateProfileUrl(MaldivesResult result, JsonData ack);

	/// <summary>
	/// Requests a gift send to one friend from either friend list; the caller receives the
	/// cooldown, social status and wealth from the reply.
	/// </summary>
	public static void SendGift(bool isSocialFriend, FriendListItem selected, OnSendGift result)
	{
		// The id comes from different objects per list: socialFriendInfo.friend_memberidx when
		// isSocialFriend is true, otherwise gameFriendInfo.friend_member_idx. The matching info
		// object on selected must be non-null.
		long friendMemberIdx = ((!isSocialFriend) ? selected.gameFriendInfo.friend_member_idx : selected.socialFriendInfo.friend_memberidx);
		JsonData jsonData = new JsonData();
		jsonData["IS_SOCIAL_FRIEND"] = isSocialFriend;
		jsonData["FRIEND_MEMBERIDX"] = friendMemberIdx;
		TelteRexController.Instance.SendPacket("SocialSystem/RequestSendPoint", jsonData, delegate(MaldivesResult req_result, JsonData req, JsonData ack)
		{
			SocialTimeList timeInfo = null;
			SocialStatus socialStatus = null;
			PlayerWealth wealth = null;
			// Each of the three reply fields is parsed independently, so a reply holding only
			// WEALTH still yields a wealth object while timeInfo and socialStatus stay null.
			if (req_result.isSuccess)
			{
				if (ack.ContainsKey("COOLTIME"))
				{
					timeInfo = JsonMapper.ToObject<SocialTimeList>(ack["COOLTIME"].ToJson());
				}
				if (ack.ContainsKey("SOCIAL_STATUS"))
				{
					socialStatus = JsonMapper.ToObject<SocialStatus>(ack["SOCIAL_STATUS"].ToJson());
				}
				if (ack.ContainsKey("WEALTH"))
				{
					wealth = JsonMapper.ToObject<PlayerWealth>(ack["WEALTH"].ToJson());
				}
			}
			// Runs on failure too, so handlers must check result.isSuccess before trusting the
			// other arguments.
			if (result != null)
			{
				result(req_result, timeInfo, socialStatus, wealth);
			}
		});
	}

	/// <summary>
	/// Loads the friend screen's initial data in one request with no payload.
	/// </summary>
	public static void EnterFriend(OnEnterFriend result)
	{
		TelteRexController.Instance.SendPacket("SocialSystem/EnterFriend", null, delegate(MaldivesResult req_result, JsonData req, JsonData ack)
		{
			SocialStatus socialStatus = null;
			List<GameFriendInfo> gameFriendList = null;
			// Defaults to false both when the request fails and when the reply omits
			// IS_SOCIAL_SYNC, so callers cannot tell those cases apart through this flag.
			bool isSocialSync = false;
			List<SocialFriendInfo> socialFriendList = null;
			List<SocialTimeList> timeList = null;
			if (req_result.isSuccess)
			{
				if (ack.ContainsKey("SOCIAL_STATUS"))
				{
					socialStatus = JsonMapper.ToObject<SocialStatus>(ack["SOCIAL_STATUS"].ToJson());
				}
				if (ack.ContainsKey("GAME_FRIEND_LIST"))
				{
					gameFriendList = JsonMapper.ToObject<List<GameFriendInfo>>(ack["GAME_FRIEND_LIST"].ToJson());
				}
				if (ack.ContainsKey("IS_SOCIAL_SYNC"))
				{
					isSocialSync = (bool)ack["IS_SOCIAL_SYNC"];
				}
				if (ack.ContainsKey("SOCIAL_FRIEND_LIST"))
				{
					socialFriendList = JsonMapper.ToObject<List<SocialFriendInfo>>(ack["SOCIAL_FRIEND_LIST"].ToJson());
				}
				if (ack.ContainsKey("TIME_LIST"))
				{
					timeList = JsonMapper.ToObject<List<SocialTimeList>>(ack["TIME_LIST"].ToJson());
				}
			}
			if (result != null)
			{
				result(req_result, isSocialSync, socialStatus, gameFriendList, socialFriendList, timeList);
			}
		});
	}

	/// <summary>
	/// Always reads gameFriendInfo.manidx, so selected must carry a game-friend entry even when
	/// shown in another list.
	/// </summary>
	public static void DeleteFriend(FriendListItem selected, OnDeleteFriend result)
	{
		JsonData jsonData = new JsonData();
		jsonData["FRIEND_MANIDX"] = selected.gameFriendInfo.manidx;
		TelteRexController.Instance.SendPacket("SocialSystem/RequestReleaseFriend", jsonData, delegate(MaldivesResult req_result, JsonData req, JsonData ack)
		{
			SocialStatus socialStatus = null;
			if (req_result.isSuccess && ack.ContainsKey("SOCIAL_STATUS"))
			{
				socialStatus = JsonMapper.ToObject<SocialStatus>(ack["SOCIAL_STATUS"].ToJson());
			}
			if (result != null)
			{
				result(req_result, socialStatus);
			}
		});
	}

	public static void InviteFriend(FindFriendListItem selected, OnInviteFriend result)
	{
		// With a null selection nothing is sent and the callback is never invoked, so a caller
		// waiting on it will not be notified.
		if (selected != null)
		{
			JsonData jsonData = new JsonData();
			jsonData["INVITE_MEMBERIDX"] = selected.inviteInfo.memberidx;
			TelteRexController.Instance.SendPacket("SocialSystem/RequestInviteFriend", jsonData, delegate(MaldivesResult req_result, JsonData req, JsonData ack)
			{
				if (result != null)
				{
					result(req_result);
				}
			});
		}
	}

	/// <summary>
	/// Sends no payload; the reply's RECOMM_LIST becomes the list, or null on failure or when the
	/// key is missing.
	/// </summary>
	public static void GetRecommendFriendList(OnGetRecommendFriendList result)
	{
		TelteRexController.Instance.SendPacket("SocialSystem/RequestRecommandList", null, delegate(MaldivesResult req_result, JsonData req, JsonData ack)
		{
			List<RCGameFriend> recommendList = null;
			if (req_result.isSuccess && ack.ContainsKey("RECOMM_LIST"))
			{
				recommendList = JsonMapper.ToObject<List<RCGameFriend>>(ack["RECOMM_LIST"].ToJson());
			}
			if (result != null)
			{
				result(req_result, recommendList);
			}
		});
	}

	/// <summary>
	/// Passes the name through unchanged; a reply without SEARCH_RESULT yields null, which the
	/// handler sees alongside a successful result.
	/// </summary>
	public static void SearchByNickname(string name, OnSearchByNickname result)
	{
		JsonData jsonData = new JsonData();
		jsonData["SEARCH_MEMBER_NAME"] = name;
		TelteRexController.Instance.SendPacket("SocialSystem/RequestSearchByNickname", jsonData, delegate(MaldivesResult req_result, JsonData req, JsonData ack)
		{
			RCGameFriend searchResult = null;
			if (req_result.isSuccess && ack.ContainsKey("SEARCH_RESULT"))
			{
				searchResult = JsonMapper.ToObject<RCGameFriend>(ack["SEARCH_RESULT"].ToJson());
			}
			if (result != null)
			{
				result(req_result, searchResult);
			}
		});
	}

	public static void AcceptInvite(InviteInboxListItem selected, OnAcceptInvite result)
	{
		JsonData jsonData = new JsonData();
		// Both the invite's manidx and memberidx are sent to identify the invite being accepted.
		jsonData["INVITE_MANIDX"] = selected.inviteInfo.manidx;
		jsonData["INVITE_MEMBERIDX"] = selected.inviteInfo.memberidx;
		TelteRexController.Instance.SendPacket("SocialSystem/RequestAcceptInvite", jsonData, delegate(MaldivesResult req_result, JsonData req, JsonData ack)
		{
			GameFriendInfo friendInfo = null;
			// The accepted friend is read from the ACCPET_FRIEND key exactly as spelled here;
			// changing the spelling would make friendInfo always null.
			if (req_result.isSuccess && ack.ContainsKey("ACCPET_FRIEND"))
			{
				friendInfo = JsonMapper.ToObject<GameFriendInfo>(ack["ACCPET_FRIEND"].ToJson());
			}
			if (result != null)
			{
				result(req_result, friendInfo);
			}
		});
	}

	public static void GetInviteFriendList(OnGetInviteFriendList result)
	{
		TelteRexController.Instance.SendPacket("SocialSystem/RequestGetInviteFriendList", null, delegate(MaldivesResult req_result, JsonData req, JsonData ack)
		{
			List<FriendInviteInfo> inviteList = null;
			if (req_result.isSuccess && ack.ContainsKey("INVITE_LIST"))
			{
				inviteList = JsonMapper.ToObject<List<FriendInviteInfo>>(ack["INVITE_LIST"].ToJson());
			}
			if (result != null)
			{
				result(req_result, inviteList);
			}
		});
	}

	public static void FacebookFriendSync(List<string> platformIdList, OnFacebookFriendSync result)
	{
		JsonData jsonData = new JsonData();
		// Serializing the list to a string and parsing it back turns it into a JsonData array that
		// can be stored as a request field, e.g. ["a","b"] becomes a two-element JSON array.
		jsonData["PLATFORM_ID_LIST"] = JsonMapper.ToObject(JsonMapper.ToJson(platformIdList));
		TelteRexController.Instance.SendPacket("SocialSystem/RequestFacebookFriendSync", jsonData, delegate(MaldivesResult req_result, JsonData req, JsonData ack)
		{
			List<SocialFriendInfo> socialFriendList = null;
			List<SocialTimeList> timeList = null;
			if (req_result.isSuccess)
			{
				if (ack.ContainsKey("FB_FRIEND_LIST"))
				{
					socialFriendList = JsonMapper.ToObject<List<SocialFriendInfo>>(ack["FB_FRIEND_LIST"].ToJson());
				}
				if (ack.ContainsKey("TIME_LIST"))
				{
					timeList = JsonMapper.ToObject<List<SocialTimeList>>(ack["TIME_LIST"].ToJson());
				}
			}
			if (result != null)
			{
				result(req_result, socialFriendList, timeList);
			}
		});
	}

	/// <summary>
	/// Forwards only the result; the reply body is ignored.
	/// </summary>
	public static void LoginFacebook(string platformId, string giftPlatformId, OnLoginFacebook result)
	{
		JsonData jsonData = new JsonData();
		jsonData["PLATFORM_ID"] = platformId;
		jsonData["GIFT_PLATFORM_ID"] = giftPlatformId;
		TelteRexController.Instance.SendPacket("SocialSystem/RequestLoginFacebook", jsonData, delegate(MaldivesResult req_result, JsonData req, JsonData ack)
		{
			if (result != null)
			{
				result(req_result);
			}
		});
	}

	public static void UpdateProfileUrl(string profileUrl, OnUpdateProfileUrl result)
	{
		JsonData jsonData = new JsonData();
		jsonData["PROFILE_IMG_URL"] = profileUrl;
		// Unlike the other methods, this one hands the raw ack to the caller without parsing it,
		// and the ack may lack expected keys on failure.
		TelteRexController.Instance.SendPacket("Game/UpdateProfileUrl", jsonData, delegate(MaldivesResult req_result, JsonData req, JsonData ack)
		{
			if (result != null)
			{
				result(req_result, ack);
			}
		});
	}
}
