/*
 * Static request helpers for group matches, each sending one "GroupMatch/..." request through
 * TelteRexController.SendPacket and reporting the outcome to a caller callback that runs on
 * success and failure alike. GetMatchInfo reads the shared GROUPMATCHINFO object that several
 * responses carry. GameResult collects the finished match's state from GameManager, both fighters
 * and the replay manager into an analytics payload. On a successful reply that is not a week
 * change, it updates the profile, play log, rewards, time box, shop and division rankings in that
 * order, then reads LeaderScore again so the callback gets the refreshed star point total.
 */
using UnityEngine;
using Evdebex.GroupMatch;
using Champion.Advertisement;
using Evdebex;
using Evdebex.Xml;
using Evdebex.Advertisement;
using Evdebex.Stat;
using Evdebex.MatchRound;
using Evdebex.MatchBot;
using System.Collections.Generic;
using TelteRex;
using TelteRex.Core;
using TelteRex.LitJson;

namespace Champion.Network
{
	public static class GroupMatchService  
	{
		/// <summary>
		/// Returns null for a null ack; otherwise deserializes the object stored under
		/// GROUPMATCHINFO.
		/// </summary>
		private static GroupMatchInfo GetMatchInfo(JsonData json)
		{
			GroupMatchInfo ret = null;
			if(json != null)
			{
				ret = json.ToObject<GroupMatchInfo>("GROUPMATCHINFO");
			}
			return ret;
		}

        public static void RequestMatchInfo(System.Action<MaldivesResult, GroupMatchInfo> callback)
        {
            string serviceName = "GroupMatch/RequestGroupMatchInfo";
            // Sends no body at all, passing null rather than an empty JsonData.
            TelteRexController.Instance.SendPacket(serviceName, null, delegate (MaldivesResult result, JsonData req, JsonData ack) {
                GroupMatchInfo data = null;
                if (result.isSuccess)
                {
                    data = GetMatchInfo(ack);
                }

                if (callback != null)
                {
                    callback(result, data);
                }
            });
        }

        /// <summary>
        /// The raw ack goes to the caller unparsed, so the caller has to read the match start
        /// fields itself.
        /// </summary>
        public static void StartGame(long memberIdx, System.Action<MaldivesResult, JsonData> callback)
        {
            string serviceName = "GroupMatch/RequestMatchStart";

            JsonData jsonData = new JsonData();
            jsonData["TARGET_MEMBER_IDX"] = memberIdx;

            TelteRexController.Instance.SendPacket(serviceName, jsonData, delegate (MaldivesResult result, JsonData req, JsonData ack) {
                if (callback != null)
                {
                    callback(result, ack);
                }
            });

        }

        /// <summary>
        /// On failure or a week change, matchResult and newMatch are null, starPointDelta is 0 and
        /// starPointNew is the current LeaderScore.
        /// </summary>
        public delegate void OnGameResult(MaldivesResult result, MatchResult matchResult, GroupMatchInfo newMatch, int starPointNew, int starPointDelta, bool changeWeek);
        public static void GameResult(OnGameResult callback)
        {
			string serviceName = "GroupMatch/RequestMatchResult";
            JsonData jsonData = new JsonData();

			var player = GameManager.player;
            var enemy = GameManager.enemy;

            eWinnerType winnerType;
            // A surrender by the player is reported as DRAW, whatever isPlayerWin says.
            if (player.gameResultAttribute.isSurrender)
            {
                winnerType = eWinnerType.DRAW;
            }
            else
            {
                winnerType = GameManager.instance.isPlayerWin ? eWinnerType.WIN : eWinnerType.LOSE;
            }

            var analytisData = new ChallengerMatchAnalytics()
            {
                PlayerLevel = PCDataManager.instance.level,
                EnemyLevel = GameManager.instance.searchedData.level,
                PlayerCurrentHP = (int)player.curHP,
                EnemyCurrentHP = (int)enemy.curHP,
                PlayerMaxHP = (int)player.maxHP,
                EnemyMaxHP = (int)enemy.maxHP,
                Winner = winnerType,
                PlayedRoundTime = Mathf.CeilToInt(GameTime.totalRoundTime),
                CurrentRoundCount = GameManager.instance.currentRoundCount,
                PlayerAnalytics = GameManager.player.gameResultAttribute,
                EnemyAnalytics = GameManager.enemy.gameResultAttribute,

                EnemyMemberIdx = GameManager.instance.searchedData.memberIdx,
                LootableGolds = GameManager.instance.searchedData.lootableGold,
                EnemyAiID = (short)GameManager.instance.searchedData.aiUID,

                isPerfectKo = GameManager.instance.isPerfect,
                isCleanKo = GameManager.instance.isCleanKO,
                NewReplayData = NewReplayManager.instance.replayData,

                isAutoPlaying = GameManager.autoMode,
            };

            // Serializing to a string and parsing it back turns the analytics object into a nested
            // JsonData node inside the request.
            jsonData["MATCH_ANALYTICS"] = JsonMapper.ToObject(JsonMapper.ToJson(analytisData));

            jsonData["USER_BATTLE_POINT"] = player.stats.levelTotal;
            jsonData["NPC_BATTLE_POINT"] = enemy.stats.levelTotal;
            // DP values are truncated to int before sending.
            jsonData["RESULT_DP"] = (int)player.curDP;
            jsonData["ENEMY_RESULT_DP"] = (int)enemy.curDP;

            TelteRexController.Instance.SendPacket(serviceName, jsonData, delegate (MaldivesResult result, JsonData req, JsonData ack) {

                MatchResult matchResult = null;
                DivisionRanking ranking = null;
                GroupMatchInfo matchInfo = null;
                bool changeWeek = false;
                // Read before this response's profile refresh, so it is the value returned when
                // nothing is applied.
                int starPointNew = (int)PCDataManager.instance.LeaderScore;
                int starPointDelta = 0;

                if(result.isSuccess)
                {
                    changeWeek = DivisionLeagueManager.IsWeekChange(ack);
                    // A week change skips all parsing and refreshing, leaving every result value
                    // at its default.
                    if (!changeWeek)
                    {
                        matchResult = ack.ToObject<MatchResult>("MATCH_RESULT");
                        ranking = DivisionRanking.Parse(ack["RANKING_DATA"]);
                        // The delta comes straight from the server, not from comparing scores.
                        starPointDelta = (int)ack["ADD_TROPHY_COUNT"];
                        matchInfo = GetMatchInfo(ack);

                        PCDataManager.instance.RefreshProfile(ack, true);
                        PlayLogManager.instance.RefreshPlayLog(ack);
                        // Relies on MATCH_RESULT being present, since levelupReward is read from
                        // the parsed object.
                        RewardService.ApplyReward(matchResult.levelupReward);

                        TimeBoxService.ResultChallengerMatch(ack);
                        ShopService.RefreshPeriodProduct(ack);

                        DivisionLeagueManager.instance.RefreshMyRanking();
                        DivisionLeagueManager.instance.RefreshRankingList(ranking);

                        // Re-read after RefreshProfile: if LeaderScore was 120 and the refreshed
                        // profile holds 135, starPointNew becomes 135, while starPointDelta stays
                        // whatever ADD_TROPHY_COUNT said.
                        starPointNew = (int)PCDataManager.instance.LeaderScore;
                    }
                }

                if (callback != null)
                {
                    callback(result, matchResult, matchInfo, starPointNew, starPointDelta, changeWeek);
                }
            });
        }

        public static void RequestRecharge(int? adid, System.Action<MaldivesResult, GroupMatchInfo> callback)
        {
            var jsonData = new JsonData();
            // The possibly null ad ID is passed straight to AdService.Set.
            AdService.Set(jsonData, adid);

            string service = "GroupMatch/RequestRecharge";
            TelteRexController.Instance.SendPacket(service, jsonData, delegate (MaldivesResult result, JsonData req, JsonData ack) {
                GroupMatchInfo data = null;
				if (result.isSuccess)
				{
					data = GetMatchInfo(ack);
                    PCDataManager.instance.RefreshProfile(ack, true);
                    // The ad manager is refreshed after the profile, both from the same ack.
                    Champion.Advertisement.AdManager.instance.Refresh(ack);
				}

				if (callback != null)
				{
					callback(result, data);
				}
			});
        }

        public static void RequestMatchUserProfile(List<long> users, System.Action<MaldivesResult, List<MatchUserProfile>> callback)
        {
			string serviceName = "GroupMatch/RequestMatchPlayerInfo";
			JsonData jsonData = new JsonData();
            // The member index list goes under TARGET_MEMBERIDX_LIST.
            jsonData.AddObject("TARGET_MEMBERIDX_LIST", users);

			TelteRexController.Instance.SendPacket(serviceName, jsonData, delegate (MaldivesResult result, JsonData req, JsonData ack) {

                List<MatchUserProfile> profiles = null;
                // Also checks ack for null before reading PICKED_MATCHUSER_LIST; otherwise
                // profiles stays null.
                if(result.isSuccess && ack != null)
                {
                    profiles = ack.ToObject<List<MatchUserProfile>>("PICKED_MATCHUSER_LIST");
                }

                if (callback != null)
                {
                    callback(result, profiles);
                }
			});
        }
    }
}
