/*
 * Client calls for the division league and the event league. Each static method sends one packet
 * through the TelteRex controller and passes the parsed reply to a delegate. DivisionTopRanking is
 * a list of ranked profiles that can find the local player by member index through PCDataManager.
 * Several division methods first append an empty lambda to the delegate, so it can be invoked
 * without a null check, while the other methods test for null instead. Some replies also update
 * the player's profile through PCDataManager, and GameResult applies rewards through
 * RewardService, before the callback runs. GetTopRankerProfile keeps the last fetched ranker
 * profile in a static field, so repeat lookups for the same member skip the server.
 */
using UnityEngine;
using System.Collections.Generic;

using TelteRex;
using TelteRex.LitJson;
using TelteRex.Core;

using Evdebex.Rewards;
using Evdebex.DivisionLeague;
using Evdebex.UserData;
using Evdebex.MatchRound;
using Evdebex.Gacha;
using EventLeague = Evdebex.EventLeague;

/// <summary>
/// Top ranking of one division, in the order the entries were taken from the server's array; a
/// player's rank is their position in the list.
/// </summary>
public class DivisionTopRanking : List<DivisionTopRankingProfileData>
{
    /// <summary>
    /// 1-based position of the local player: index 0 gives rank 1, and when the player is absent
    /// FindIndex returns -1, so MyRank is 0.
    /// </summary>
    public int MyRank { get { return FindIndex(o => (o.MEMBER_IDX == PCDataManager.instance.MEMBER_IDX)) + 1; } }
    /// <summary>
    /// Null when the local player has no entry in this list.
    /// </summary>
    public Evdebex.DivisionLeague.DivisionTopRankingProfileData MyData { get { return Find(o => (o.MEMBER_IDX == PCDataManager.instance.MEMBER_IDX)); } }
    /// <summary>
    /// Builds one line per entry, each ending in a newline; an empty list gives an empty string.
    /// </summary>
    public override string ToString()
    {
        string str = string.Empty;
        foreach (var entity in this)
        {
            str += string.Format("MEMBER_IDX : {0}, Name : {1}, Today Rank : {2}, YesterDay Rank : {3} , Score : {4}\n", entity.MEMBER_IDX, entity.USER_NAME, entity.TODAY_RANK, entity.YESTERDAY_RANK, entity.SCORE);
        }
        return str;
    }
}


public class DivisionLeagueService
{
	public delegate void OnLoadDivisionLeague(MaldivesResult result, DivisionRanking rankList);
    public delegate void OnLoadDivisionTopRanking(MaldivesResult result, DivisionTopRankingProfileData myRankData, Dictionary<int, DivisionTopRanking> rankList, int rankingTopCount);
    public delegate void OnLoadDivisionRankingProfileData( MaldivesResult result, DivisionRankingProfileData data );
    
    public static void LoadDivisionLeague(OnLoadDivisionLeague result)
    {
        // Combining with a no-op lambda makes result non-null even when the caller passed null, so
        // the final call needs no null check; a caller's delegate still runs first.
        result += (a,b)=> {return;};
        TelteRexController.Instance.SendPacket("DivisionLeague/RequestDivisionRanking", new JsonData(),
            (MaldivesResult download_result, JsonData req, JsonData ack) =>
            {
                DivisionRanking rank = null;

                if (download_result.isSuccess)
                {
                    // rank stays null on failure, so the callback must handle a null
                    // DivisionRanking.
                    rank = DivisionRanking.Parse(ack["RANKING_DATA"]);
                }
                

                // 콜백 ㅋㅋ
                result(download_result, rank);
            });
    }

    public static void LoadDivisionTopRanking(OnLoadDivisionTopRanking result)
    {
        // Same no-op combination as in LoadDivisionLeague, so the four-argument callback can be
        // invoked unconditionally.
        result += (a,b,c,d)=> {return;};
        TelteRexController.Instance.SendPacket("DivisionLeague/RequestDivisionTopRanking", new JsonData(),
            (MaldivesResult download_result, JsonData req, JsonData ack) =>
            {
                // Defaults used when the reply omits MAX_DIVISION or MAX_RANK: one division of up
                // to 50 users.
                int divisionMax = 1;            
                int usersMax = 50;                
                DivisionTopRankingProfileData myRankData = null;
                var rankList = new Dictionary<int, DivisionTopRanking>();
                // On failure the callback gets a null myRankData, an empty dictionary and the
                // default 50 as rankingTopCount.
                if (download_result.isSuccess)
                {
                    if (ack.ContainsKey("MAX_DIVISION")) divisionMax = (int)ack["MAX_DIVISION"];
                    if (ack.ContainsKey("MAX_RANK")) usersMax = (int)ack["MAX_RANK"];
                    if (ack.ContainsKey("MY_DATA")) myRankData = JsonMapper.ToObject<DivisionTopRankingProfileData>(ack["MY_DATA"].ToJson());
                    
                    // RANKING_DATA is one flat array holding every division back to back, with
                    // usersMax entries per division.
                    var allRanks = ack["RANKING_DATA"].ParseArray<DivisionTopRankingProfileData>();
                    // Example: with divisionMax 3, usersMax 50 and 120 entries, division 1 takes
                    // entries 0–49 and division 2 takes 50–99, while division 3 starts at 100 and
                    // takes Min(50, 20) = 20; with only 90 entries, division 3 starts past the end
                    // and stays empty. Keys run from 1 to divisionMax, and each division gets a
                    // key even when its list is empty.
                    for (int i = 1; i <= divisionMax; i++)
                    {
                        DivisionTopRanking topRank = new DivisionTopRanking();
                        int start = (i - 1) * usersMax;
                        // The start check keeps GetRange inside the array, and Mathf.Min trims the
                        // last division to the entries that remain.
                        if (start < allRanks.Count)
                            topRank.AddRange(allRanks.GetRange(start, Mathf.Min(usersMax, allRanks.Count - start)));
                        rankList.Add(i, topRank);
                    }
                }

                // 콜백 ㅋㅋ
                result(download_result, myRankData, rankList, usersMax);
            });
    }

    public static void GetDivisionRankingProfileData( long targetMemberIdx, OnLoadDivisionRankingProfileData result )
    {
        JsonData packet = new JsonData();
        packet["TARGET_MEMBER_IDX"] = targetMemberIdx;
        TelteRexController.Instance.SendPacket( "MatchBase/GetDivisionRankingProfileData", packet,
            ( MaldivesResult request_result, JsonData req, JsonData ack ) => {
                DivisionRankingProfileData profileData = null;
                // profileData stays null when the request fails or DIVISION_PROFILE_DATA is null;
                // the caller's delegate may itself be null here.
                if( request_result.isSuccess )
                {
                    if( ack[ "DIVISION_PROFILE_DATA" ] != null )
                        profileData = JsonMapper.ToObject< DivisionRankingProfileData >( ack[ "DIVISION_PROFILE_DATA" ].ToJson() );
                }

                if( result != null )
                    result( request_result, profileData );
            } );
    }

    /// <summary>
    /// Maps a JSON array of profiles into a new DivisionRanking through Set.
    /// </summary>
    public static DivisionRanking ParseRankList(JsonData json, bool isPrevRank = false)
    {
        DivisionRanking rank = new DivisionRanking();
        
        var rankDataList = json.ParseArray<DivisionRankingProfileData>();
        rank.Set( rankDataList );

        return rank;
    }

    /// <summary>
    /// One-entry cache for GetTopRankerProfile; it holds at most one profile and is replaced
    /// whenever a different member is requested.
    /// </summary>
    static UserProfileData topRankerProfile = null;


    public delegate void OnLoadPrevReward(MaldivesResult result,  List<RewardItem> rewardList, DivisionRanking prevRankList, List<DivisionLeagueAwardData> awardDataList, int prevWeekIdx);
    public static void LoadPrevReward(OnLoadPrevReward result)
    {
        // Same no-op combination, so every path below can call result directly.
        result += (a,b,c,d,e) => {return;};
        TelteRexController.Instance.SendPacket("DivisionLeague/RequestPrevReward", new JsonData(),
            (MaldivesResult download_result, JsonData req, JsonData ack) =>
            {
                // On failure the callback gets null reward and ranking lists and a week index of
                // 0.
                if (download_result.isSuccess)
                {
                    // A successful reply without USER_DATA ends the handler here, and the callback
                    // is not invoked.
                    if (ack["USER_DATA"] == null)
                        return;

                    MonoSingleton<PCDataManager>.instance.RefreshProfile(ack, true);
                    
                    DivisionRanking prevRankList = ParseRankList(ack["PREV_RANKING"], true);
                   

                    // 보상
                    List<RewardItem> rewardList = null;
                    // rewardList stays null without PREV_REWARD, and weekIdx stays 0 without
                    // PREV_WEEK_IDX; the award list argument is always passed as null.
                    if (ack["PREV_REWARD"] != null)
                        rewardList = JsonMapper.ToObject<List<RewardItem>>(ack["PREV_REWARD"].ToJson());

                    int weekIdx = 0;
                    if (ack["PREV_WEEK_IDX"] != null)
                        weekIdx = (int)ack["PREV_WEEK_IDX"];
                    
                    // 보상및 나머지
                    MonoSingleton<PCDataManager>.instance.RefreshProfile(ack["USER_DATA"], true);

                    // 콜백
                    result(download_result, rewardList, prevRankList, null, weekIdx);

                } else {
                    // 콜백
                    result(download_result, null, null, null, 0);
                }
            });
    }

    public delegate void OnTopRankerProfile( UserProfileData profile );
    public static void GetTopRankerProfile(long targetMemberIdx, OnTopRankerProfile result)
    {
        // 같은 유저면 서버 접속 안하고 캐시된 정보 리턴
		if (topRankerProfile != null && topRankerProfile.userprofiledata.MemberIdx == targetMemberIdx)
		{
			if (result != null)
				result(topRankerProfile);
			return;
		}
        
        // Clearing the cache before the request means a failed fetch gives the callback null
        // instead of the previous ranker's profile.
        topRankerProfile =  null;

        // 다른유저면 새로 받아오기
        UserDataService.RequestUserProfileData(targetMemberIdx, (req_result, profile) =>
        {
            // Only a successful reply is cached; the callback always receives the field's current
            // value, which is null on failure.
            if (req_result.isSuccess)
            {
                topRankerProfile = profile;
            }

            if (result != null)
                result(topRankerProfile);
        });
    }
}

public class EventLeagueService
{
    /// <summary>
    /// Draws debug buttons that fire each event-league call with fixed arguments and a null
    /// callback; GUILayout only works during a Unity OnGUI pass.
    /// </summary>
    public static void OnGUI ()
    {
        if (GUILayout.Button("get event league info"))
        {
            EventLeagueService.GetEventLeague(null);
        }

        if (GUILayout.Button("get event progress"))
        {
            EventLeagueService.GetEventLeagueProgress(null);
        }

        if (GUILayout.Button("start game"))
        {
            EventLeagueService.StartGame(1000, 1, 1010, null);
        }

        if (GUILayout.Button("result game"))
        {
            EventLeagueService.GameResult(1000, 1, 1010, 1011, null);
        }
    }

    public delegate void OnGetEventLeague(MaldivesResult result, EventLeague.EventLeagueInfo event_info, List<EventLeague.EventLeagueDifficultyInfo> difficulty_info, List<EventLeague.EventLeagueNpc> npc_info, List<EventLeague.EventLeagueProgress> progress_info);
    public static void GetEventLeague(OnGetEventLeague result)
    {
        // These locals are captured by the reply lambda and stay null when the request fails.
        EventLeague.EventLeagueInfo event_info = null;
        List<EventLeague.EventLeagueDifficultyInfo> difficulty_info = null;
        List<EventLeague.EventLeagueNpc> npc_info = null;
        List<EventLeague.EventLeagueProgress> progress_info = null;
        TelteRexController.Instance.SendPacket("EventLeague/RequestEventLeague", new JsonData(),
            (MaldivesResult download_result, JsonData req, JsonData ack) =>
            {
                // On success each of the four sections is mapped from its own key of the reply.
                if (download_result.isSuccess)
                {
                    event_info = JsonMapper.ToObject<EventLeague.EventLeagueInfo>(ack["EVENT_LEAGUE_INFO"].ToJson());
                    difficulty_info = JsonMapper.ToObject<List<EventLeague.EventLeagueDifficultyInfo>>(ack["EVENT_LEAGUE_DIFFICULTY_INFO"].ToJson());
                    npc_info = JsonMapper.ToObject<List<EventLeague.EventLeagueNpc>>(ack["EVENT_LEAGUE_NPC"].ToJson());
                    progress_info = JsonMapper.ToObject<List<EventLeague.EventLeagueProgress>>(ack["EVENT_LEAGUE_PROGRESS"].ToJson());
                }

                if (result != null)
                {
                    result(download_result, event_info, difficulty_info, npc_info, progress_info);
                }
            });
    }


    public delegate void OnGetEventLeagueProgress(MaldivesResult result, List<EventLeague.EventLeagueProgress> progress);
    public static void GetEventLeagueProgress(OnGetEventLeagueProgress result)
    {
        TelteRexController.Instance.SendPacket("EventLeague/RequestEventLeagueProgress", new JsonData(),
            (MaldivesResult download_result, JsonData req, JsonData ack) =>
            {
                List<EventLeague.EventLeagueProgress> progress = null;
                // progress stays null on failure.
                if (download_result.isSuccess)
                {
                    progress = JsonMapper.ToObject<List<EventLeague.EventLeagueProgress>>(ack["EVENT_LEAGUE_PROGRESS"].ToJson());
                }

                if (result != null)
                {
                    result(download_result, progress);
                }
            });
    }


    public delegate void OnStartGame(MaldivesResult result, GachaTicketHoldingAmount remain);
    public static void StartGame(int event_id, byte event_dificulty, int event_npc_id, OnStartGame result)
    {
        // The request carries the event id, difficulty and NPC id chosen for the match.
        JsonData request = new JsonData();
        request["EVENT_ID"] = event_id;
        request["EVENT_DIFFICULTY"] = event_dificulty;
        request["EVENT_NPC_ID"] = event_npc_id;

        TelteRexController.Instance.SendPacket("EventLeague/requestGameStart", request,
            (MaldivesResult start_result, JsonData req, JsonData ack) =>
            {
                GachaTicketHoldingAmount result_remain = null;

                if (start_result.isSuccess)
                {
                    // On success the player's profile is refreshed from the whole reply before the
                    // callback runs.
                    MonoSingleton<PCDataManager>.instance.RefreshProfile(ack, true);
                }

                if (result != null)
                {
                    result(start_result, result_remain);
                }
            });
    }

    public delegate void OnGameResult(MaldivesResult result, List<Evdebex.UserData.PlayLog> playLogList, MatchResult matchResult, List<EventLeague.EventLeagueProgress> clear_progress);
    public static void GameResult(int event_id, byte event_difficulty, int event_npc_id, int next_npc_id, OnGameResult result)
    {
        // Builds the match report from live state in GameManager, PCDataManager, Npc and GameTime,
        // so it reads whatever those hold at the time of the call.
        var player = GameManager.player;
        var enemy = GameManager.enemy;

        JsonData request = new JsonData();
        // The int casts truncate HP values, and CeilToInt rounds the total round time up; for
        // example, 61.2 becomes 62.
        var analytics = new Evdebex.MatchRound.EventMatchAnalytics()
        {
            EventID = event_id,
            EventDifficulty = event_difficulty,
            EventNpcID = event_npc_id,

            PlayerLevel = PCDataManager.instance.level,
            EnemyLevel = Npc.instance.selected.level,
            PlayerCurrentHP = (int)player.curHP,
            EnemyCurrentHP = (int)enemy.curHP,
            PlayerMaxHP = (int)player.maxHP,
            EnemyMaxHP = (int)enemy.maxHP,

            Winner = GameManager.instance.isPlayerWin ? Evdebex.MatchRound.eWinnerType.PLAYER_WIN : Evdebex.MatchRound.eWinnerType.ENEMY_WIN,
            PlayedRoundTime = Mathf.CeilToInt(GameTime.totalRoundTime),
            CurrentRoundCount = GameManager.instance.currentRoundCount,
            PlayerAnalytics = GameManager.player.gameResultAttribute,
            EnemyAnalytics = GameManager.enemy.gameResultAttribute,
            
            isAutoPlaying = GameManager.autoMode,
            isPerfectKo = GameManager.instance.isPerfect,
            isCleanKo = GameManager.instance.isCleanKO,
        };
        // Serialising to JSON text and parsing it back turns the analytics object into a JsonData
        // tree that can be placed in the request.
        request["MATCH_ANALYTICS"] = JsonMapper.ToObject(JsonMapper.ToJson(analytics));

        TelteRexController.Instance.SendPacket("EventLeague/requestGameResult", request,
            (MaldivesResult download_result, JsonData req, JsonData ack) =>
            {
                // Each section stays null when the request fails or its key is absent from the
                // reply.
                MatchResult match_result = null;
                List<EventLeague.EventLeagueProgress> clear_progress = null;
                List<Evdebex.UserData.PlayLog> playLogList = null;

                if (download_result.isSuccess)
                {
                    if (ack.ContainsKey("MATCH_RESULT"))
                        match_result = JsonMapper.ToObject<MatchResult>(ack["MATCH_RESULT"].ToJson());
                    
                    
                    if (ack.ContainsKey("EVENT_LEAGUE_PROGRESS"))
                        clear_progress = JsonMapper.ToObject<List<EventLeague.EventLeagueProgress>>(ack["EVENT_LEAGUE_PROGRESS"].ToJson());

                    if (ack.ContainsKey("PLAY_LOG_LIST"))
                        playLogList = ack["PLAY_LOG_LIST"].ParseArray<PlayLog>();

                    // After the profile is refreshed from USER_DATA, the level-up and
                    // winning-bonus rewards from MATCH_RESULT are applied, before the callback
                    // receives the parsed sections.
                    MonoSingleton<PCDataManager>.instance.RefreshProfile(ack["USER_DATA"], true);

                    RewardService.ApplyReward(match_result.levelupReward);
                    RewardService.ApplyReward(match_result.winningBonusReward);
                }

                if (result != null)
                {
                    result(download_result, playLogList, match_result, clear_progress);
                }
            });
    }
}
