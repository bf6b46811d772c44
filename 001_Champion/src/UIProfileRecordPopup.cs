/*
 * Builds the rows of a player's play record popup from a list of play log entries passed in the
 * intent. CreatePlayLogs collapses the entries into a dictionary keyed by type and subtype, then
 * works out win/loss counts, hit totals, rates and bests. It adds one row per statistic through
 * MakeLogItem, which numbers rows in creation order and adds a mode button only on the viewer's
 * own profile. For a bot member it draws random figures once and appends them to a per-member list
 * held by the Npc singleton; later openings read the same list back in the same order.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Evdebex.Xml;
using Evdebex.StringTable;
using StringTable = Evdebex.StringTable.StringTable;
using Evdebex.GameItem;
using Evdebex.UserData;

public class UIProfileRecordPopup : UIPopupActivity
{
	[SerializeField]
	private UITable _table;

	/// <summary>
	/// Stays -1 when the intent has no MEMBER_IDX.
	/// </summary>
	private long member_idx = -1;
	private List<PlayLog> playLogList;
	private int logCount;
	private bool isMyProfile;
	private MatchProfileData profileData;

	public override void OnCreate (Intent it)
	{
		if (it.Contains ("MEMBER_IDX"))
			member_idx = (long)it ["MEMBER_IDX"];

		if (it.Contains ("PLAY_LOG_LIST"))
			playLogList = (List<PlayLog>)it ["PLAY_LOG_LIST"];

		if (it.Contains ("IS_My_PROFILE"))
			isMyProfile = (bool)it ["IS_My_PROFILE"];

		if (it.Contains ("PROFILEDATA"))
			profileData = (MatchProfileData)it ["PROFILEDATA"];

		// Resets the row counter so row numbering starts at 0 each time the popup is created.
		logCount = 0;

		CreatePlayLogs ();
	}



	private void CreatePlayLogs ()
	{
		// With no entries nothing is built, even for a bot, so the table stays empty.
		if (playLogList == null || playLogList.Count == 0)
			return;

		bool isBot = Evdebex.Common.CommonLogicFunc.IsBotData (member_idx);
		// isCachedBotPlayLog tells whether this bot's random figures were already generated, and
		// cachedBotValuesForLog is the list they are appended to and read from. A cached bot
		// replays the list purely by position, so every Add below must match, in order, a read
		// through listIndex++. Indexes 0-1 hold total win/lose, 2-5 arcade then revenge win/lose,
		// and 6-8 jab/hook/uppercut hits. They are followed by weaving rate, mega punch rate, S
		// count, gold, division, online rank and glove count.
		bool isCachedBotPlayLog = MonoSingleton<Npc>.instance.IsHaveCachedBotLog (member_idx);
		List<long> cachedBotValuesForLog = MonoSingleton<Npc>.instance.GetCachedBotLog (member_idx);

		Dictionary<string, PlayLog> tmpPlayLogDic = new Dictionary<string, PlayLog> ();
		for (int i = 0; i < playLogList.Count; i++) {
			PlayLog playLog = playLogList [i];
			// The key joins type and subtype with an underscore, e.g. type ArcadeWinCount with
			// subtype 0 gives "ArcadeWinCount_0". When a key repeats, the first entry is kept.
			string tmpStr = string.Format ("{0}_{1}", playLog.Type, playLog.Subtype);
			if (tmpPlayLogDic.ContainsKey (tmpStr))
				continue;
			tmpPlayLogDic.Add (tmpStr, playLog);
		}

#region //ready total match record, name:totalMatchValue
		int listIndex = 0;

		long arcadeWin = 0;
		long arcadeLose = 0;
		long revengeWin = 0;
		long revengeLose = 0;

		long challengerWin = 0;
		if (tmpPlayLogDic.ContainsKey ("ChallengerMatchWinCount_0"))
			challengerWin = tmpPlayLogDic ["ChallengerMatchWinCount_0"].Value;
		long challengerLose = 0;
		if (tmpPlayLogDic.ContainsKey ("ChallengerMatchLoseCount_0"))
			challengerLose = tmpPlayLogDic ["ChallengerMatchLoseCount_0"].Value;
		
		// Runs for a bot seen for the first time and reads profileData.level, so PROFILEDATA must
		// be passed for bots. Unity's integer Random.Range excludes its upper bound, so below
		// level 5 the arcade wins fall in 10..19.
		if (isBot && !isCachedBotPlayLog) {
			if (profileData.level < 5) {
				arcadeWin = UnityEngine.Random.Range (10, 20);
				revengeWin = UnityEngine.Random.Range (1, 10);
			} else if (profileData.level < 10) {
				arcadeWin = UnityEngine.Random.Range (20, 50);
				revengeWin = UnityEngine.Random.Range (20, 50);
			} else {
				arcadeWin = UnityEngine.Random.Range (50, 100);
				revengeWin = UnityEngine.Random.Range (50, 150);
			}
			
			float ratio = 0.0f;
			switch (UnityEngine.Random.Range (1,3)) {
			case 1:
				ratio = 0.3f;
				break;
			case 2:
				ratio = 0.2f;
				break;
			case 3:
				ratio = 0.1f;
				break;
			}
			
			// Losses are wins times the drawn ratio, truncated: 30 arcade wins at 0.2 give 6
			// losses.
			arcadeLose = (long)(arcadeWin * ratio);
			revengeLose = (long)(revengeWin * ratio);
			
			// A newly generated bot shows no challenger results; its total row is built from the
			// generated arcade and revenge results.
			challengerWin = 0;
			challengerLose = 0;
			
			cachedBotValuesForLog.Add (arcadeWin + revengeWin);
			cachedBotValuesForLog.Add (arcadeLose + revengeLose);
		}

		// For a bot the totals come from cache slots 0 and 1. Otherwise they start from the
		// challenger log counts, and the arcade and revenge log counts are added below.
		long matchWinCount = isBot ? cachedBotValuesForLog [listIndex++] : challengerWin;
		long matchLoseCount = isBot ? cachedBotValuesForLog [listIndex++] : challengerLose;
#endregion

#region //ready challenger match record, name:arcadeMatchValue
		if (isBot && !isCachedBotPlayLog) {
			cachedBotValuesForLog.Add (arcadeWin);
			cachedBotValuesForLog.Add (arcadeLose);
		}

		arcadeWin = isBot ? cachedBotValuesForLog [listIndex++] : 0;
		arcadeLose = isBot ? cachedBotValuesForLog [listIndex++] : 0;
		
		// A log entry, when present, replaces the per-mode value and is also added to the running
		// total, for bots as well as players.
		if (tmpPlayLogDic.ContainsKey ("ArcadeWinCount_0")) {
			arcadeWin = tmpPlayLogDic ["ArcadeWinCount_0"].Value;
			matchWinCount += arcadeWin;
		}
		if (tmpPlayLogDic.ContainsKey ("ArcadeLoseCount_0")) {
			arcadeLose = tmpPlayLogDic ["ArcadeLoseCount_0"].Value;
			matchLoseCount += arcadeLose;
		}
#endregion

#region //ready revenge match record, name:onlineMatchValue
		if (isBot && !isCachedBotPlayLog) {
			cachedBotValuesForLog.Add (revengeWin);
			cachedBotValuesForLog.Add (revengeLose);
		}

		revengeWin = isBot ? cachedBotValuesForLog [listIndex++] : 0;
		revengeLose = isBot ? cachedBotValuesForLog [listIndex++] : 0;
		
		if (tmpPlayLogDic.ContainsKey ("RevengeMatchWinCount_0")) {
			revengeWin = tmpPlayLogDic ["RevengeMatchWinCount_0"].Value;
			matchWinCount += revengeWin;
		}
		if (tmpPlayLogDic.ContainsKey ("RevengeMatchLoseCount_0")) {
			revengeLose = tmpPlayLogDic ["RevengeMatchLoseCount_0"].Value;
			matchLoseCount += revengeLose;
		}
#endregion

		MakeLogItem (BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem ("Scene_ProfilePlayLogTap_RecordListName_TotalMatchRecord"),
		            BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format ("Scene_ProfilePlayLogTap_RecordListValue_WinLoseRecord", matchWinCount, matchLoseCount),
		            GameType.SelectMatchMode,
		            BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem ("Popup_ProfilePlayLog_Button_ModeSelect"));

		MakeLogItem (BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem ("Scene_ProfilePlayLogTap_RecordListName_ArcadeMatchRecord"),
		            BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format ("Scene_ProfilePlayLogTap_RecordListValue_WinLoseRecord", arcadeWin, arcadeLose),
		            GameType.ArcadeWorldMap,
		            BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem ("Popup_ProfilePlayLog_Button_ArcadeMode"));

		// The online row combines challenger and revenge results, while the total row above also
		// counts arcade results.
		MakeLogItem (BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem ("Scene_ProfilePlayLogTap_RecordListName_OnlineMatchRecord"),
		            BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format ("Scene_ProfilePlayLogTap_RecordListValue_WinLoseRecord", challengerWin + revengeWin, challengerLose + revengeLose),
		            GameType.LeaguePlayerSearch,
		            BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem ("Popup_ProfilePlayLog_Button_ChampionLeagueMode"));
#region //ready match hit count
		if (isBot && !isCachedBotPlayLog) {
			// A new bot's jab hits are 8 to 12 times its arcade plus revenge wins as they stand
			// after the log overrides above, e.g. 10 × 40 = 400. The hook and uppercut slots are
			// stored as 0.
			cachedBotValuesForLog.Add (UnityEngine.Random.Range (8, 13) * (arcadeWin + revengeWin));
			cachedBotValuesForLog.Add (0);
			cachedBotValuesForLog.Add (0);
		}

		long jabHitCount = isBot ? cachedBotValuesForLog [listIndex++] : 0;
		long hookHitCount = isBot ? cachedBotValuesForLog [listIndex++] : 0;
		long uppercutHitCount = isBot ? cachedBotValuesForLog [listIndex++] : 0;

		if (tmpPlayLogDic.ContainsKey ("JabHitCount_0"))
			jabHitCount = tmpPlayLogDic ["JabHitCount_0"].Value;

		if (tmpPlayLogDic.ContainsKey ("HookHitCount_0"))
			hookHitCount = tmpPlayLogDic ["HookHitCount_0"].Value;

		if (tmpPlayLogDic.ContainsKey ("UppercutHitCount_0"))
			uppercutHitCount = tmpPlayLogDic ["UppercutHitCount_0"].Value;

		long totalHitCount = jabHitCount + hookHitCount + uppercutHitCount;

		MakeLogItem (BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem ("Scene_ProfilePlayLogTap_RecordListName_TotalHitSuccess"),
		            totalHitCount.ToString (),
		            GameType.Invalid,
		            null);
#endregion

#region //ready weaving success rate
		long weavingCount = 0;
		long attackedCount = 0;
		
		if (tmpPlayLogDic.ContainsKey ("WeavingSuccessfulCount_0"))
			weavingCount = tmpPlayLogDic ["WeavingSuccessfulCount_0"].Value;

		if (tmpPlayLogDic.ContainsKey ("WeavingAttackReceivedCount_0"))
			attackedCount = tmpPlayLogDic ["WeavingAttackReceivedCount_0"].Value;

		if (isBot && !isCachedBotPlayLog) {
			cachedBotValuesForLog.Add (UnityEngine.Random.Range (45, 60));
		}

		float sumOfWeavingInfo = attackedCount + weavingCount;
		// Players get the floored success share as a percentage, e.g. 3 successes and 7 hits taken
		// give 30. With no data the rate is 0 instead of dividing by zero. Bots show their cached
		// 45..59 value, and their weaving log counts are not used for the rate.
		int weavingSuccessRate = isBot ? (int)cachedBotValuesForLog [listIndex++] : (sumOfWeavingInfo == 0 ? 0 : Mathf.FloorToInt (weavingCount / sumOfWeavingInfo * 100));
		
		MakeLogItem (BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem ("Scene_ProfilePlayLogTap_RecordListName_WeavingSuccessRate"),
		            string.Format ("{0} %", weavingSuccessRate),
		            GameType.Invalid,
		            null);
#endregion

#region //ready mega punch miss rate
		long evadeCount = 0;
		long receivedCount = 0;
		
		if (tmpPlayLogDic.ContainsKey ("MegaPunchEvadeCount_0"))
			evadeCount = tmpPlayLogDic ["MegaPunchEvadeCount_0"].Value;

		if (tmpPlayLogDic.ContainsKey ("MegaPunchShotCount_0"))
			receivedCount = tmpPlayLogDic ["MegaPunchShotCount_0"].Value;

		if (isBot && !isCachedBotPlayLog) {
			cachedBotValuesForLog.Add (UnityEngine.Random.Range (45, 60));
		}
		
		float sumCurrMegaPunchInfo = receivedCount + evadeCount;
		// Same calculation as the weaving rate: evades divided by evades plus shots, floored to a
		// percentage.
		int megaPunchEvadeRate = isBot ? (int)cachedBotValuesForLog [listIndex++] : (sumCurrMegaPunchInfo == 0 ? 0 : Mathf.FloorToInt (evadeCount / sumCurrMegaPunchInfo * 100));
		
		MakeLogItem (BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem ("Scene_ProfilePlayLogTap_RecordListName_MegaPunchEvadeRate"),
		            string.Format ("{0} %", megaPunchEvadeRate),
		            GameType.Invalid,
		            null);
#endregion

#region //ready triple "s" match count
		PlayLog challengerMatchRankS = null;
		if (tmpPlayLogDic.ContainsKey ("ChallengerRankS_0"))
			challengerMatchRankS = tmpPlayLogDic ["ChallengerRankS_0"];

		PlayLog revengeRankS = null;
		if (tmpPlayLogDic.ContainsKey ("RevengeRankS_0"))
			revengeRankS = tmpPlayLogDic ["RevengeRankS_0"];
		
		if (isBot && !isCachedBotPlayLog) {
			float sRatio = 0.0f;
			switch (UnityEngine.Random.Range (1,4)) {
			case 1:
				sRatio = 1.2f;
				break;
			case 2:
				sRatio = 1.5f;
				break;
			case 3:
				sRatio = 1.7f;
				break;
			case 4:
				sRatio = 2.0f;
				break;
			}
			// The S count is revenge wins divided by the drawn ratio and floored: 30 revenge wins
			// at 1.5 give 20.
			cachedBotValuesForLog.Add (Mathf.FloorToInt (revengeWin / sRatio));
		}

		// Challenger and revenge S-rank log values are added on top of the bot figure, or on top
		// of 0 for players.
		long playSCount = isBot ? cachedBotValuesForLog [listIndex++] : 0;
		if (challengerMatchRankS != null)
			playSCount += challengerMatchRankS.Value;
		if (revengeRankS != null)
			playSCount += revengeRankS.Value;

		MakeLogItem (BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem ("Scene_ProfilePlayLogTap_RecordListName_OnlineMatchTripleS"),
		            playSCount.ToString (),
		            GameType.Invalid,
		            null);
#endregion

#region
		if (isBot && !isCachedBotPlayLog) {
			int goldAmount = 0;
			if (profileData.level < 5) {
				goldAmount = UnityEngine.Random.Range (1000, 1500);
			} else if (profileData.level < 10) {
				goldAmount = UnityEngine.Random.Range (2000, 4500);
			} else {
				goldAmount = UnityEngine.Random.Range (2000, 5000);
			}
			cachedBotValuesForLog.Add (goldAmount);
		}

		// A MaxLootedGold log entry replaces this figure. The row prints it with the n0 format,
		// which adds group separators for the current culture.
		long goldCount = isBot ? cachedBotValuesForLog [listIndex++] : 0;

		if (tmpPlayLogDic.ContainsKey ("MaxLootedGold_0"))
			goldCount = tmpPlayLogDic ["MaxLootedGold_0"].Value;

		MakeLogItem (BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem ("Scene_ProfilePlayLogTap_RecordListName_BestLootedGold"),
		            goldCount.ToString ("n0"),
		            GameType.Invalid,
		            null);
#endregion

#region //ready championleague count
		if (isBot && !isCachedBotPlayLog) {
			int MaxDivMaxOnlineRank = 0;
			// Integer halving of 2..4 gives division 1 or 2; the online rank is drawn from 5..49.
			MaxDivMaxOnlineRank = UnityEngine.Random.Range (2, 5);
			MaxDivMaxOnlineRank /= 2;
			cachedBotValuesForLog.Add (MaxDivMaxOnlineRank);
			cachedBotValuesForLog.Add (UnityEngine.Random.Range (5, 50));
		}

		long MaxDiv = isBot ? cachedBotValuesForLog [listIndex++] : 0;
		long MaxOnlineRank = isBot ? cachedBotValuesForLog [listIndex++] : 0;

		if (tmpPlayLogDic.ContainsKey ("MaxDivision_0"))
			MaxDiv = tmpPlayLogDic ["MaxDivision_0"].Value;

		if (tmpPlayLogDic.ContainsKey ("MaxOnlineRanking_0"))
			MaxOnlineRank = tmpPlayLogDic ["MaxOnlineRanking_0"].Value;

		// When both best division and rank are 0, the row shows a hyphen on each side of the
		// slash, because the format uses argument 0 twice.
		if (MaxDiv == 0 && MaxOnlineRank == 0)
			MakeLogItem (BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem ("Scene_ProfilePlayLogTap_RecordListName_BestChampionLeagueRecord"),
			            string.Format ("{0} / {0}", BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem ("Common_Hyphen")),
			            GameType.Invalid,
			            null);
		else
			MakeLogItem (BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem ("Scene_ProfilePlayLogTap_RecordListName_BestChampionLeagueRecord"),
			            BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format ("Scene_ProfilePlayLogTap_RecordListValue_BestChampionLeagueRecord",
			            isBot ? (MaxDiv == 1 ? BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem ("Common_ChampionGradeLevel_1") : BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem ("Common_ChampionGradeLevel_2")) : GetChampionLeagueGrade (MaxDiv),
			                                                                                                              MaxOnlineRank),
			            GameType.Invalid,
			            null);
#endregion

#region //ready lv.5 glove count
		if (isBot && !isCachedBotPlayLog) {
			cachedBotValuesForLog.Add (UnityEngine.Random.Range (3, 10));
		}

		long GloveMaxLevelUp = isBot ? cachedBotValuesForLog [listIndex++] : 0;

		if (tmpPlayLogDic.ContainsKey ("GloveMaxLevelupCount_0"))
			GloveMaxLevelUp = tmpPlayLogDic ["GloveMaxLevelupCount_0"].Value;

		MakeLogItem (BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem ("Scene_ProfilePlayLogTap_RecordListName_MakeMaxLevelGloves"),
		            GloveMaxLevelUp.ToString (),
		            GameType.ShowGloveShop, BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem ("Popup_ProfilePlayLog_Button_GlovesManage"));
#endregion

		if (isBot && !isCachedBotPlayLog) {
			cachedBotValuesForLog.Add (UnityEngine.Random.Range (15, 100));
		}

		// Lays the table out again once all rows have been attached.
		_table.Reposition ();
	}

	/// <summary>
	/// Attaches the GamePlayInfoItem list prefab under the table. If attaching fails, the row is
	/// skipped without using up a row number. A mode button is added only when the popup shows the
	/// viewer's own profile and a target game type is given.
	/// </summary>
	private void MakeLogItem (string title, string value, GameType modeChangeType = GameType.Invalid, string modeBtnName = null)
	{
		UIGamePlayInfoItem item = GameObjectUtils.AttatchObject<UIGamePlayInfoItem> (_table.transform,
		                          MonoSingleton<Constants>.instance.GetPrefabPath (eUISourceType.LISTITEM, "GamePlayInfoItem"));

		if (item == null)
			return;

		item.SetGamePlayInfo (logCount++, title, value);

		if (isMyProfile && modeChangeType != GameType.Invalid)
			item.SetButton (modeBtnName, modeChangeType);
	}

	private string GetChampionLeagueGrade (long grade)
	{
		// Builds the key from the division number, e.g. 3 gives Common_ChampionGradeLevel_3.
		return BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem (string.Format ("Common_ChampionGradeLevel_{0}", grade));
	}

	public override void OnClose ()
	{

	}

}
