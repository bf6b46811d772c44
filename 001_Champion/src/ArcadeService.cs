/*
 * Sends the two arcade match requests in order. StartGame stores the mission level in shared
 * static state, and GameResult reports that level in its analytics, so GameResult expects
 * StartGame to have run for this fight. A successful answer refreshes the player's profile before
 * the callback runs. The callback also runs on failure, with null results.
 */
using System.Collections.Generic;
using Evdebex.MatchRound;
using Evdebex.Npc;
using Evdebex.UserData;
using TelteRex;
using TelteRex.Core;
using TelteRex.LitJson;
using UnityEngine;

/// <summary>
/// The arcade fights against NPCs: ArcadeMatch/requestGameStart and requestGameResult (with the
/// fight's analytics; the answer brings the match result and the NPC's clear progress).
/// </summary>
public static class ArcadeService
{
	public delegate void OnStartGame(MaldivesResult result);
	public delegate void OnGameResult(MaldivesResult result, List<PlayLog> playLogList, MatchResult matchResult, ArcadeClearProgress clearNpc);

	/// <summary>
	/// Kept between the two calls; it holds the level of the last StartGame, or zero before any.
	/// </summary>
	static int missionLevel;

	public static void StartGame(int npcId, int level, OnStartGame callback)
	{
		missionLevel = level;
		JsonData request = new JsonData();
		request["NPC_ID"] = npcId;
		request["MISSION_LEVEL"] = level;
		TelteRexController.Instance.SendPacket("ArcadeMatch/requestGameStart", request, (MaldivesResult result, JsonData req, JsonData ack) =>
		{
			if (result.isSuccess)
				MonoSingleton<PCDataManager>.instance.RefreshProfile(ack, true);
			if (callback != null)
				callback(result);
		});
	}

	public static void GameResult(int npcId, OnGameResult callback)
	{
		Character player = GameManager.player;
		Character enemy = GameManager.enemy;
		GameManager game = MonoSingleton<GameManager>.instance;
		// Built from the fight's end state. HP is cast to int, which truncates, and round time is
		// rounded up, so 62.1 seconds is sent as 63.
		ArcadeMatchAnalytics analytics = new ArcadeMatchAnalytics()
		{
			NpcID = (short)npcId,
			PlayedMissionLevel = missionLevel,
			PlayerLevel = PCDataManager.instance.level,
			EnemyLevel = Npc.instance.selected.level,
			PlayerCurrentHP = (int)player.curHP,
			EnemyCurrentHP = (int)enemy.curHP,
			PlayerMaxHP = (int)player.maxHP,
			EnemyMaxHP = (int)enemy.maxHP,
			Winner = game.isPlayerWin ? eWinnerType.PLAYER_WIN : eWinnerType.ENEMY_WIN,
			PlayedRoundTime = Mathf.CeilToInt(GameTime.totalRoundTime),
			CurrentRoundCount = game.currentRoundCount,
			PlayerAnalytics = player.gameResultAttribute,
			EnemyAnalytics = enemy.gameResultAttribute,
			isAutoPlaying = GameManager.autoMode,
			isPerfectKo = game.isPerfect,
			isCleanKo = game.isCleanKO,
		};
		JsonData request = new JsonData();
		// Serializing to a JSON string and parsing it back turns the analytics object into a
		// JsonData tree that can be nested in the request.
		request["MATCH_ANALYTICS"] = JsonMapper.ToObject(JsonMapper.ToJson(analytics));
		TelteRexController.Instance.SendPacket("ArcadeMatch/requestGameResult", request, (MaldivesResult result, JsonData req, JsonData ack) =>
		{
			MatchResult matchResult = null;
			ArcadeClearProgress clear = null;
			List<PlayLog> playLogs = null;
			// Each part of the answer is optional; a missing key leaves its value null for the
			// callback.
			if (result.isSuccess)
			{
				if (ack.ContainsKey("MATCH_RESULT"))
					matchResult = JsonMapper.ToObject<MatchResult>(ack["MATCH_RESULT"].ToJson());
				if (ack.ContainsKey("CLEAR_PROGRESS"))
					clear = JsonMapper.ToObject<ArcadeClearProgress>(ack["CLEAR_PROGRESS"].ToJson());
				if (ack.ContainsKey("PLAY_LOG_LIST"))
					playLogs = ack["PLAY_LOG_LIST"].ParseArray<PlayLog>();
				MonoSingleton<PCDataManager>.instance.RefreshProfile(ack, true);
				if (matchResult != null)
				{
					// Level-up and winning-bonus rewards are applied here, before the callback, so
					// the caller sees them already granted.
					RewardService.ApplyReward(matchResult.levelupReward);
					RewardService.ApplyReward(matchResult.winningBonusReward);
				}
			}
			if (callback != null)
				callback(result, playLogs, matchResult, clear);
		});
	}
}
