/*
 * Caches, per NPC id, the achievement data passed to Init and the reward items of each
 * achievement's reward package, held in two static dictionaries. Init first records the
 * achievement without duplicates, then fetches its package from RewardTable and either creates the
 * NPC's slot for that achievement type or appends to the slot already there. The getters read back
 * from these caches. GetMatchResultGrade looks up the grade id stored in the play log, and
 * GetAchievementTypeFromResultGrade maps a grade to an AchievementType.
 */
using UnityEngine;
using System.Collections.Generic;
using Evdebex.Achievement;
using Evdebex.Rewards;
using Evdebex.UserData;

public class ArcadeRewardData : MonoBehaviour {

	/// <summary>
	/// Outer key is npcID and inner key is the AchievementType cast to int; each value is that
	/// package's reward item list.
	/// </summary>
	static Dictionary<int, Dictionary<int, List<RewardItem>>> rewardPackageItem = new Dictionary<int, Dictionary<int, List<RewardItem>>>();
	/// <summary>
	/// Achievements per npcID in insertion order, with duplicates (by List.Contains) dropped.
	/// </summary>
	static Dictionary<int, List<AchievementData>> achievementData = new Dictionary<int, List<AchievementData>>();

	/// <summary>
	/// Any Init call makes this true, because SetAchievementData stores an entry even when the
	/// reward package lookup fails.
	/// </summary>
	public static bool IsInit {
		get {
			bool isInit = true;

			if(	rewardPackageItem.Count == 0 &&
				achievementData.Count == 0 ) {
				isInit = false;
			}

			return isInit;
		}
	}

	public static void Init(int npcID, AchievementData data) {
		SetAchievementData(npcID, data);
		SetRewardPackageData(npcID, data);
	}

	/// <summary>
	/// Returns the cached list itself rather than a copy, or null when the NPC or type is absent.
	/// </summary>
	public static List<RewardItem> GetRewardPackageData(int npcID, int type) {
		if(rewardPackageItem == null || rewardPackageItem.Count == 0) {
			return null;
		}
		
		Dictionary<int, List<RewardItem>> dic = null;
		if(rewardPackageItem.TryGetValue(npcID, out dic)) {
			List<RewardItem> lit = null;
			if(dic.TryGetValue(type, out lit)) {
				return lit;
			}
		}

		return null;
	}

	/// <summary>
	/// An NPC already cached goes through AddRewardItemList so an existing type slot is appended
	/// to; a new NPC gets a fresh inner dictionary. A package id with no table entry only logs an
	/// error.
	/// </summary>
	public static void SetRewardPackageData(int npcID, AchievementData data) {
		List<RewardItem> itemList = RewardTable.Instance.GetPackageItem(data.reward_package_id);

		if(itemList != null) {
			Dictionary<int, List<RewardItem>> pair = null;
			if(rewardPackageItem.TryGetValue(npcID, out pair)) {
				AddRewardItemList(pair, data, itemList, npcID);
			}
			else {
				AddRewardPackageItem(data, itemList, npcID);
			}
		}
		else {
			SoLogger.LogError("No has Reward Package Table id = " + data.reward_package_id);
		}
	}

	private static void SetAchievementData(int npcID, AchievementData data) {
		List<AchievementData> dataList = null;

		if(achievementData.TryGetValue(npcID, out dataList)) {
			if(!dataList.Contains(data)) {
				dataList.Add(data);
			}
		}
		else {
			dataList = new List<AchievementData>();
			dataList.Add(data);
			achievementData.Add(npcID, dataList);
		}
	}

	/// <summary>
	/// Linear scan that returns the first non-null entry whose AchievementType as int equals type.
	/// </summary>
	public static AchievementData GetAchievementData(int npcID, int type) {
		List<AchievementData> dataList = null;

		// Achievement data
		achievementData.TryGetValue(npcID, out dataList);
		if(dataList == null) {
			return null;
		}

		foreach(AchievementData data in dataList) {
			if(data == null) {
				continue;
			}

			if((int)data.AchievementType == type) {
				return data;
			}
		}
		return null;
	}

	/// <summary>
	/// Appends to the slot for data's type when it holds a list; otherwise hands off to
	/// AddRewardPackageItem to create the slot.
	/// </summary>
	private static void AddRewardItemList(Dictionary<int, List<RewardItem>> pair ,AchievementData data, List<RewardItem> itemList, int npcID) {
		List<RewardItem> lit = null;
		pair.TryGetValue((int)data.AchievementType, out lit);

		if(lit == null) {
			AddRewardPackageItem(data, itemList, npcID);
		}
		else {
			lit.AddRange(itemList);
		}
	}

	/// <summary>
	/// Null data or an empty item list is logged and nothing is stored.
	/// </summary>
	static void AddRewardPackageItem(AchievementData data, List<RewardItem> itemList, int npcID) {
		if(data == null || itemList.Count == 0) {
			SoLogger.LogError("data is null or itemList is null ");
			return;
		}

		Dictionary<int, List<RewardItem>> pair = null;
		if(rewardPackageItem.TryGetValue(npcID, out pair)) {
			// ContainsValue compares list references, so the same list instance is not stored
			// under two types for one NPC.
			if(!pair.ContainsValue(itemList)) {
				pair.Add((int)data.AchievementType, itemList);
				rewardPackageItem[npcID] = pair;
			}
		}
		else {
			pair = new Dictionary<int, List<RewardItem>>();
			pair.Add((int)data.AchievementType, itemList);

			rewardPackageItem.Add(npcID, pair);
		}
	}

	/// <summary>
	/// npcID is narrowed to short for the play-log key, and the stored value is cast to int to form
	/// the grade id.
	/// </summary>
	public static Evdebex.MatchRound.MatchResultGradeData GetMatchResultGrade(int npcID) {
		int gradeID = (int)PlayLogManager.instance.GetValue(PlayLogType.SUCCESS_GRADE, (short)npcID);
		
		return Evdebex.MatchRound.MatchResultGradeTable.Instance.GetItem(gradeID);
	}

	/// <summary>
	/// Grade_S maps to RANKING_SSS, and A and B map to their rankings. Every other grade falls
	/// through to CLEAR_DEFEAT.
	/// </summary>
	public static AchievementType GetAchievementTypeFromResultGrade(Evdebex.MatchRound.MatchResultGrade grade) {
		AchievementType result;

		if(grade == Evdebex.MatchRound.MatchResultGrade.Grade_S) {
			result = AchievementType.RANKING_SSS;
		}
		else if(grade == Evdebex.MatchRound.MatchResultGrade.Grade_A) {
			result = AchievementType.RANKING_A;
		}
		else if(grade == Evdebex.MatchRound.MatchResultGrade.Grade_B) {
			result = AchievementType.RANKING_B;
		}
		else {
			result = AchievementType.CLEAR_DEFEAT;
		}

		return result;
	}

}
