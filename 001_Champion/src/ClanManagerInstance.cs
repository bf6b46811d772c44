/*
 * Holds the player's clan state in one singleton, filled from ClanService callbacks or from raw
 * acks. Each wrapper stores what a successful answer brings and then hands the answer on to the
 * caller's callback. SetClan is the shared path for clan info and members, and it keeps
 * PCDataManager's ClanIdx in step; ClearClan empties the clan caches on OnReset and after leaving.
 * The screen-facing properties read only these caches, so they give empty or zero values until the
 * matching request has succeeded.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Maldives_PH2;
using Evdebex.Clan;
using Evdebex.GameItem;
using Evdebex.MatchRound;
using Evdebex.Rewards;
using Evdebex.UserData;
using TelteRex;
using TelteRex.Core;
using TelteRex.LitJson;
using TelteRex.Util;
using UnityEngine;

/// <summary>
/// The player's clan as the clan screens read it: the clan, its members, rewards, league, war and
/// chat. Each request goes through ClanService, keeps what the answer brings, then calls back.
/// </summary>
public class ClanManager : MonoSingleton<ClanManager>
{
	/// <summary>
	/// Callback of the raw GetMyClanInfo overload. The matching, stamp and skill-list arguments are
	/// the manager's fields after the answer, so on failure they carry the earlier values.
	/// </summary>
	public delegate void OnMyClanInfo(MaldivesResult result, ClanInfo info, List<ClanMemberInfo> members, ClanMatchingStateInfo matchingInfo,
		ClanStampInfo stampInfo, List<ClanSkillSlotItem> skillSlotInfoList, List<ClanSkillItem> clanSkillItems);
	/// <summary>
	/// Callback of the short JoinClanMember overload, which passes on only the result, the server's
	/// code and the play logs.
	/// </summary>
	public delegate void OnJoinResult(MaldivesResult result, int resultCode, List<PlayLog> playLogList);
	public delegate void OnConsumeClanItem(MaldivesResult result, bool useSuccess);

	public ClanInfo clanInfo;
	public List<ClanMemberInfo> clanMemberList;
	public ClanMemberInfo myClanMemberInfo;
	public ClanRewardInfo clanRewardInfo;   // null until the clan is read
	/// <summary>
	/// Starts as an empty object. GetMyClanInfo may replace it; the ClanService overload stores
	/// seasonRank as given, even when it is null.
	/// </summary>
	public ClanRankInfo clanSeasonRankInfo = new ClanRankInfo();
	public ClanMatchingStateInfo clanMatchingInfo;
	public ClanStampInfo clanStampInfo;
	public ClanSkillSlotItem clanSkillSlotInfo;
	public List<ClanSkillItem> clanSkillItemList;
	/// <summary>
	/// myClanInventory is this clan's stock, and clan1Inventory and clan2Inventory are the two
	/// sides' stocks read with the war info.
	/// </summary>
	public ClanInventory myClanInventory, clan1Inventory, clan2Inventory;
	/// <summary>
	/// This class only sets it to false, when GetClanInventory succeeds.
	/// </summary>
	public bool isNeedRefreshClanInventory;
	public List<ClanInfo> recommendClanList;
	public List<ClanJoinHistoryInfo> clanJoinReqList;
	public ClanProfileInfo lastClanProfileInfo;

	/// <summary>
	/// This week's and last week's divisions, both filled by RefreshClanLeagueRanking; the ranking
	/// request and GetClanWarResult send the current one.
	/// </summary>
	public ClanDivisionInfo clanDivisionInfo, prevClanDivisionInfo;
	public List<ClanRankingItem> clanRankingList;
	public Dictionary<int, List<ClanTopRankingItem>> clanDivisionTopRankingList;
	public List<ClanWarLogInfo> clanWarLogList;
	public List<ClanWinPointRankingItem> clanWinPointRankingList;
	/// <summary>
	/// Stays -1 until RefreshClanLeagueRanking succeeds.
	/// </summary>
	public int PrevWeekIdx = -1;
	public List<ClanRankingItem> prevRankingList;
	public List<ClanLeagueAwardData> AwardList = new List<ClanLeagueAwardData>();
	public List<RewardItem> RewardList;
	/// <summary>
	/// True when last week's reward has not been received and a previous division exists.
	/// </summary>
	public bool IsPossiblePrevAward;

	public ClanWarInfo clanWarInfo;
	public List<ClanWarStageInfo> warStageInfoList1, warStageInfoList2;
	public ClanWarDefenceInfo clanWarDefenceInfo;
	public List<long> attackTargetList;
	public List<ClanWarBattleLogInfo> clanWarBattleLogList;
	public ClanWarStageInfo selectedWarStageInfo;
	public ClanMatchUserProfile currentWarTargetProfile;
	/// <summary>
	/// Set, in UTC, on each successful GetClanWarInfo.
	/// </summary>
	public DateTime lastRefreshWarInfoTime;
	/// <summary>
	/// The war that GetClanWarResult asks about. It is set when GetClanWarInfo reports the war
	/// ended, and reset to 0 after a successful result read.
	/// </summary>
	public long PrevWarIdx;
	public bool isClanMatchFirst = true;
	public int lastWarTabIdx;
	public string restorePanelName;
	public long saveMemberIndx;

	public ClanChatInfo lastClanChatInfo;
	/// <summary>
	/// Set by KeepChat when the newest message is newer than the saved tick, and cleared by
	/// UpdateLastClanChatTimeTick.
	/// </summary>
	public bool isNewClanChatMessage;

	public string ClanMarkPath = "Texture/ClanMark/";

	/// <summary>
	/// Empty until Init supplies a table, so clanMaxLevel reads 0 and GetClanLevelExpInfo returns
	/// null until then.
	/// </summary>
	List<ClanLevelExpInfo> levelTable = new List<ClanLevelExpInfo>();
	/// <summary>
	/// PlayerPrefs key holding, as a string, the Ticks of the last chat message the player has
	/// seen.
	/// </summary>
	const string ChatTickKey = "CLAN_CHAT_LAST_TICK";

	public override void Init(Intent it)
	{
		// When the entry is not a List<ClanLevelExpInfo>, the cast gives null and the current
		// table stays.
		List<ClanLevelExpInfo> table = it != null ? it["CLAN_LEVEL_TABLE"] as List<ClanLevelExpInfo> : null;
		if (table != null)
			levelTable = table;
	}

	public override void OnReset()
	{
		// A reset drops the clan state just as leaving does.
		ClearClan();
	}

	#region what the screens read

	/// <summary>
	/// Falls back to PCDataManager's ClanIdx before the clan is read, so requests sent before
	/// GetMyClanInfo still carry the player's clan.
	/// </summary>
	public long ClanIdx { get { return clanInfo != null ? clanInfo.ClanIdx : MonoSingleton<PCDataManager>.instance.ClanIdx; } }

	/// <summary>
	/// 0 while no clan is loaded.
	/// </summary>
	public long MasterIdx { get { return clanInfo != null ? clanInfo.MasterMemberIdx : 0; } }

	/// <summary>The war last read (GetClanWarInfo); -1 before any.</summary>
	public long WarIdx = -1;

	public int clanMaxLevel
	{
		get
		{
			// A full scan of the table; an empty table gives 0.
			int max = 0;
			foreach (ClanLevelExpInfo info in levelTable)
				max = Math.Max(max, info.Level);
			return max;
		}
	}

	public ClanLevelExpInfo GetClanLevelExpInfo(int level)
	{
		// The first row with that level, or null.
		return levelTable.Find(info => info.Level == level);
	}

	/// <summary>The clan's place in its division ranking, from 1; 0 when not ranked.</summary>
	public int divisionRank
	{
		// FindIndex gives -1 when the clan is absent, so adding 1 yields 0; the third entry yields
		// 3.
		get { return clanRankingList == null ? 0 : clanRankingList.FindIndex(item => item.ClanIdx == ClanIdx) + 1; }
	}

	/// <summary>Time until the league ranking turns over (Monday 00:00 UTC).</summary>
	public TimeSpan NextRankingRemainTime
	{
		get
		{
			DateTime now = CommonUtil.UTCNow;
			// Days ahead to the next Monday. On a Wednesday, (1 - 3 + 7) % 7 = 5, so at Wednesday
			// 10:00 the remaining time is 4 days 14 hours.
			int days = ((int)DayOfWeek.Monday - (int)now.DayOfWeek + 7) % 7;
			// On a Monday, days is 0, and the turn is taken as seven days later, since that day's
			// midnight has already passed.
			DateTime next = now.Date.AddDays(days == 0 ? 7 : days);
			return next - now;
		}
	}

	/// <summary>
	/// None before any war info is held; otherwise Ready before StartDate, Start until EndDate, and
	/// End from EndDate on, all compared in UTC.
	/// </summary>
	public ClanState GetClanWarState()
	{
		if (clanWarInfo == null)
			return ClanState.None;
		DateTime now = CommonUtil.UTCNow;
		if (now < clanWarInfo.StartDate)
			return ClanState.Ready;
		return now < clanWarInfo.EndDate ? ClanState.Start : ClanState.End;
	}

	public ClanWarStageInfo GetMyClanWarStageInfo()
	{
		return FindStage(MonoSingleton<PCDataManager>.instance.MEMBER_IDX);
	}

	public ClanWarStageInfo GetTargetWarStageInfo(long memberIdx)
	{
		return FindStage(memberIdx);
	}

	ClanWarStageInfo FindStage(long memberIdx)
	{
		// Searches the first side's stages, then the second's, skipping a list not yet read; null
		// when the member is on neither side.
		foreach (List<ClanWarStageInfo> list in new[] { warStageInfoList1, warStageInfoList2 })
			if (list != null)
			{
				ClanWarStageInfo stage = list.Find(s => s.MemberIdx == memberIdx);
				if (stage != null)
					return stage;
			}
		return null;
	}

	public bool IsAlreadyAttackTarget(long memberIdx)
	{
		return attackTargetList != null && attackTargetList.Contains(memberIdx);
	}

	public bool IsEquippedClanDefenseGlove(long sn)
	{
		ClanWarDefenceInfo d = clanWarDefenceInfo;
		// A glove counts only when defence info is held, a war has been read (WarIdx not -1) and
		// sn is not 0. It then matches any of the three glove slots.
		return d != null && WarIdx != -1 && sn != 0 && (d.GloveSn1 == sn || d.GloveSn2 == sn || d.GloveSn3 == sn);
	}

	public ClanWarDefenceInfo GetCloneClanWarDefenceInfo()
	{
		// Copies by a JSON round trip, so edits to the copy do not reach the cached defence info;
		// null when none is held.
		return clanWarDefenceInfo == null ? null : JsonMapper.ToObject<ClanWarDefenceInfo>(JsonMapper.ToJson(clanWarDefenceInfo));
	}

	public bool FindAwardData(long memberIdx, out ClanLeagueAwardData data)
	{
		data = AwardList == null ? null : AwardList.Find(a => a.MemberIdx == memberIdx);
		return data != null;
	}

	public ClanRankingItem GetPrevRankingItem(long masterIdx)
	{
		return prevRankingList == null ? null : prevRankingList.Find(item => item.MasterMemberIdx == masterIdx);
	}

	/// <summary>The place (from 1) of the clan whose master this is, last week's or this week's.</summary>
	public int GetRank(long masterIdx, bool isPrev)
	{
		List<ClanRankingItem> list = isPrev ? prevRankingList : clanRankingList;
		// 0 when the list is missing or the master's clan is not in it.
		return list == null ? 0 : list.FindIndex(item => item.MasterMemberIdx == masterIdx) + 1;
	}

	public void ShowLastWeekPopupInfo()
	{
		// Shows last week's division and rewards as RefreshClanLeagueRanking cached them.
		Intent it = new Intent();
		it.AddIntentData("DIVISION_INFO", prevClanDivisionInfo);
		it.AddIntentData("REWARD_LIST", RewardList);
		UIPopupUtil.ShowPopup("UIClanSeasonRewardPopup", it);
	}

	public void SetMyClanSkill(List<ClanSkillItem> skills, ClanSkillSlotItem slot)
	{
		clanSkillItemList = skills;
		clanSkillSlotInfo = slot;
	}

	public void UpdateClanExpChangeInfo(ClanExpChangeInfo info)
	{
		// Ignored when there is no change info or no clan loaded; only Level and AccrueExp are
		// copied.
		if (info == null || clanInfo == null)
			return;
		clanInfo.Level = info.NewLevel;
		clanInfo.AccrueExp = info.NewClanAccrueExp;
	}

	public void UpdateLastClanChatTimeTick()
	{
		// Saves the newest chat's Ticks so that the next KeepChat compares against it. The flag
		// clears even when no chat has been read.
		if (lastClanChatInfo != null)
			PlayerPrefs.SetString(ChatTickKey, lastClanChatInfo.SubmitDateTime.Ticks.ToString());
		isNewClanChatMessage = false;
	}

	#endregion

	#region clan membership

	/// <summary>
	/// Some caches survive this, among them clanSeasonRankInfo, clanSkillItemList and last week's
	/// league data. PCDataManager's ClanIdx is also left as it is.
	/// </summary>
	void ClearClan()
	{
		clanInfo = null;
		clanMemberList = null;
		myClanMemberInfo = null;
		clanRewardInfo = null;
		clanMatchingInfo = null;
		clanStampInfo = null;
		myClanInventory = null;
		clanDivisionInfo = null;
		clanRankingList = null;
		clanWarInfo = null;
		WarIdx = -1;
		warStageInfoList1 = warStageInfoList2 = null;
		clanWarDefenceInfo = null;
		lastClanChatInfo = null;
	}

	/// <summary>
	/// A null argument keeps what is cached, so callers can pass only the info or only the members.
	/// </summary>
	void SetClan(ClanInfo info, List<ClanMemberInfo> members)
	{
		if (info != null)
		{
			clanInfo = info;
			// Keeps PCDataManager in step, which ClanIdx falls back on.
			MonoSingleton<PCDataManager>.instance.ClanIdx = info.ClanIdx;
		}
		if (members != null)
		{
			clanMemberList = members;
			long me = MonoSingleton<PCDataManager>.instance.MEMBER_IDX;
			// Becomes null when the player is not in the new member list.
			myClanMemberInfo = members.Find(m => m.MemberIdx == me);
		}
	}

	public void GetMyClanInfo(long clanIdx, ClanService.OnGetMyClanInfo callback)
	{
		ClanService.GetMyClanInfo(clanIdx, (result, info, members, rewardInfo, seasonRank) =>
		{
			// On failure nothing is stored and only the callback runs.
			if (result.isSuccess)
			{
				SetClan(info, members);
				// A missing reward section keeps the earlier reward info, but seasonRank is stored
				// even when null.
				if (rewardInfo != null)
					clanRewardInfo = rewardInfo;
				clanSeasonRankInfo = seasonRank;
			}
			if (callback != null)
				callback(result, info, members, rewardInfo, seasonRank);
		});
	}

	/// <summary>The same request, read with the matching, attendance and clan skill sections.</summary>
	public void GetMyClanInfo(long clanIdx, OnMyClanInfo callback)
	{
		JsonData request = new JsonData();
		request["CLAN_IDX"] = clanIdx;
		TelteRexController.Instance.SendPacket("Clan/GetMyClanInfo", request, (MaldivesResult result, JsonData req, JsonData ack) =>
		{
			ClanInfo info = null;
			List<ClanMemberInfo> members = null;
			List<ClanSkillSlotItem> slots = null;
			// On failure info, members and slots stay null for the callback.
			if (result.isSuccess)
			{
				info = Read<ClanInfo>(ack, "CLAN_INFO");
				members = Read<List<ClanMemberInfo>>(ack, "CLAN_MEMBER_LIST");
				SetClan(info, members);
				// ?? keeps the cached value when a section is absent. Matching and stamp info have
				// no such fallback and become null when absent.
				clanRewardInfo = Read<ClanRewardInfo>(ack, "CLAN_REWARD") ?? clanRewardInfo;
				clanSeasonRankInfo = Read<ClanRankInfo>(ack, "CLAN_SEASON_RANK") ?? clanSeasonRankInfo;
				clanMatchingInfo = Read<ClanMatchingStateInfo>(ack, "MATCHING_STATE_INFO");
				clanStampInfo = Read<ClanStampInfo>(ack, "STAMP_INFO");
				slots = Read<List<ClanSkillSlotItem>>(ack, "CLAN_SKILL_SLOT_INFO");
				// Only the first slot entry is kept, and an empty or missing list keeps the
				// earlier one.
				clanSkillSlotInfo = slots != null && slots.Count > 0 ? slots[0] : clanSkillSlotInfo;
				clanSkillItemList = Read<List<ClanSkillItem>>(ack, "CLAN_SKILL_INFO_LIST") ?? clanSkillItemList;
			}
			if (callback != null)
				callback(result, info, members, clanMatchingInfo, clanStampInfo, slots, clanSkillItemList);
		});
	}

	static T Read<T>(JsonData ack, string key) where T : class
	{
		// Null when the ack or the key is missing or the value is null. Otherwise the section is
		// written back to JSON and mapped to T.
		return ack != null && ack.ContainsKey(key) && ack[key] != null ? JsonMapper.ToObject<T>(ack[key].ToJson()) : null;
	}

	public void RequestRefreshClanInfo(ClanService.OnRefreshClanInfoResult callback)
	{
		ClanService.RequestRefreshClanInfo(ClanIdx, (result, info, matchingInfo, skills, attendCount) =>
		{
			if (result.isSuccess)
			{
				// Only the clan info is stored and the members stay as they were. Matching info is
				// stored as given, while skills keep the earlier list when the answer has none.
				SetClan(info, null);
				clanMatchingInfo = matchingInfo;
				if (skills != null)
					clanSkillItemList = skills;
			}
			if (callback != null)
				callback(result, info, matchingInfo, skills, attendCount);
		});
	}

	public void GetClanProfileInfo(long clanIdx, ClanService.OnGetClanProfileInfo callback)
	{
		ClanService.GetClanProfileInfo(clanIdx, (result, info) =>
		{
			// Kept so that other screens can reread the last profile opened.
			if (result.isSuccess)
				lastClanProfileInfo = info;
			if (callback != null)
				callback(result, info);
		});
	}

	public void GetClanInventory(ClanService.OnGetClanInventory callback)
	{
		ClanService.GetClanInventory(ClanIdx, (result, inventory) =>
		{
			if (result.isSuccess)
			{
				myClanInventory = inventory;
				isNeedRefreshClanInventory = false;
			}
			if (callback != null)
				callback(result, inventory);
		});
	}

	public void GetClanRecommendList(ClanService.OnClanRecommendList callback)
	{
		ClanService.GetClanRecommendList((result, list) =>
		{
			// A null list is stored as an empty one, though the callback still gets the answer's
			// list, which may be null.
			if (result.isSuccess)
				recommendClanList = list ?? new List<ClanInfo>();
			if (callback != null)
				callback(result, list);
		});
	}

	public void SearchClan(string clanName, ClanService.OnSearchClan callback)
	{
		// Nothing is cached from a search.
		ClanService.SearchClan(clanName, callback);
	}

	public void GetClanJoinReqList(ClanService.OnGetClanJoinReqList callback)
	{
		ClanService.GetClanJoinReqList((result, list) =>
		{
			if (result.isSuccess)
				clanJoinReqList = list ?? new List<ClanJoinHistoryInfo>();
			if (callback != null)
				callback(result, list);
		});
	}

	public void GetClanJoinRecvList(ClanService.OnGetClanJoinRecvList callback)
	{
		ClanService.GetClanJoinRecvList((result, list) =>
		{
			// the master's wait tab removes accepted/rejected requests from clanJoinReqList
			if (result.isSuccess)
				clanJoinReqList = list ?? new List<ClanJoinHistoryInfo>();
			// Fills the same clanJoinReqList as GetClanJoinReqList, so the field holds whichever
			// answered last. Here the callback gets an empty list in place of null.
			if (callback != null)
				callback(result, list ?? new List<ClanJoinHistoryInfo>());
		});
	}

	public void CreateClan(bool isCash, string clanName, string symbolMarkId, string introduction, bool isAutoJoin, Action onResult)
	{
		ClanService.CreateClan(isCash, clanName, symbolMarkId, introduction, isAutoJoin, (result, playLogs, info, members) =>
		{
			// On failure the error popup is shown and onResult is not called.
			if (!result.isSuccess)
			{
				UIPopupShortcut.CreateServerRequestFailed(result);
				return;
			}
			SetClan(info, members);
			if (onResult != null)
				onResult();
		});
	}

	public void JoinClanMember(long clanIdx, ClanService.OnJoinClanMember callback)
	{
		ClanService.JoinClanMember(clanIdx, (result, code, playLogs, info, members, rewardInfo, seasonRank) =>
		{
			if (result.isSuccess)
			{
				SetClan(info, members);
				if (rewardInfo != null)
					clanRewardInfo = rewardInfo;
				// The joined clan is taken off the recommendation list only when the server code
				// is 0.
				if (recommendClanList != null && code == 0)
					recommendClanList.RemoveAll(c => c.ClanIdx == clanIdx);
			}
			if (callback != null)
				callback(result, code, playLogs, info, members, rewardInfo, seasonRank);
		});
	}

	public void JoinClanMember(long clanIdx, OnJoinResult callback)
	{
		// Forwards to the full overload, where the join is cached, and passes on only the result,
		// code and play logs.
		JoinClanMember(clanIdx, (ClanService.OnJoinClanMember)((result, code, playLogs, info, members, rewardInfo, seasonRank) =>
		{
			if (callback != null)
				callback(result, code, playLogs);
		}));
	}

	public void JoinCancelClanMember(long clanIdx, long masterIdx, ClanService.OnJoinCancelClanMember callback)
	{
		ClanService.JoinCancelClanMember(clanIdx, masterIdx, (result, code, idx) =>
		{
			// Removes the cancelled request by the clan index that the server returns.
			if (result.isSuccess && clanJoinReqList != null)
				clanJoinReqList.RemoveAll(j => j.ClanIdx == idx);
			if (callback != null)
				callback(result, code, idx);
		});
	}

	public void LeaveClanMember(long clanIdx, ClanService.OnLeaveClanMember callback)
	{
		ClanService.LeaveClanMember(clanIdx, result =>
		{
			if (result.isSuccess)
			{
				// ClearClan leaves PCDataManager alone, so its ClanIdx is zeroed here, and ClanIdx
				// then reads 0.
				ClearClan();
				MonoSingleton<PCDataManager>.instance.ClanIdx = 0;
			}
			if (callback != null)
				callback(result);
		});
	}

	#endregion

	#region clan management

	public void AcceptClanMember(long clanIdx, long memberIdx, Action onDone)
	{
		ClanService.AcceptClanMember(clanIdx, memberIdx, (result, playLogs, info, members) =>
		{
			if (result.isSuccess)
			{
				SetClan(info, members);
				// The new member list is stored before onDone runs; on failure the error popup
				// replaces onDone.
				Done(onDone);
			}
			else
				UIPopupShortcut.CreateServerRequestFailed(result);
		});
	}

	public void RejectClanMember(long clanIdx, long memberIdx, Action onDone)
	{
		ClanService.RejectClanMember(clanIdx, memberIdx, result => Finish(result, onDone));
	}

	public void ExpelClanMember(long memberIdx, Action onDone)
	{
		ClanService.ExpelClanMember(ClanIdx, memberIdx, (result, info, members) =>
		{
			if (result.isSuccess)
				SetClan(info, members);
			Finish(result, onDone);
		});
	}

	public void ChangeClanMaster(long memberIdx, Action onDone)
	{
		ClanService.ChangeClanMaster(ClanIdx, memberIdx, (result, info, members) =>
		{
			if (result.isSuccess)
				SetClan(info, members);
			Finish(result, onDone);
		});
	}

	/// <summary>
	/// Shared ending: onDone runs only on success, and the server error popup shows otherwise.
	/// </summary>
	static void Finish(MaldivesResult result, Action onDone)
	{
		if (result.isSuccess)
			Done(onDone);
		else
			UIPopupShortcut.CreateServerRequestFailed(result);
	}

	static void Done(Action onDone)
	{
		if (onDone != null)
			onDone();
	}

	public void ChangeClanOption(long clanIdx, bool isAutoJoin, bool isShowRecommend, bool isShowSearch, ClanService.OnChangeClanOption callback)
	{
		// Sends the cached JoinCondition unchanged, or 0 when no clan is loaded.
		int joinCondition = clanInfo != null ? clanInfo.JoinCondition : 0;
		ClanService.ChangeClanOption(clanIdx, isAutoJoin, isShowRecommend, isShowSearch, joinCondition, Keep(callback));
	}

	public void ChangeClanMark(string symbolMarkId, ClanService.OnChangeClanOption callback)
	{
		ClanService.ChangeClanMark(ClanIdx, symbolMarkId, Keep(callback));
	}

	public void UpdateClanName(string name, ClanService.OnChangeClanOption callback)
	{
		ClanService.UpdateClanName(ClanIdx, name, Keep(callback));
	}

	ClanService.OnChangeClanOption Keep(ClanService.OnChangeClanOption callback)
	{
		// A successful answer stores the clan info and keeps the members; a failed one shows the
		// error popup. The caller's callback runs in both cases.
		return (result, info) =>
		{
			if (result.isSuccess)
				SetClan(info, null);
			else
				UIPopupShortcut.CreateServerRequestFailed(result);
			if (callback != null)
				callback(result, info);
		};
	}

	#endregion

	#region rewards, attendance, donation, skills

	public void RequestClanDailyReward(ClanService.OnClanDailyReward callback)
	{
		ClanService.RequestClanDailyReward((result, rewards) =>
		{
			if (result.isSuccess)
				clanRewardInfo.HasDailyReward = false;
			if (callback != null)
				callback(result, rewards);
		});
	}

	public void RequestClanBoxReward(ClanService.OnClanDailyReward callback)
	{
		ClanService.RequestClanBoxReward((result, rewards) =>
		{
			if (result.isSuccess)
				clanRewardInfo.HasDonationReward = false;
			if (callback != null)
				callback(result, rewards);
		});
	}

	public void RequestGetSeasonReward()
	{
		// Takes no callback, so the cached flag is the only effect.
		ClanService.RequestGetSeasonReward(result =>
		{
			if (result.isSuccess)
				clanRewardInfo.HasSeasonReward = false;
		});
	}

	public void DonateItem(List<long> gloveSnList, ClanService.OnDonateResult callback)
	{
		ClanService.DonateItem(gloveSnList, (result, clanPoint, info) =>
		{
			// Stores the clan info that the donation returns and keeps the members.
			if (result.isSuccess)
				SetClan(info, null);
			if (callback != null)
				callback(result, clanPoint, info);
		});
	}

	public void AttendClanStamp(ClanService.OnAttendClanStamp callback)
	{
		ClanService.AttendClanStamp(ClanIdx, (result, stampInfo, reward, expInfo) =>
		{
			if (result.isSuccess)
			{
				// Keeps the earlier stamp info when none is returned, then applies the level and
				// exp change.
				clanStampInfo = stampInfo ?? clanStampInfo;
				UpdateClanExpChangeInfo(expInfo);
			}
			if (callback != null)
				callback(result, stampInfo, reward, expInfo);
		});
	}

	public void RecvRewardClanStamp(ClanService.OnRecvRewardClanStamp callback)
	{
		// Passed straight through, with nothing cached.
		ClanService.RecvRewardClanStamp(ClanIdx, callback);
	}

	public void AllSendSpiritGold(ClanService.OnAllSendSpiritGold callback)
	{
		ClanService.RequestAllSendSpiritGold(ClanIdx, callback);
	}

	public void RequestPurchaseClanSkill(short skillId, ClanService.OnPurchaseClanSkillResult callback)
	{
		ClanService.RequestPurchaseClanSkill(ClanIdx, skillId, (result, moneyType, amount, skill) =>
		{
			if (result.isSuccess && skill != null)
			{
				// Creates the list on the first purchase, then appends the bought skill.
				if (clanSkillItemList == null)
					clanSkillItemList = new List<ClanSkillItem>();
				clanSkillItemList.Add(skill);
			}
			if (callback != null)
				callback(result, moneyType, amount, skill);
		});
	}

	/// <summary>Uses one clan item in a fight: the clan inventory answers whether any was left.</summary>
	public void RequestConsumeClanItem(long clanIdx, long memberIdx, byte slotNo, eIAPGoodsType goodsType, OnConsumeClanItem callback)
	{
		JsonData request = new JsonData();
		request["CLAN_IDX"] = clanIdx;
		request["MEMBER_IDX"] = memberIdx;
		request["SLOT_NO"] = (int)slotNo;
		request["GOODS_TYPE"] = goodsType.ToString();
		TelteRexController.Instance.SendPacket("Clan/ConsumeClanItem", request, (MaldivesResult result, JsonData req, JsonData ack) =>
		{
			// False on failure, a missing ack or a missing USE_SUCCESS; otherwise the value is
			// read as a JSON boolean.
			bool used = result.isSuccess && ack != null && ack.ContainsKey("USE_SUCCESS") && (bool)ack["USE_SUCCESS"];
			if (callback != null)
				callback(result, used);
		});
	}

	#endregion

	#region league and rankings

	/// <summary>Last week's result (division, awards) and then this week's league ranking.</summary>
	public void RefreshClanLeagueRanking(Action onDone)
	{
		// The ranking request is nested here so that it sends the division this answer has just
		// stored.
		ClanService.RequestClanPrevReward(ClanIdx, (prevResult, isRecvReward, division, prevDivision, prevWeekIdx, prevRanking, prevPoints, awards, rewards) =>
		{
			if (prevResult.isSuccess)
			{
				clanDivisionInfo = division;
				prevClanDivisionInfo = prevDivision;
				PrevWeekIdx = prevWeekIdx;
				prevRankingList = prevRanking;
				AwardList = awards ?? new List<ClanLeagueAwardData>();
				RewardList = rewards;
				IsPossiblePrevAward = !isRecvReward && prevDivision != null;
			}
			// The ranking request also runs when the previous-week request failed, using the
			// earlier division or 0.
			int div = clanDivisionInfo != null ? clanDivisionInfo.Division : 0;
			short divIdx = clanDivisionInfo != null ? clanDivisionInfo.DivisionIdx : (short)0;
			ClanService.GetClanLeagueRanking(ClanIdx, div, divIdx, (result, ranking, top, warLogs, points, byDivision) =>
			{
				if (result.isSuccess)
				{
					clanRankingList = ranking;
					clanWarLogList = warLogs;
					clanWinPointRankingList = points;
					clanDivisionTopRankingList = byDivision;
				}
				// onDone runs whether or not either request succeeded.
				Done(onDone);
			});
		});
	}

	public void RequestClanLeaderBoard(ClanService.OnClanLeaderBoard callback)
	{
		ClanService.RequestClanLeaderBoard(1, 100, callback);
	}

	#endregion

	#region clan war

	public void RequestMatchingClan(long clanIdx, byte mode, ClanService.OnRequestMatchingClan callback)
	{
		ClanService.RequestMatchingClan(clanIdx, mode, callback);
	}

	public void RequestCancelMatching(ClanService.OnCancelMatching callback)
	{
		// Uses the mode stored with the matching info, or 0 when none is held.
		byte mode = clanMatchingInfo != null ? clanMatchingInfo.Mode : (byte)0;
		ClanService.CancelMatching(ClanIdx, mode, callback);
	}

	public void GetMatchingCancelResult(ClanService.OnGetMatchingCancelResult callback)
	{
		ClanService.GetMatchingCancelResult(ClanIdx, (result, code, info) =>
		{
			if (result.isSuccess)
			{
				SetClan(info, null);
				// A finished cancel clears the matching state and stores the returned clan info.
				clanMatchingInfo = null;
			}
			if (callback != null)
				callback(result, code, info);
		});
	}

	public void GetClanWarInfo(long warIdx, long clanIdx, ClanService.OnGetClanWarInfo callback)
	{
		ClanService.GetClanWarInfo(warIdx, clanIdx, false, (result, isWarEnd, warInfo, stages1, stages2, defence, targets, inv1, inv2, logs) =>
		{
			if (result.isSuccess)
			{
				// Every war section is replaced on success, nulls included.
				lastRefreshWarInfoTime = CommonUtil.UTCNow;
				WarIdx = warIdx;
				// An ended war is kept in PrevWarIdx so that GetClanWarResult can ask for it.
				if (isWarEnd)
					PrevWarIdx = warIdx;
				clanWarInfo = warInfo;
				warStageInfoList1 = stages1;
				warStageInfoList2 = stages2;
				clanWarDefenceInfo = defence;
				attackTargetList = targets;
				clan1Inventory = inv1;
				clan2Inventory = inv2;
				clanWarBattleLogList = logs;
			}
			if (callback != null)
				callback(result, isWarEnd, warInfo, stages1, stages2, defence, targets, inv1, inv2, logs);
		});
	}

	public void GetClanWarResult(ClanService.OnGetClanWarResult callback)
	{
		int div = clanDivisionInfo != null ? clanDivisionInfo.Division : 0;
		short divIdx = clanDivisionInfo != null ? clanDivisionInfo.DivisionIdx : (short)0;
		ClanService.GetClanWarResult(PrevWarIdx, ClanIdx, div, divIdx, (result, warResult, ranking, playLogs) =>
		{
			if (result.isSuccess)
			{
				// Reset to 0 so the result is read once; a ranking in the answer replaces the
				// cached one.
				PrevWarIdx = 0;
				if (ranking != null)
					clanRankingList = ranking;
			}
			if (callback != null)
				callback(result, warResult, ranking, playLogs);
		});
	}

	public void GetClanWarTargetUserInfo(long warIdx, ClanWarStageInfo stage, ClanService.OnGetClanWarTargetUserInfo callback)
	{
		// stage must not be null, since its clan and member pick the target.
		ClanService.GetClanWarTargetUserInfo(warIdx, stage.ClanIdx, stage.MemberIdx, (result, profile) =>
		{
			if (result.isSuccess)
				currentWarTargetProfile = profile;
			if (callback != null)
				callback(result, profile);
		});
	}

	public void RequestGameStart(long warIdx, ClanWarStageInfo stage, ClanService.OnRequestGameStart callback)
	{
		ClanService.RequestGameStart(warIdx, ClanIdx, stage.ClanIdx, stage.MemberIdx, (result, matchIdx, reward, expInfo, enemyLogs) =>
		{
			// A successful start applies the clan's exp change.
			if (result.isSuccess)
				UpdateClanExpChangeInfo(expInfo);
			if (callback != null)
				callback(result, matchIdx, reward, expInfo, enemyLogs);
		});
	}

	public void UpdateDefenceItemSlot(long memberIdx, byte slotNo, eIAPGoodsType goodsType, ClanService.OnUpdateDefenceItemSlot callback)
	{
		// Sends the cached WarIdx and ClanIdx, and a returned inventory replaces myClanInventory.
		ClanService.UpdateDefenceItemSlot(WarIdx, ClanIdx, memberIdx, slotNo, goodsType, (result, stage, inventory, value) =>
		{
			if (result.isSuccess && inventory != null)
				myClanInventory = inventory;
			if (callback != null)
				callback(result, stage, inventory, value);
		});
	}

	#endregion

	#region chat

	public void RequestGetClanChatList(ClanService.OnClanChatList callback)
	{
		ClanService.RequestGetClanChatList(ClanIdx, KeepChat(callback));
	}

	public void RequestSendClanChat(string message, ClanService.OnClanChatList callback)
	{
		ClanService.RequestSendClanChat(ClanIdx, message, KeepChat(callback));
	}

	ClanService.OnClanChatList KeepChat(ClanService.OnClanChatList callback)
	{
		return (result, list) =>
		{
			// A failed or empty answer leaves the chat cache and the flag as they were.
			if (result.isSuccess && list != null && list.Count > 0)
			{
				// Finds the newest message by SubmitDateTime instead of trusting the list order.
				ClanChatInfo last = list[0];
				foreach (ClanChatInfo chat in list)
					if (chat.SubmitDateTime > last.SubmitDateTime)
						last = chat;
				lastClanChatInfo = last;
				long seen;
				// A missing or unreadable tick counts as 0, so any message is then new.
				long.TryParse(PlayerPrefs.GetString(ChatTickKey, "0"), out seen);
				isNewClanChatMessage = last.SubmitDateTime.Ticks > seen;
			}
			if (callback != null)
				callback(result, list);
		};
	}

	#endregion
}
