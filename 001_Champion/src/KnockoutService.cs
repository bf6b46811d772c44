/*
 * Wraps the knockout game's server calls. Each static Request method fills a JsonData request and
 * sends it through TelteRexController.Instance.SendPacket to a KnockOut/ route. In the response
 * handler it turns optional ack keys into typed values with JsonMapper. A failed result or a
 * missing key leaves each value at its default (null, 0, false, or int.MaxValue for the weekly max
 * rank), so a non-null callback always gets a full argument list. GetCommonInfo reads the two
 * shared status flags for every request except RequestMatchProfile. Match start and match result
 * also push the ack into MatchService, RewardService and PCDataManager before their callbacks run.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using TelteRex;
using TelteRex.Core;
using TelteRex.LitJson;
using Evdebex;
using Evdebex.Rewards;
using Evdebex.MatchBot;
using Evdebex.UserData;
using Evdebex.GameItem;
using Evdebex.KnockOutGame;

// 킬주전서비스
// 킬주전으로 시작, 킬주전계열 서비스
public class KnockoutService
{
	/// <summary>
	/// Holds the status flags the server may attach to a knockout response; GetCommonInfo builds it
	/// from the ack, and each field stays false when its key is absent.
	/// </summary>
	public class CommonInfo
	{
		public bool groupOff;     // 해당그룹은 입장가능한 상태가 아님
		public bool changeKnockInfo; // 킬주전정보 변경됨

		/// <summary>
		/// Only changeKnockInfo drives this, so a group that is off but has unchanged knockout info
		/// does not report a refresh need.
		/// </summary>
		public bool NeedRefresh { get { return changeKnockInfo; } }
	}	

	/// <summary>
	/// Every delegate except OnRequestTopRankerProfile receives the raw MaldivesResult first, so
	/// the caller can check isSuccess. Every one except that one and OnRequestMatchProfile also
	/// receives the CommonInfo parsed from the response.
	/// </summary>
	public delegate void OnRequestPlayerInfo(MaldivesResult result, KnockoutService.CommonInfo commonInfo, KnockOutPlayerInfo knockoutInfo,
		int groupIdx, List<KnockOutGameInfo> knockoutPlayer, bool isPrevReward, bool startOn);
	/// <summary>
	/// playerKoutMaxRanking and playerkoutMaxPoint are not read from their own keys;
	/// RequestWeeklyReward derives them from entries in PLAY_LOG_LIST.
	/// </summary>
	public delegate void OnRequestWeeklyReward(MaldivesResult result, KnockoutService.CommonInfo commonInfo, KnockOutMyRankingInfo prevKnouckInfo, 
		int playerKoutMaxRanking, int playerkoutMaxPoint, List<RewardItem> prevReward);
	public delegate void OnRequestToprankerInfo(MaldivesResult result, KnockoutService.CommonInfo commonInfo,
		List<MatchUserProfile> top3RankerProfileList, List<KnockOutRankerInfo> top3RankerKnockoutInfoList, List<KnockOutRankingInfo> top3RankerKnockoutDataList);
	public delegate void OnRequestRankingInfo(MaldivesResult result, KnockoutService.CommonInfo commonInfo, List<KnockOutRankingInfo> topRankList, KnockOutMyRankingInfo myRankingInfo);
	public delegate void OnRequestRankerLike(MaldivesResult result, KnockoutService.CommonInfo commonInfo, int likeFlag);
	public delegate void OnRequestShopPurchase(MaldivesResult result, KnockoutService.CommonInfo commonInfo, InventoryItem inventoryData);
	public delegate void OnRequestRankerShopPurchase(MaldivesResult result, KnockoutService.CommonInfo commonInfo, ProfileData userData);
	public delegate void OnRequestSelectCharacter(MaldivesResult result, KnockoutService.CommonInfo commonInfo, List<KnockOutGameInfo> knockoutPlayer);
	public delegate void OnRequestMatchInfo(MaldivesResult result, KnockoutService.CommonInfo commonInfo, MatchUserProfile pickedNpcData);
	public delegate void OnRequestMatchProfile(MaldivesResult result, UserProfileData pickedNpcData);
	public delegate void OnRequestMatchStart(MaldivesResult result, KnockoutService.CommonInfo commonInfo, List<PlayLog> enemyLogData, GamePlayData gamePlayData);
	public delegate void OnRequestMatchResult(MaldivesResult result, KnockoutService.CommonInfo commonInfo, KnockOutPlayerInfo knockoutInfo,
		List<KnockOutGameInfo> knockoutPlayer, List<RewardItem> knoutIntervalReward, List<RewardItem> knoutWinReward, int addKpointCount, List<PlayLog> playLogs);
	public delegate void OnRequestUpdateDP(MaldivesResult result, KnockoutService.CommonInfo commonInfo);
	public delegate void OnRequestTopRankerProfile(UserProfileData profile);

	/// <summary>
	/// Builds CommonInfo from the flag keys of a response. It returns null when neither GROUP_OFF
	/// nor CHANGE_KNOCK_INFO is present, so a successful request can hand its callback a null
	/// CommonInfo. A failed request keeps its own new CommonInfo() instead.
	/// </summary>
	public static CommonInfo GetCommonInfo(JsonData ack)
	{
		var result = new CommonInfo();

		// Set when at least one flag key is found, so an ack with only GROUP_OFF still yields an
		// object whose changeKnockInfo is false.
		var isParsed = false;
		if (ack.ContainsKey("GROUP_OFF"))
		{
			result.groupOff = (bool)ack["GROUP_OFF"];
			isParsed = true;
		}
		if (ack.ContainsKey("CHANGE_KNOCK_INFO"))
		{
			result.changeKnockInfo = (bool)ack["CHANGE_KNOCK_INFO"];
			isParsed = true;
		}

		return isParsed ? result : null;
	}

	/// <summary>
	/// Request Knockout Player Info
	/// 킬주전 상단정보 획득
	/// </summary>
	public static void RequestPlayerInfo(OnRequestPlayerInfo callback)
	{
		var req = new JsonData();
		// The lambda runs when the response arrives, so the callback fires after this method has
		// returned; it receives the result, the sent request and the ack.
		TelteRexController.Instance.SendPacket("KnockOut/RequestKnockoutPlayerInfo", req, (result, req_data, ack) =>
		{
			// These defaults are what the callback gets on failure or for any missing key: a
			// non-null empty CommonInfo, null objects, group index 0 and false flags.
			var commonInfo = new CommonInfo();
			KnockOutPlayerInfo knockoutInfo = null;
			int groupIdx = 0;
			List<KnockOutGameInfo> knockoutPlayer = null;
			bool isPrevReward = false;
			bool startOn = false;

			if (result.isSuccess)
			{
				// Replaces the default object, and may be null if the ack carries neither common
				// flag.
				commonInfo = GetCommonInfo(ack);
				if (ack.ContainsKey("KNOCKOUT_INFO"))
				{
					// The nested JSON is re-serialized with ToJson and mapped into the target
					// type, the pattern each typed value in this file uses apart from the
					// match-result play logs.
					knockoutInfo = JsonMapper.ToObject<KnockOutPlayerInfo>(ack["KNOCKOUT_INFO"].ToJson());
				}
				if (ack.ContainsKey("KNOCKOUT_GROUP_IDX"))
				{
					groupIdx = (int)ack["KNOCKOUT_GROUP_IDX"];
				}
				if (ack.ContainsKey("KNOCKOUT_PLAYER"))
				{
					knockoutPlayer = JsonMapper.ToObject<List<KnockOutGameInfo>>(ack["KNOCKOUT_PLAYER"].ToJson());
				}
				if (ack.ContainsKey("IS_PREV_REWARD"))
				{
					isPrevReward = (bool)ack["IS_PREV_REWARD"];
				}
				if (ack.ContainsKey("START_ON"))
				{
					startOn = (bool)ack["START_ON"];
				}
			}

			// The callback is invoked on failure too, with the defaults above, so a caller must
			// check result.isSuccess before trusting the values.
			if (callback != null)
			{
				callback(result, commonInfo, knockoutInfo, groupIdx, knockoutPlayer, isPrevReward, startOn);
			}
		});
	}

	/// <summary>
	/// Request Knockout Weekly Reward
	/// 킬주전 주간 랭킹보상 획득
	/// </summary>
	public static void RequestWeeklyReward(OnRequestWeeklyReward callback)
	{
		var req = new JsonData();
		TelteRexController.Instance.SendPacket("KnockOut/RequestKnockoutWeeklyReward", req, (result, req_data, ack) =>
		{
			var commonInfo = new CommonInfo();
			KnockOutMyRankingInfo prevKnouckInfo = null;
			// int.MaxValue stands for no recorded max rank; it is returned when PLAY_LOG_LIST is
			// missing or holds no KOUT_MAX_RANK entry.
			int playerKoutMaxRanking = int.MaxValue;
			int playerkoutMaxPoint = 0;
			List<PlayLog> logs = null;
			List<RewardItem> prevReward = null;

			if (result.isSuccess)
			{
				commonInfo = GetCommonInfo(ack);
				if (ack.ContainsKey("PREV_KNOUCK_INFO"))
				{
					prevKnouckInfo = JsonMapper.ToObject<KnockOutMyRankingInfo>(ack["PREV_KNOUCK_INFO"].ToJson());
				}
				if (ack.ContainsKey("PLAY_LOG_LIST"))
				{
					logs = JsonMapper.ToObject<List<PlayLog>>(ack["PLAY_LOG_LIST"].ToJson());
					// Find returns the first matching log, so a later log of the same type is
					// ignored.
					PlayLog rankLog = logs.Find(log => log.Type == PlayLogType.KOUT_MAX_RANK);
					if (rankLog != null)
					{
						// The logged value is cast to int and made positive; for example, a logged
						// -12 gives rank 12, and 12 stays 12.
						playerKoutMaxRanking = Mathf.Abs((int)rankLog.Value);
					}
					PlayLog pointLog = logs.Find(log => log.Type == PlayLogType.KOUT_MAX_POINT);
					if (pointLog != null)
					{
						// The point value is taken as logged, without Abs, and stays 0 when no
						// KOUT_MAX_POINT log exists.
						playerkoutMaxPoint = (int)pointLog.Value;
					}
				}
				if (ack.ContainsKey("PREV_REWARD"))
				{
					prevReward = JsonMapper.ToObject<List<RewardItem>>(ack["PREV_REWARD"].ToJson());
				}
			}

			if (callback != null)
			{
				callback(result, commonInfo, prevKnouckInfo, playerKoutMaxRanking, playerkoutMaxPoint, prevReward);
			}
		});
	}

	/// <summary>
	/// Request Knockout Toprankerinfo
	/// 킬주전 Top 3정보 획득
	/// </summary>
	public static void RequestToprankerInfo(OnRequestToprankerInfo callback)
	{
		var req = new JsonData();
		TelteRexController.Instance.SendPacket("KnockOut/RequestKnockoutToprankerInfo", req, (result, req_data, ack) =>
		{
			var commonInfo = new CommonInfo();
			List<MatchUserProfile> top3RankerProfileList = null;
			List<KnockOutRankerInfo> top3RankerKnockoutInfoList = null;
			List<KnockOutRankingInfo> top3RankerKnockoutDataList = null;
			// The three top-ranker lists come from separate keys and are not checked against each
			// other, so any one can be null while the others are filled, and their lengths can
			// differ.
			if (result.isSuccess)
			{
				commonInfo = GetCommonInfo(ack);
				if (ack.ContainsKey("TOP_3_RANKER_PROFILE_LIST"))
				{
					top3RankerProfileList = JsonMapper.ToObject<List<MatchUserProfile>>(ack["TOP_3_RANKER_PROFILE_LIST"].ToJson());
				}
				if (ack.ContainsKey("TOP_3_RANKER_KNOCKOUTINFO_LIST"))
				{
					top3RankerKnockoutInfoList = JsonMapper.ToObject<List<KnockOutRankerInfo>>(ack["TOP_3_RANKER_KNOCKOUTINFO_LIST"].ToJson());
				}
				if (ack.ContainsKey("TOP_3_RANKER_KNOCKOUTDATA_LIST"))
				{
					top3RankerKnockoutDataList = JsonMapper.ToObject<List<KnockOutRankingInfo>>(ack["TOP_3_RANKER_KNOCKOUTDATA_LIST"].ToJson());
				}
			}

			if (callback != null)
			{
				callback(result, commonInfo, top3RankerProfileList, top3RankerKnockoutInfoList, top3RankerKnockoutDataList);
			}
		});
	}

	/// <summary>
	/// Request Knockout Ranking Info
	/// 킬주전 랭킹정보 획득
	/// </summary>
	public static void RequestRankingInfo(OnRequestRankingInfo callback)
	{
		var req = new JsonData();
		TelteRexController.Instance.SendPacket("KnockOut/RequestKnockoutRankingInfo", req, (result, req_data, ack) =>
		{
			var commonInfo = new CommonInfo();
			List<KnockOutRankingInfo> topRankList = null;
			KnockOutMyRankingInfo myRankingInfo = null;
			if (result.isSuccess)
			{
				commonInfo = GetCommonInfo(ack);
				if (ack.ContainsKey("TOP_RANK_LIST"))
				{
					topRankList = JsonMapper.ToObject<List<KnockOutRankingInfo>>(ack["TOP_RANK_LIST"].ToJson());
				}
				if (ack.ContainsKey("MY_RANK_INFO"))
				{
					myRankingInfo = JsonMapper.ToObject<KnockOutMyRankingInfo>(ack["MY_RANK_INFO"].ToJson());
				}
			}

			if (callback != null)
			{
				callback(result, commonInfo, topRankList, myRankingInfo);
			}
		});
		
	}

	/// <summary>
	/// Request Knockout Ranker Like 킬주전 랭커 LIKE
	/// </summary>
	public static void RequestRankerLike(int like, OnRequestRankerLike callback)
	{
		var req = new JsonData();
		// The like flag is sent as given. The callback reports the response's MY_LIKE_INFO, not
		// this input, and gets 0 when that key is absent.
		req["LIKE_FLAG"] = like;

		TelteRexController.Instance.SendPacket("KnockOut/RequestKnockoutRankerLike", req, (result, req_data, ack) =>
		{
			var commonInfo = new CommonInfo();
			var likeFlag = 0;
			if (result.isSuccess)
			{
				commonInfo = GetCommonInfo(ack);
				if (ack.ContainsKey("MY_LIKE_INFO"))
				{
					likeFlag = (int)ack["MY_LIKE_INFO"];
				}
			}

			if (callback != null)
			{
				callback(result, commonInfo, likeFlag);
			}
		});
	}

	/// <summary>
	/// Request Knockout Shop Purchase
	/// 킬주전 상점 구입
	/// </summary>
	public static void RequestShopPurchase(int productId, OnRequestShopPurchase callback)
	{
		var req = new JsonData();
		req["PRODUCT_ID"] = productId;

		TelteRexController.Instance.SendPacket("KnockOut/RequestKnockoutShopPurchase", req, (result, req_data, ack) =>
		{
			var commonInfo = new CommonInfo();
			InventoryItem inventoryData = null;
			if (result.isSuccess)
			{
				commonInfo = GetCommonInfo(ack);
				// The purchase reply is read from PRICE_ITEM into an InventoryItem and only handed
				// to the callback; nothing in this method changes local inventory.
				if (ack.ContainsKey("PRICE_ITEM"))
				{
					inventoryData = JsonMapper.ToObject<InventoryItem>(ack["PRICE_ITEM"].ToJson());
				}
			}

			if (callback != null)
			{
				callback(result, commonInfo, inventoryData);
			}
		});
	}

	/// <summary>
	/// Request Knockout Ranker Shop Purchase
	/// 킬주전 랭커 상점 구입
	/// </summary>
	public static void RequestRankerShopPurchase(int productId, OnRequestRankerShopPurchase callback)
	{
		var req = new JsonData();
		req["PRODUCT_ID"] = productId;

		TelteRexController.Instance.SendPacket("KnockOut/RequestKnockoutRankerShopPurchase", req, (result, req_data, ack) =>
		{
			var commonInfo = new CommonInfo();
			ProfileData userData = null;
			if (result.isSuccess)
			{
				commonInfo = GetCommonInfo(ack);
				// The ranker shop replies with a ProfileData under USER_DATA instead of an
				// inventory item.
				if (ack.ContainsKey("USER_DATA"))
				{
					userData = JsonMapper.ToObject<ProfileData>(ack["USER_DATA"].ToJson());
				}
			}

			if (callback != null)
			{
				callback(result, commonInfo, userData);
			}
		});
	}

	/// <summary>
	/// Request Knock Select Character
	/// 킬주전 캐릭터 선택후 정보 변경
	/// </summary>
	public static void RequestSelectCharacter(int characterId, int characterDP, OnRequestSelectCharacter callback)
	{
		var req = new JsonData();
		req["CHARACTER_ID"] = characterId;
		// Character id and DP are sent exactly as the caller passes them. The reply's
		// KNOCKOUT_PLAYER list goes to the callback, and is null if that key is missing.
		req["CHARACTER_DP"] = characterDP;

		TelteRexController.Instance.SendPacket("KnockOut/RequestKnockSelectCharacter", req, (result, req_data, ack) =>
		{
			var commonInfo = new CommonInfo();
			List<KnockOutGameInfo> knockoutPlayer = null;
			if (result.isSuccess)
			{
				commonInfo = GetCommonInfo(ack);
				if (ack.ContainsKey("KNOCKOUT_PLAYER"))
				{
					knockoutPlayer = JsonMapper.ToObject<List<KnockOutGameInfo>>(ack["KNOCKOUT_PLAYER"].ToJson());
				}
			}

			if (callback != null)
			{
				callback(result, commonInfo, knockoutPlayer);
			}
		});
	}

	/// <summary>
	/// Request Knock Match Info
	/// 킬주전 시작시 상대 유저 정보 요청 
	/// </summary>
	public static void RequestMatchInfo(OnRequestMatchInfo callback)
	{
		var req = new JsonData();

		TelteRexController.Instance.SendPacket("KnockOut/RequestKnockoutMatchInfo", req, (result, req_data, ack) =>
		{
			var commonInfo = new CommonInfo();
			MatchUserProfile pickedNpcData = null;
			if (result.isSuccess)
			{
				commonInfo = GetCommonInfo(ack);
				if (ack.ContainsKey("PICKED_NPC_DATA"))
				{
					// PICKED_NPC_DATA is mapped to MatchUserProfile here, while
					// RequestMatchProfile maps the same key to UserProfileData.
					pickedNpcData = JsonMapper.ToObject<MatchUserProfile>(ack["PICKED_NPC_DATA"].ToJson());
				}
			}

			if (callback != null)
			{
				callback(result, commonInfo, pickedNpcData);
			}
		});
	}

	/// <summary>
	/// Request Knockout Match Profile
	/// 킬주전 매칭 상대방 프로필 정보 요청
	/// </summary>
	public static void RequestMatchProfile(OnRequestMatchProfile callback)
	{
		var req = new JsonData();

		TelteRexController.Instance.SendPacket("KnockOut/RequestKnockoutMatchProfile", req, (result, req_data, ack) =>
		{
			UserProfileData npcData = null;

			// Unlike the other requests, this one never calls GetCommonInfo, and the key check is
			// folded into the success test.
			if (result.isSuccess && ack.ContainsKey("PICKED_NPC_DATA"))
			{
				npcData = JsonMapper.ToObject<UserProfileData>(ack["PICKED_NPC_DATA"].ToJson());
			}

			if (callback != null)
			{
				callback(result, npcData);
			}
		});
	}

	/// <summary>
	/// Request Knockout Match Start
	/// 경기시작, 상대 로그와 경기 데이터 반환 
	/// </summary>
	public static void RequestMatchStart(OnRequestMatchStart callback)
	{
		var req = new JsonData();

		TelteRexController.Instance.SendPacket("KnockOut/RequestKnockoutMatchStart", req, (result, req_data, ack) =>
		{
			var commonInfo = new CommonInfo();
			List<PlayLog> enemyLogData = null;
			GamePlayData gamePlayData = null;
			if (result.isSuccess)
			{
				commonInfo = GetCommonInfo(ack);
				if (ack.ContainsKey("ENEMY_LOG_DATA"))
				{
					enemyLogData = JsonMapper.ToObject<List<PlayLog>>(ack["ENEMY_LOG_DATA"].ToJson());
				}
				if (ack.ContainsKey("GAME_PLAY_DATA"))
				{
					gamePlayData = JsonMapper.ToObject<GamePlayData>(ack["GAME_PLAY_DATA"].ToJson());
				}
                // Runs only on success and after both parses, so MatchService gets the whole ack
                // before the callback sees the parsed values.
                MatchService.ApplyPlayData(ack);
			}

			if (callback != null)
			{
				callback(result, commonInfo, enemyLogData, gamePlayData);
			}
		});
	}

	/// <summary>
	/// Request Knockout Match Result
	/// 경기 결과 보내기, 보상과 경기 정보 반환 
	/// </summary>
	public static void RequestMatchResult(KnockOutMatchAnalytics analytics, OnRequestMatchResult callback)
	{
		var req = new JsonData();
		// The analytics object is serialized to a JSON string and parsed back into JsonData. That
		// way it nests under KOUT_RESULT as a JSON object rather than as a string.
		req["KOUT_RESULT"] = JsonMapper.ToObject(JsonMapper.ToJson(analytics));

		TelteRexController.Instance.SendPacket("KnockOut/RequestKnockoutMatchResult", req, (result, req_data, ack) =>
		{
			var commonInfo = new CommonInfo();
			KnockOutPlayerInfo knockoutInfo = null;
			List<KnockOutGameInfo> knockoutPlayer = null;
			List<RewardItem> knoutIntervalReward = null;
			List<RewardItem> knoutWinReward = null;
			int addKpointCount = 0;
			List<PlayLog> playLogs = null;
			// On success the ack also feeds RewardService and the profile refresh. Both happen
			// before the callback, and they run even when the callback is null.
			if (result.isSuccess)
			{
				commonInfo = GetCommonInfo(ack);
				if (ack.ContainsKey("KNOCKOUT_INFO"))
				{
					knockoutInfo = JsonMapper.ToObject<KnockOutPlayerInfo>(ack["KNOCKOUT_INFO"].ToJson());
				}
				if (ack.ContainsKey("KNOCKOUT_PLAYER"))
				{
					knockoutPlayer = JsonMapper.ToObject<List<KnockOutGameInfo>>(ack["KNOCKOUT_PLAYER"].ToJson());
				}
				if (ack.ContainsKey("KNOUT_INTERVAL_REWARD"))
				{
					knoutIntervalReward = JsonMapper.ToObject<List<RewardItem>>(ack["KNOUT_INTERVAL_REWARD"].ToJson());
				}
				if (ack.ContainsKey("KNOUT_WIN_REWARD"))
				{
					knoutWinReward = JsonMapper.ToObject<List<RewardItem>>(ack["KNOUT_WIN_REWARD"].ToJson());
				}
                if (ack.ContainsKey("REWARD_ITEM_INFO"))
                {
                    // These rewards are applied through RewardService as soon as they arrive and
                    // are not passed to the callback, unlike the interval and win reward lists.
                    var info = JsonMapper.ToObject<List<GameItemReward>>(ack["REWARD_ITEM_INFO"].ToJson());
                    RewardService.ApplyReward(info);
                }
				if (ack.ContainsKey("ADD_KPOINT_COUNT"))
				{
					addKpointCount = (int)ack["ADD_KPOINT_COUNT"];
				}
				if (ack.ContainsKey("PLAY_LOG_LIST"))
				{
					// Parsed with ParseArray instead of JsonMapper, the only list in this file
					// read that way; playLogs stays null when the key is absent.
					playLogs = ack["PLAY_LOG_LIST"].ParseArray<PlayLog>();
				}
                // refresh profile
                PCDataManager.instance.RefreshProfile(ack, true);
            }

            if (callback != null)
			{
				callback(result, commonInfo, knockoutInfo, knockoutPlayer, knoutIntervalReward, knoutWinReward, addKpointCount, playLogs);
			}
		});
	}

	/// <summary>
	/// Request Knockout Update 
	/// dp변경시 서버로 정보 전송
	/// </summary>
	public static void RequestUpdateDP(int dp, int rp, int characterId, OnRequestUpdateDP callback)
	{
		var req = new JsonData();
		// DP, RP and character id are sent together. The reply carries only the common flags, so
		// the result and CommonInfo are all the callback learns.
		req["DP"] = dp;
		req["RP"] = rp;
		req["CHARACTER_ID"] = characterId;

		TelteRexController.Instance.SendPacket("KnockOut/RequestKnockoutUpdateDP", req, (result, req_data, ack) =>
		{
			var commonInfo = new CommonInfo();
			if (result.isSuccess)
			{
				commonInfo = GetCommonInfo(ack);
			}

			if (callback != null)
			{
				callback(result, commonInfo);
			}
		});
	}
}
