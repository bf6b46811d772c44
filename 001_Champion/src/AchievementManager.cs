/*
 * Init builds an Achievement object for each AchievementTable row, overlays the saved progress
 * from the intent, groups the ids by mission type into CurMissionList and records which ids are
 * already claimable. Lookups read the achievements dictionary, which stays empty until Init runs,
 * so before then they return null or false. Claims go out through AchievementService or
 * DailyMissionService, and on success MarkRewarded sets isRewarded, drops the id from completable
 * and raises Completed. Every static game hook calls CheckCompletable, which raises
 * BecameCompletable only for ids not yet in completable.
 */
using System;
using System.Collections.Generic;
using Evdebex.Achievement;
using Evdebex.DailyMission;
using Evdebex.MatchRound;
using Evdebex.StringTable;
using TelteRex;

/// <summary>
/// The player's achievements and missions, built from AchievementTable and the progress in the
/// game data (ACHIEVEMENTS, REPEAT_ACHIEVEMENTS, MISSION_DATA). Claims go to the server; the
/// game's event hooks (OnMatchEnd, OnRefreshItem, ...) re-check which achievements became
/// completable and raise BecameCompletable for them.
/// </summary>
public class AchievementManager : MonoSingleton<AchievementManager>
{
	/// <summary>
	/// Completed is raised with the id once MarkRewarded flips isRewarded; BecameCompletable is
	/// raised by CheckCompletable with the id of a newly claimable achievement.
	/// </summary>
	public event Action<int> Completed;
	public event Action<int> BecameCompletable;

	/// <summary>
	/// Keyed by AchievementID, with one entry per table row; an id missing from the table has no
	/// entry, and GetAchievement returns null for it.
	/// </summary>
	readonly Dictionary<int, Achievement> achievements = new Dictionary<int, Achievement>();
	/// <summary>
	/// Ids already known to be claimable. The set is what keeps BecameCompletable from firing twice
	/// for one id. Init fills it without raising the event, so achievements that are claimable at
	/// load are never announced.
	/// </summary>
	readonly HashSet<int> completable = new HashSet<int>();

	/// <summary>Mission ids by list (today's daily missions under Daily).</summary>
	public Dictionary<MissionType, List<int>> CurMissionList = new Dictionary<MissionType, List<int>>();

	public override void Init(Intent it)
	{
		achievements.Clear();
		CurMissionList.Clear();
		foreach (AchievementData data in AchievementTable.Items.Values)
			achievements[data.AchievementID] = Create(data);

		// An ACHIEVEMENTS status sets both the count and isRewarded (through Apply). A
		// REPEAT_ACHIEVEMENTS status only sets the count. Ids with no achievement are skipped.
		List<AchievementStatus> statuses = it != null ? it["ACHIEVEMENTS"] as List<AchievementStatus> : null;
		if (statuses != null)
			foreach (AchievementStatus status in statuses)
				Apply(status);
		List<RepeatAchievementStatus> repeats = it != null ? it["REPEAT_ACHIEVEMENTS"] as List<RepeatAchievementStatus> : null;
		if (repeats != null)
			foreach (RepeatAchievementStatus status in repeats)
			{
				Achievement a = GetAchievement(status.AchievementID);
				if (a != null)
					a.Refresh((int)status.StatusValue, true);
			}

		DailyMissionStatus daily = it != null ? it["MISSION_DATA"] as DailyMissionStatus : null;
		List<int> today = new List<int>();
		// GetTodayMission is asked only when the daily table has rows; otherwise today's list
		// stays empty.
		DailyMissionData todayData = DailyMissionTable.Items.Count > 0 ? DailyMissionTable.Instance.GetTodayMission() : null;
		if (todayData != null)
			foreach (int id in new[] { todayData.MissionId_1, todayData.MissionId_2, todayData.MissionId_3, todayData.MissionId_4, todayData.MissionId_5,
				todayData.MissionId_6, todayData.MissionId_7, todayData.MissionId_8, todayData.MissionId_9, todayData.MissionId_10 })
			{
				// A slot id with no achievement is skipped and left out of today's list. Progress
				// comes from the daily status at that mission's index in the daily table.
				Achievement a = GetAchievement(id);
				if (a == null)
					continue;
				today.Add(id);
				if (daily != null)
					a.Refresh(daily.GetMissionValue(DailyMissionTable.Instance.GetMissionIdx(id)), true);
			}
		CurMissionList[MissionType.Daily] = today;
		// Every non-daily achievement goes into the list for its mission type, in dictionary
		// order. Daily ones come only from today's ten slots, so a daily row not picked today is
		// in no list.
		foreach (Achievement a in achievements.Values)
		{
			MissionType type = a.data.missionType;
			if (type == MissionType.Daily)
				continue;
			List<int> list;
			if (!CurMissionList.TryGetValue(type, out list))
				CurMissionList[type] = list = new List<int>();
			list.Add(a.id);
		}
		// Gives every MissionType a list, even an empty one, so callers can index CurMissionList
		// directly.
		foreach (MissionType type in Enum.GetValues(typeof(MissionType)))
			if (!CurMissionList.ContainsKey(type))
				CurMissionList[type] = new List<int>();

		completable.Clear();
		foreach (Achievement a in achievements.Values)
			if (a.canComplete)
				completable.Add(a.id);
	}

	/// <summary>
	/// The subclass is chosen by mission type, so the Refresh and RefreshMissionCount overrides of
	/// DailyMission and RepeatMission apply to those rows.
	/// </summary>
	static Achievement Create(AchievementData data)
	{
		switch (data.missionType)
		{
			case MissionType.Daily: return new DailyMission(data);
			case MissionType.Repeat: return new RepeatMission(data);
			default: return new Achievement(data);
		}
	}

	void Apply(AchievementStatus status)
	{
		Achievement a = GetAchievement(status.AchievementID);
		if (a == null)
			return;
		a.Refresh((int)status.StatusValue, true);
		a.isRewarded = status.IsRewarded;
	}

	#region lookups

	public Achievement GetAchievement(int id)
	{
		Achievement a;
		return achievements.TryGetValue(id, out a) ? a : null;
	}

	public Achievement GetAutoReceiveAchievement(int id)
	{
		return GetAchievement(id);
	}

	public static bool Exists(int id)
	{
		return AchievementTable.Items.ContainsKey(id);
	}

	public bool IsRewarded(int id)
	{
		Achievement a = GetAchievement(id);
		return a != null && a.isRewarded;
	}

	public bool CanComplete(int id)
	{
		Achievement a = GetAchievement(id);
		return a != null && a.canComplete;
	}

	/// <summary>What an achievement opens is open once the achievement is claimed.</summary>
	public bool IsUnlocked(int id)
	{
		return IsRewarded(id);
	}

	public bool IsExistCompleteMission()
	{
		foreach (List<int> list in CurMissionList.Values)
			foreach (int id in list)
				if (CanComplete(id))
					return true;
		return false;
	}

	public List<int> FindMissions(List<int> list, int tab)
	{
		// Keeps the ids in list order whose Tab, cast to int, equals tab; unknown ids are dropped.
		return list.FindAll(id => GetAchievement(id) != null && (int)GetAchievement(id).data.Tab == tab);
	}

	/// <summary>Claimable first, then in progress, then claimed; by id within each.</summary>
	public static List<int> SortMissionList(List<int> list)
	{
		// Sorts a copy, so the caller's list is untouched. Example: ids 5 (claimable), 3 (in
		// progress), 2 (claimed) and 7 (claimable) get ranks 0, 1, 2 and 0, which gives the order
		// 5, 7, 3, 2.
		List<int> sorted = new List<int>(list);
		sorted.Sort((a, b) =>
		{
			int c = Rank(a).CompareTo(Rank(b));
			return c != 0 ? c : a.CompareTo(b);
		});
		return sorted;
	}

	static int Rank(int id)
	{
		// Reads instance directly, so sorting needs the manager to exist.
		AchievementManager m = instance;
		return m.CanComplete(id) ? 0 : m.IsRewarded(id) ? 2 : 1;
	}

	/// <summary>
	/// Level-up achievements whose TargetCount equals the level; there is no check on whether they
	/// are claimed.
	/// </summary>
	public List<AchievementData> GetLevelUpAchievement(int level)
	{
		List<AchievementData> list = new List<AchievementData>();
		foreach (AchievementData data in AchievementTable.Items.Values)
			if (data.missionType == MissionType.CharacterLevelup && data.TargetCount == level)
				list.Add(data);
		return list;
	}

	public static AchievementCollectData GetCollectionData(int id)
	{
		return AchievementTable.Instance.GetItemCollection(id);
	}

	public static string GetTitleText(int id)
	{
		return StringTable.Instance.GetItem(string.Format("Achievement_Title_{0}", id));
	}

	public static string GetTitleText(AchievementData data)
	{
		return data == null ? string.Empty : GetTitleText(data.AchievementID);
	}

	public static string GetDescText(int id)
	{
		AchievementData data;
		return AchievementTable.Items.TryGetValue(id, out data) ? Achievement.GetDescText(data) : string.Empty;
	}

	#endregion

	#region claims

	public void RequestComplete(int id, AchievementService.OnAchievementComplete callback)
	{
		AchievementService.RequestAchievementComplete(id, false, Claimed(id, callback));
	}

	/// <summary>Claims an achievement the server grants without the count (e.g. a first share).</summary>
	public void RequestForceComplete(int id, AchievementService.OnAchievementComplete callback)
	{
		AchievementService.RequestAchievementComplete(id, true, Claimed(id, callback));
	}

	/// <summary>
	/// On success it applies the returned status, then marks the id rewarded even when the status
	/// is null. The caller's callback runs on success and on failure, after the local state has
	/// changed.
	/// </summary>
	AchievementService.OnAchievementComplete Claimed(int id, AchievementService.OnAchievementComplete callback)
	{
		return (result, status, rewards) =>
		{
			if (result.isSuccess)
			{
				if (status != null)
					Apply(status);
				MarkRewarded(id);
			}
			if (callback != null)
				callback(result, status, rewards);
		};
	}

	public static void RequestMissionRewarded(int[] ids, DailyMissionService.OnDailyMission callback)
	{
		// Static, so ids are marked only when the manager is available; the callback runs either
		// way.
		DailyMissionService.RequestCompletedDailyMission(ids, (result, status) =>
		{
			if (result.isSuccess && available)
				foreach (int id in ids)
					instance.MarkRewarded(id);
			if (callback != null)
				callback(result, status);
		});
	}

	/// <summary>An achievement the server completed with another request (e.g. a coach hire).</summary>
	public void OnCompleteUnusally(AchievementStatus status)
	{
		Apply(status);
		if (status.IsRewarded)
			MarkRewarded(status.AchievementID);
	}

	/// <summary>The level-up achievements between the two levels were granted with the level up.</summary>
	public void OnComplateLevelUpReward(int prevLevel, int currentLevel)
	{
		// Covers the levels after prevLevel up to currentLevel. For example, 3 to 5 marks the
		// level 4 and level 5 achievements; when currentLevel is not above prevLevel, nothing is
		// marked.
		for (int level = prevLevel + 1; level <= currentLevel; level++)
			foreach (AchievementData data in GetLevelUpAchievement(level))
				MarkRewarded(data.AchievementID);
	}

	/// <summary>
	/// Returns early for unknown or already rewarded ids, so Completed fires at most once per id.
	/// </summary>
	void MarkRewarded(int id)
	{
		Achievement a = GetAchievement(id);
		if (a == null || a.isRewarded)
			return;
		a.isRewarded = true;
		completable.Remove(id);
		if (Completed != null)
			Completed(id);
	}

	#endregion

	#region game events

	/// <summary>Raises BecameCompletable for each achievement that can now be claimed.</summary>
	public void CheckCompletable()
	{
		// HashSet.Add returns false for ids already present, so only achievements that have just
		// become claimable raise the event.
		foreach (Achievement a in achievements.Values)
			if (a.canComplete && completable.Add(a.id) && BecameCompletable != null)
				BecameCompletable(a.id);
	}

	static void Check()
	{
		if (available)
			instance.CheckCompletable();
	}

	/// <summary>
	/// Every hook ignores its reason and argument and re-scans all achievements; when no instance
	/// is available, nothing happens.
	/// </summary>
	public static void OnAlways() { Check(); }
	public static void OnAlarm() { Check(); }
	public static void OnRefreshItem() { Check(); }
	public static void OnRefreshSkill() { Check(); }
	public static void OnRefreshSkillTraining() { Check(); }
	public static void OnTraining() { Check(); }
	public static void OnEmployCoach() { Check(); }
	public static void OnRefreshClan() { Check(); }
	public static void OnRefreshVip() { Check(); }
	public static void OnRewardBox() { Check(); }
	public static void OnEtcUpdate() { Check(); }
	public static void OnLootedGold() { Check(); }
	public static void OnLoseGuide() { Check(); }
	public static void OnInviteFriend() { Check(); }
	public static void OnKOMatchWin() { Check(); }
	public static void OnMatchEnd(MatchType type) { Check(); }

	#endregion
}
