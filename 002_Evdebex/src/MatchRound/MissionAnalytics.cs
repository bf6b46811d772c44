/*
 * Decides whether a finished match fulfils its mission. Analysis stores the match type, the
 * analytics and their computed MatchResult in static fields, finds the mission, then dispatches on
 * MissionType to private checks that read those fields through PlayerLog and EnemyLog. Because the
 * state is static, each check reflects only the latest Analysis call. isHealthMaintainWin is
 * public but returns false until an Analysis call has set the fields.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Evdebex.Npc;
using Evdebex.NpcMission;
using Common = Evdebex.Common;
using Evdebex.Xml;

namespace Evdebex.MatchRound
{
	public class MissionAnalytics
	{
		private static MatchAnalytics matchAnalyticsData = null;
		private static NpcMissionData currentMission = null;
		private static MatchResult result;
		private static MatchType matchType;

		/// <summary>
		/// ARCADE and EVENT matches look up the mission of their NPC, CHALLENGER the mission the
		/// analytics name. Every mission also requires a player win.
		/// </summary>
		public static bool Analysis(MatchAnalytics analytics, MatchType type)
		{
			// Set before branching because the checks read these statics, not parameters.
			matchType = type;
			matchAnalyticsData = analytics;

			if (matchType == MatchType.ARCADE)
			{
				// analytics must really be this subtype for the match type, or the cast yields
				// null and the NPC lookup fails.
				var arcadeAnalytics = analytics as ArcadeMatchAnalytics;
				result = matchAnalyticsData.Analysis();

				var data = ArcadeNpcTable.Instance.GetNpcData(arcadeAnalytics.NpcID);
				if (data == null)
					return false;

				currentMission = NpcMissionTable.Instance.GetMissionData(data.NpcMissionID);
			}
			else if (matchType == MatchType.EVENT)
			{
				var arcadeAnalytics = analytics as EventMatchAnalytics;
				result = matchAnalyticsData.Analysis();

				var data = ArcadeNpcTable.Instance.GetNpcData(arcadeAnalytics.EventNpcID);
				if (data == null)
					return false;

				currentMission = NpcMissionTable.Instance.GetMissionData(data.NpcMissionID);
			}
			else if (matchType == MatchType.CHALLENGER)
			{
				var challengerAnalytics = analytics as ChallengerMatchAnalytics;
				result = matchAnalyticsData.Analysis();

				// CHALLENGER takes the mission index from the analytics directly, with no NPC
				// lookup.
				currentMission = NpcMissionTable.Instance.GetMissionData(challengerAnalytics.NpcMissionIdx);
			}
			else
			{
				return false;
			}

			if (currentMission == null)
				return false;

			// Checked before the mission switch, so even NpcMissionType.Win requires a player win.
			if (!matchAnalyticsData.isPlayerWin)
				return false;

			switch (currentMission.MissionType)
			{
				case NpcMissionType.Win:
					return true;
				case NpcMissionType.AppointGradeWin:
					return isAppointGradeWin();
				case NpcMissionType.AppointRoundWin:
					return isAppointRoundWin();
				case NpcMissionType.FirstRound_S_GradeWin:
					return isBestRoundAndGradeWin();
				case NpcMissionType.CleanKO:
					return isCleanKO();
				case NpcMissionType.HookHit:
					return isHookHitCount();
				case NpcMissionType.JabHit:
					return isJabHitCount();
				case NpcMissionType.UppercutHit:
					return isUpperHitCount();
				case NpcMissionType.LastHook:
					return isFInalHit(ActionType.HOOK);
				case NpcMissionType.LastJab:
					return isFInalHit(ActionType.JAB);
				case NpcMissionType.LastUppercut:
					return isFInalHit(ActionType.UPPERCUT);
				case NpcMissionType.NoneBlock:
					return isNoneBlock();
				case NpcMissionType.NoneEvade:
					return isNoneEvade();
				case NpcMissionType.NoneHook:
					return isNoneHook();
				case NpcMissionType.NoneJab:
					return isNoneJab();
				case NpcMissionType.NoneUppercut:
					return isNoneUppercut();
				case NpcMissionType.NotBeClinch:
					return isNoneClinch();
				case NpcMissionType.NotBeDown:
					return isNoneDown();
				case NpcMissionType.NpcGlovesLevel:
					return isNpcGlovesLevelChange();
				case NpcMissionType.NpcTotalStatsIncrease:
					return isNpcStatLevelChange();
				case NpcMissionType.PerfectKO:
					return isPerfectKO();
				case NpcMissionType.HealthMaintainWin:
					return isHealthMaintainWin();
				default:
					return false;
			}
			
		}

		private static GameResultAttribute PlayerLog
		{
			get { return matchAnalyticsData.PlayerAnalytics; }
		}

		private static GameResultAttribute EnemyLog
		{
			get { return matchAnalyticsData.EnemyAnalytics; }
		}

		private static bool isAppointGradeWin()
		{
			// Passes when the match grade index is at least the grade given in MissionValue.
			return result.TOTAL_RANK_INDEX >= currentMission.MissionValue;
		}

		private static bool isAppointRoundWin()
		{
			// Passes when the match ended no later than round MissionValue: a value of 2 accepts a
			// second-round finish but rejects the third.
			return currentMission.MissionValue >= matchAnalyticsData.CurrentRoundCount;
		}

		private static bool isBestRoundAndGradeWin()
		{
			if (!PlayerLog.is1RoundKoWin)
				return false;

			if (!EnemyLog.isKoDown)
				return false;

			// Also requires a first-round KO win, the enemy's KO down and a rank index of exactly
			// 4.
			return result.TOTAL_RANK_INDEX == 4;
		}

		private static bool isCleanKO()
		{
			return matchAnalyticsData.LastCountDownNumber == 0;
		}

		/// <summary>
		/// Passes only if the enemy went down by KO and the player's last logged action matches
		/// type.
		/// </summary>
		private static bool isFInalHit(ActionType type)
		{
			var actionList = PlayerLog.actionList; ;
			if (actionList == null || actionList.Count == 0)
				return false;

			if (!EnemyLog.isKoDown)
				return false;

			int realCount = actionList.Count - 1;
			return actionList[realCount].type == type;
		}

		//* 블록
		private static bool isNoneBlock()
		{
			return PlayerLog.BlockCount == 0;
		}

		//* 회피
		private static bool isNoneEvade()
		{
			// Zero only when no evade of any outcome was logged, successful, failed or against a
			// mega punch.
			return PlayerLog.failuresEvadeCount + PlayerLog.megaPunchEvadeCount + PlayerLog.successfulEvadeCount == 0;
		}

		//* 훅
		private static bool isNoneHook()
		{
			return PlayerLog.hookCounterCount + PlayerLog.hookFailuresCount + PlayerLog.hookHitCount == 0;
		}

		//* 잽
		private static bool isNoneJab()
		{
			return PlayerLog.jabFailuresCount + PlayerLog.jabHitCount + PlayerLog.jabCounterCount == 0;
		}

		//* 어퍼
		private static bool isNoneUppercut()
		{
			return PlayerLog.uppercutCounterCount + PlayerLog.uppercutFailuresCount + PlayerLog.uppercutHitCount == 0;
		}

		//* 클린치
		private static bool isNoneClinch()
		{
			return PlayerLog.ClinchCount == 0;
		}

		//* 다운
		private static bool isNoneDown()
		{
			return PlayerLog.GetTotalDownCount() == 0;
		}

		private static bool isNpcGlovesLevelChange()
		{
			// Requires an exact match with MissionValue, not a minimum.
			return EnemyLog.equippedGlove.level == currentMission.MissionValue;
		}

		/// <summary>
		/// Only ARCADE can pass. For each base stat of the NPC, the target is its level plus
		/// MissionValue percent of the stat's max level, capped at that max and cut to an int. With
		/// base 10, MissionValue 20 and max 50 the target is 20; base 45 caps at 50. The enemy's
		/// stat must equal each target exactly.
		/// </summary>
		private static bool isNpcStatLevelChange()
		{
			if (matchType == MatchType.ARCADE)
			{
				var arcadeAnalytics = matchAnalyticsData as ArcadeMatchAnalytics;
				foreach (KeyValuePair<Stat.StatType, Stat.StatItem> item in ArcadeNpcTable.Items[(int)arcadeAnalytics.NpcID].stat)
				{
					Int32 targetValue = (Int32)Math.Min(item.Value.STAT_LEVEL + ((currentMission.MissionValue / 100d) * Common.CommonLogicFunc.GetMaxStatLevel(item.Key)), Common.CommonLogicFunc.GetMaxStatLevel(item.Key));

					if (EnemyLog.Stat[item.Key].STAT_LEVEL != targetValue)
						return false;
				}
				return true;
			}
			else
			{
				return false;
			}
		}

		private static bool isPerfectKO()
		{
			// Passes only if the player took no net damage.
			return matchAnalyticsData.PlayerCurrentHP == matchAnalyticsData.PlayerMaxHP;
		}

		private static bool isJabHitCount()
		{
			// Counter hits count along with normal hits: MissionValue 10 passes with 7 hits and 3
			// counters.
			int jabCount = PlayerLog.jabCounterCount + PlayerLog.jabHitCount;
			return currentMission.MissionValue <= jabCount;
		}

		private static bool isHookHitCount()
		{
			int jabCount = PlayerLog.hookCounterCount + PlayerLog.hookHitCount;
			return currentMission.MissionValue <= jabCount;
		}

		private static bool isUpperHitCount()
		{
			int jabCount = PlayerLog.uppercutCounterCount + PlayerLog.uppercutHitCount;
			return currentMission.MissionValue <= jabCount;
		}
		public static bool isHealthMaintainWin()
		{
			if (currentMission == null || matchAnalyticsData == null)
				return false;

			// Remaining HP as a percentage must reach MissionValue: 60 of 200 HP is 30, which
			// passes a value of 30.
			return ((float)matchAnalyticsData.PlayerCurrentHP / (float)matchAnalyticsData.PlayerMaxHP) * 100.0f >= currentMission.MissionValue;
		}
	}
}
