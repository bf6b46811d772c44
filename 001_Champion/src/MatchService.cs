/*
 * Runs the client side of challenger matches. It builds JSON requests for server endpoints
 * (opponent search, game start, game result, instant recovery, protection break, retry and ad
 * bonuses) and sends them through TelteRexController.SendPacket. Each reply callback pushes the
 * returned data into singleton managers, then hands the outcome to the caller's delegate, with
 * default values when the request failed. Static fields hold a queue of candidate opponent member
 * indices that expires after 100 seconds, plus the mission gold saved from the last game result so
 * that other screens can show it. RequestMatchPlayer stores the picked opponent's profile in
 * NewReplayManager.enemyProfile. StartGame and GameResult read GameManager.instance.searchedData,
 * so that must hold the chosen opponent before either is called.
 */
using TelteRex;
using TelteRex.LitJson;
using Evdebex;
using Evdebex.Advertisement;
using Evdebex.Clan;
using Evdebex.Common;
using Evdebex.DivisionLeague;
using Evdebex.GameItem;
using Evdebex.MatchBot;
using Evdebex.MatchRound;
using Evdebex.PromoterMatch;
using Evdebex.Rewards;
using Evdebex.Skill;
using Evdebex.StringTable;
using Evdebex.SuperRich;
using Evdebex.UserData;
using Evdebex.Xml;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stateless apart from the static fields below, so every request and cache is shared by the whole
/// process.
/// </summary>
public class MatchService
{
    #region UnexpectedMissionLootedGold (특별 미션 성공시 획득 한 금액 저장)

    /// <summary>
    /// GameResult writes it from MISSION_LOOTED_GOLDS on a successful reply that does not change
    /// the week, and sets null when the key is missing; ClearUnexpectedMissionData also resets it
    /// to null.
    /// </summary>
    static long? _unexpectedMissionLootedGold = null;
    // No server reply read in this code carries the status yet, so it stays null (the popup then shows no mission).
    static Evdebex.UnexpectedMission.UnexpectedMissionStatus _unexpectedMissionStatus = null;
    /// <summary>
    /// GameResult and ClearUnexpectedMissionData both set this to null.
    /// </summary>
    static int? _unexpectedMissionChangedLeaderScore = null;

    //특별 미션 성공시 획득 한 금액
    // 미션 화면에서 결과 확인 후 클리어하며 얻은 금액 표시
    public static long? unexpectedMissionLootedGold
    {
        get
        {
            return _unexpectedMissionLootedGold;
        }
    }

    //특별 미션 성공시 변동된 리더 점수
    public static int? unexpectedMissionChangedLeaderScore
    {
        get
        {
            return _unexpectedMissionChangedLeaderScore;
        }
    }

    #endregion

    public delegate void OnAdWinSave(MaldivesResult result);

    /// <summary>
    /// When the request fails or the server reports a week change, every argument except result,
    /// changeWeek and lootableGold keeps its default: null objects and 0 for numbers.
    /// </summary>
    public delegate void OnGameResult(MaldivesResult result, MatchResult gameResult, DivisionRankingItem leaderScore, long lootedGold, int curTrophy, int trophyDelta, int boxShapeIndex, int boxCount, long lootableGold, List<GameItemReward> rewards, List<PlayLog> logList, bool changeWeek);

    public delegate void OnMatchingResult(MaldivesResult result);
    /// <summary>
    /// On failure, enemy, clan_skill_list, clan_skill_slot and userProfile are all null.
    /// </summary>
    public delegate void OnSearchResult(MaldivesResult result, PcCharacterData enemy, List<ClanSkillItem> clan_skill_list, ClanSkillSlotItem clan_skill_slot, List<SearchUserProfile> userProfile);
    public delegate void OnBrakeProtect(MaldivesResult result);
    public delegate void OnRetryWinningBonus(MaldivesResult result, GameItemReward reward);
    /// <summary>
    /// superrichStaffMissionId is int.MinValue when the reply has no mission or names an id unknown
    /// to SuperRichMissionTable.
    /// </summary>
    public delegate void OnStartResult(MaldivesResult result, DivisionRankingItem leaderScore, int superrichStaffMissionId);
    public delegate void OnDownRecoveryResult(MaldivesResult result);

    /// <summary>
    /// RequestMatchPlayer takes entries from the front, one per search, and refills the queue from
    /// SEARCH_MATCHINFOLIST with duplicates and the picked opponent left out.
    /// </summary>
    static List<long> searchUserList = new List<long>(); // 매칭시킬 대상자 멤버 idx 리스트
    /// <summary>
    /// Compared with DateTime.UtcNow, and set to now plus 100 seconds only by
    /// ResetSearchUserListData. While it is unset, the queue is treated as expired.
    /// </summary>
    static DateTime searchUserListExpiredTime; // 매칭시킬 대상자 새로운 리스트 요청 시간

    /// <summary>
    /// Holds the whole candidate profile list from the last search that returned a non-empty list.
    /// This list is what OnSearchResult receives.
    /// </summary>
    static List<SearchUserProfile> searchMatchUserList = new List<SearchUserProfile>();
    /// <summary>
    /// searchStartTime, searchIdx and searchCount are reset together by ResetSearchData when a
    /// search is cancelled.
    /// </summary>
    static int searchIdx = 0;
    static int searchCount = 0;
    static DateTime? searchStartTime = null;

    static int GetCurrentWeekIndex()
    {
        return GameCustomDataService.DeviceLocalDayOfWeek;
    }

    /// <summary>
    /// Requires GameManager.instance.searchedData to be set, because its memberIdx is read before
    /// the request is sent.
    /// </summary>
    public static void StartGame(OnStartResult result)
    {
        JsonData send_data = new JsonData();
        long enemy_member_idx = GameManager.instance.searchedData.memberIdx;
        send_data["ENEMY_MEMBER_IDX"] = enemy_member_idx;
        send_data["CURRENT_WEEK_IDX"] = GetCurrentWeekIndex();
        TelteRexController.Instance.SendPacket("ChallengerMatch/requestGameStart", send_data, delegate (MaldivesResult start_result, JsonData req, JsonData ack)
        {
            DivisionRankingItem leaderScore = null;
            // int.MinValue serves as the "no mission" marker passed to the caller.
            int superrichStaffMissionId = int.MinValue;
            if (start_result.isSuccess)
            {
                // 슈퍼리치 미션 ID
                if (ack.ContainsKey("SUPER_STAFF_MISSION_ID"))
                {
                    superrichStaffMissionId = (int)ack["SUPER_STAFF_MISSION_ID"];
                    // 잘못된 데이터 취급
                    if (SuperRichMissionTable.Instance.GetSuperRichStaffData(superrichStaffMissionId) == null)
                    {
                        // An id missing from SuperRichMissionTable is dropped, so the caller only
                        // sees a mission the table can resolve.
                        superrichStaffMissionId = int.MinValue;
                    }
                }

                // 슈퍼리치 상태 정보
                if (ack.ContainsKey("SUPERRICH_INFO"))
                {
                    // The sub-object is turned back into a JSON string so JsonMapper can
                    // deserialize it into a typed list.
                    PCDataManager.instance.InitSuperRich(JsonMapper.ToObject<List<SuperRichInfo>>(ack["SUPERRICH_INFO"].ToJson()));
                }

                // 유저 정보
                PCDataManager.instance.RefreshProfile(ack, true);

                // leaderScore stays null when the reply has no DIVISION_LEAGUE_SCORE.
                if (ack.ContainsKey("DIVISION_LEAGUE_SCORE"))
                    leaderScore = JsonMapper.ToObject<DivisionRankingItem>(ack["DIVISION_LEAGUE_SCORE"].ToJson());

                if (ack.ContainsKey("PROMOTERMATCH_INFO"))
                {
                    PromoterMatchInfo promoterMatchInfo = JsonMapper.ToObject<PromoterMatchInfo>(ack["PROMOTERMATCH_INFO"].ToJson());
                }

                // 광고 정보.
                Champion.Advertisement.AdManager.instance.Refresh(ack);
                //자유 광고 매칭 남은 횟수
                PCDataManager.instance.RefreshFreeSearch();

                // 매칭된 적 스텟 정보
                StaffManager.instance.SetEnemyStaffInfo(NewReplayManager.instance.enemyProfile);

                // Enemy stats above are taken from NewReplayManager.enemyProfile, which
                // RequestMatchPlayer filled. ApplyPlayData then adds the enemy break-time counts,
                // play log and play data from this reply.
                ApplyPlayData(ack);

            }

            // Also called on failure, with a null leaderScore and int.MinValue as the mission id.
            if (result != null)
                result.Invoke(start_result, leaderScore, superrichStaffMissionId);
        });
    }

    /// <summary>
    /// Each of the three sections is optional. ENEMY_USER_DATA feeds Npc break-time recovery and
    /// rage counts, ENEMY_LOG_DATA feeds the Npc play log, and GAME_PLAY_DATA goes through
    /// ApplyGamePlayData. A null ack does nothing.
    /// </summary>
    public static void ApplyPlayData(JsonData ack)
    {
        if (ack == null)
            return;

        if (ack.ContainsKey("ENEMY_USER_DATA"))
        {

            ProfileData matchUser = JsonMapper.ToObject<ProfileData>(ack["ENEMY_USER_DATA"].ToJson());
            if (matchUser != null)
            {
                Npc.instance.ApplyBreakTimeAction(matchUser.BreakTimeHpRecoveryCount, matchUser.BreakTimeRageCount);
            }
        }

        if (ack.ContainsKey("ENEMY_LOG_DATA"))
        {
            List<PlayLog> logList = ack["ENEMY_LOG_DATA"].ParseArray<PlayLog>();
            Npc.instance.SetPlayLog(logList);
        }

        //적 게임 진행 값들(퍼팩트, 오리지날 콤보) 설정
        var enemyPlayData = ack.ToObject<GamePlayData>("GAME_PLAY_DATA");
        // ApplyGamePlayData returns at once when this is null, so a missing GAME_PLAY_DATA leaves
        // the enemy settings unchanged.
        ApplyGamePlayData(enemyPlayData);
    }

    /// <summary>
    /// Ignores the request result and forwards playData as it is; a null playData is a no-op.
    /// </summary>
    private static void OnRequestGamePlayData(MaldivesResult result, GamePlayData playData)
    {
        ApplyGamePlayData(playData);
    }

    /// <summary>
    /// Writes the same data to two places: the searched opponent, when one is set, and the AI agent
    /// bound to GameManager.enemy, when one exists. Either target may be skipped on its own.
    /// </summary>
    static void ApplyGamePlayData(GamePlayData playData)
    {
        if (playData == null)
            return;

        //적 게임 진행 값들(퍼팩트, 오리지날 콤보) 설정
        if (GameManager.instance.searchedData != null)
        {
            GameManager.instance.searchedData.SetPlayData(playData);
        }

        //AI 매니저에 값 전달(AI 난이도 변경 값 설정)
        AiAgent enemy = AiManager.instance.FindAgent(GameManager.enemy);
        if (enemy != null)
            enemy.Set(playData);
    }

    /// <summary>
    /// 광고 : 즉시회복 다운
    /// </summary>
    /// <param name="curImmediatelyCount"></param>
    /// <param name="ad"></param>
    /// <param name="result"></param>
    public static void DownRecovery(int curImmediatelyCount, bool ad, OnDownRecoveryResult result)
    {
        JsonData send_data = new JsonData();
        send_data["CURRENT_IMMEDIATELY_COUNT"] = curImmediatelyCount;
        int? usedAdID = null;
        if (ad)
        {
            AdUnitData ad_data = AdTable.Instance.Get(AdService.AdType.InstantRecovery);
            if (ad_data != null)
            {
                usedAdID = ad_data.ID;
                AdService.Set(send_data, ad_data.ID);
                LogManager.instance.UserAction(LogBase.ActionName.ADMOB_FUNCTION_USE, new string[] { AdService.AdType.InstantRecovery });
            }
        }
        TelteRexController.Instance.SendPacket("MatchBase/requestDownRecovery", send_data, delegate (MaldivesResult recovery_result, JsonData req, JsonData ack)
        {
            // On success, ad counters and profile are refreshed from the reply. The caller is
            // notified either way.
            if (recovery_result.isSuccess)
            {
                //광고 정보.
                Champion.Advertisement.AdManager.instance.Refresh(ack);

                PCDataManager.instance.RefreshProfile(ack, true);
            }

            if (result != null)
                result.Invoke(recovery_result);
        });
    }

    /// <summary>
    /// Sends an empty body. Called from the confirm button of all three protection popups, so one
    /// request clears whichever protections are active.
    /// </summary>
    public static void BreakAllProtect(OnBrakeProtect result)
    {
        JsonData send_data = new JsonData();

        TelteRexController.Instance.SendPacket("ChallengerMatch/breakProtect", send_data, delegate (MaldivesResult action_result, JsonData req, JsonData ack)
        {
            if (action_result.isSuccess)
            {
                PCDataManager.instance.RefreshProfile(ack, true);
                // Runs after the profile refresh, so it sees the server's updated protection
                // state.
                PCDataManager.instance.OnBreakGoldProtect();
            }
            else
            {
                // The failure popup appears before the caller's delegate runs.
                UIPopupShortcut.CreateServerRequestFailed(action_result);
            }

            if (result != null)
                result.Invoke(action_result);
        });
    }

    /// <summary>
    /// 재도전 승리보상 받기
    /// </summary>
    /// <param name="result"></param>
    public static void RetryWinningBonus(OnRetryWinningBonus result)
    {
        JsonData send_data = new JsonData();
        TelteRexController.Instance.SendPacket("MatchBase/RequestRetryWinningBonus", send_data, delegate (MaldivesResult retry_result, JsonData req, JsonData ack)
        {
            GameItemReward reward = null;
            if (retry_result.isSuccess)
            {
                // REWARD_DATA is read without a key check, so a successful reply is expected to
                // include it.
                List<GameItemReward> receiveList = JsonMapper.ToObject<List<GameItemReward>>(ack["REWARD_DATA"].ToJson());
                if (receiveList != null && receiveList.Count > 0)
                    reward = receiveList[0];

                RewardService.ApplyReward(receiveList);
                PCDataManager.instance.RefreshProfile(ack, true);
                // Achievement checks run after rewards and profile are applied.
                AchievementManager.OnRefreshItem();
                AchievementManager.OnAlways();
            }

            if (result != null)
                result.Invoke(retry_result, reward);
        });
    }



    /// <summary>
    /// Reads GameManager.player, GameManager.enemy and searchedData when building the request. The
    /// callback reads searchedData.lootableGold again, so searchedData must still be set when the
    /// reply arrives.
    /// </summary>
    public static void GameResult(OnGameResult result)
    {
        Character player = GameManager.player;
        Character enemy = GameManager.enemy;

        JsonData json = new JsonData();
        // 승자 정보
        Evdebex.MatchRound.eWinnerType winnerType = eWinnerType.LeftPlayer;
        // Surrender wins over the outcome: a surrendering player is reported as Surrender even
        // when isPlayerWin is true.
        if (player.gameResultAttribute.isSurrender)        // 사용자가 기권
            winnerType = eWinnerType.Surrender;
        else
            winnerType = GameManager.instance.isPlayerWin ? eWinnerType.LeftPlayer : eWinnerType.RightPlayer;

        bool isCleanKo = GameManager.instance.isCleanKO;
        bool isPerfectKo = GameManager.instance.isPerfect;

        // 매치 결과 정보
        var matchAnalytics = new ChallengerMatchAnalytics()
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
            isPerfectKo = isPerfectKo,
            isCleanKo = isCleanKo,
            NewReplayData = NewReplayManager.instance.replayData,
            isAutoPlaying = GameManager.autoMode
        };

        // The analytics object is serialized to a string and parsed back into JsonData so it nests
        // as an object under MATCH_ANALYTICS. The (int) casts truncate HP, so 12.9 becomes 12. The
        // round time is rounded up, so 93.2 seconds becomes 94.
        json["MATCH_ANALYTICS"] = JsonMapper.ToObject(JsonMapper.ToJson(matchAnalytics));
        json["USER_BATTLE_POINT"] = player.stats.levelTotal;
        json["NPC_BATTLE_POINT"] = enemy.stats.levelTotal;

        //슈퍼리치 미션 진행 정보 세팅
        if (SuperrichMissionManager.instance.isMissionActive && winnerType == eWinnerType.LeftPlayer)
        {
            // Mission success is attached only while a mission is active and the player won
            // outright. A loss or a surrender sends no mission fields.
            SetMissionResult(json);
        }
        TelteRexController.Instance.SendPacket("ChallengerMatch/requestGameResult", json, delegate (MaldivesResult game_result, JsonData req, JsonData ack)
        {
            MatchResult gameResult = null;
            DivisionRankingItem leaderScore = null;
            List<PlayLog> logList = null;
            long lootedGold = 0;
            int curTrophy = 0;
            int trophyDelta = 0;
            int boxShapeIndex = 0;
            int boxCount = 0;
            bool changeWeek = false;
            List<GameItemReward> rewards = null;

            if (game_result.isSuccess)
            {
                // CHANGE_WEEKIDX is read without a key check. When it is true the whole result
                // block is skipped, and the caller receives defaults with changeWeek set to true.
                changeWeek = (bool)ack["CHANGE_WEEKIDX"];
                if (changeWeek == false)
                {
                    gameResult = JsonMapper.ToObject<MatchResult>(ack["MATCH_RESULT"].ToJson());
                    // The server value is overwritten with the local played round time,
                    // rounded up to a whole number as in the match analytics.
                    gameResult.PlayedRoundTime = (long)Mathf.CeilToInt(GameTime.totalRoundTime);
                    // Runs before the reward keys below are read, so later refreshes from
                    // USER_DATA and WEALTH_DATA apply on top of it.
                    PCDataManager.instance.RefreshProfile(ack, true);

                    // 특별 미션 성공 및 획득 금액
                    if (ack.ContainsKey("MISSION_LOOTED_GOLDS"))
                        _unexpectedMissionLootedGold = (long)ack["MISSION_LOOTED_GOLDS"];
                    else
                        _unexpectedMissionLootedGold = null;

                    if (ack.ContainsKey("DIVISION_LEAGUE_SCORE"))
                        leaderScore = JsonMapper.ToObject<DivisionRankingItem>(ack["DIVISION_LEAGUE_SCORE"].ToJson());

                    // Reset on every processed result; nothing in this code assigns it a non-null
                    // value.
                    _unexpectedMissionChangedLeaderScore = null;

                    // PLAY_LOG_LIST, LOOTED_GOLDS and ADD_TROPHY_COUNT are read without key checks
                    // and must be present in a non-week-change reply.
                    logList = ack["PLAY_LOG_LIST"].ParseArray<PlayLog>();
                    lootedGold = (long)ack["LOOTED_GOLDS"];
                    trophyDelta = (int)ack["ADD_TROPHY_COUNT"];

                    if (ack.ContainsKey("WEALTH_DATA"))
                    {
                        PlayerWealth wealth = JsonMapper.ToObject<PlayerWealth>(ack["WEALTH_DATA"].ToJson());
                        PCDataManager.instance.InitPlayerWealth(wealth);
                    }

                    // A missing box index or count falls back to 0, and missing REWARD_DATA leaves
                    // rewards null for the caller.
                    if (ack.ContainsKey("WINREWARDBOXINDEX"))
                    {
                        boxShapeIndex = (int)ack["WINREWARDBOXINDEX"];
                    }
                    else
                    {
                        boxShapeIndex = 0;
                    }

                    if (ack.ContainsKey("WINREWARDBOXCOUNT"))
                    {
                        boxCount = (int)ack["WINREWARDBOXCOUNT"];
                    }
                    else
                    {
                        boxCount = 0;
                    }

                    if (ack.ContainsKey("REWARD_DATA"))
                    {
                        rewards = ack["REWARD_DATA"].ParseArray<GameItemReward>();
                    }
                    else
                    {
                        rewards = null;
                    }

                    // The nested USER_DATA object is a second refresh, and it runs after the
                    // top-level one.
                    if (ack.ContainsKey("USER_DATA"))
                        PCDataManager.instance.RefreshProfile(ack["USER_DATA"], true);

                    // The level-up reward from MATCH_RESULT is applied before the REWARD_DATA
                    // list.
                    RewardService.ApplyReward(gameResult.levelupReward);
                    RewardService.ApplyReward(rewards);

                    TimeBoxService.ResultChallengerMatch(ack);
                    ShopService.RefreshPeriodProduct(ack);
                    // The availability check keeps this from touching AiManager.instance when no
                    // AI manager is running.
                    if (AiManager.available == true)
                        AiManager.instance.OnMatchResult(ack);


                    // Ranking is refreshed only when RANKING_DATA is present. curTrophy is read
                    // from PCDataManager afterwards, so it reflects every refresh above.
                    if (ack.ContainsKey("RANKING_DATA"))
                    {
                        DivisionRanking rankingInfo = DivisionRanking.Parse(ack["RANKING_DATA"]);
                        DivisionLeagueManager.instance.RefreshRankingList(rankingInfo);
                    }

                    // 매치 후 사용자 리더 점수.
                    curTrophy = (int)PCDataManager.instance.LeaderScore;
                }
            }

            // lootableGold always comes from the local searchedData, even on failure or a week
            // change.
            if (result != null)
                result.Invoke(game_result, gameResult, leaderScore, lootedGold, curTrophy, trophyDelta, boxShapeIndex, boxCount, GameManager.instance.searchedData.lootableGold, rewards, logList, changeWeek);
        });
    }

    public static void AdWinSave(OnAdWinSave result)
    {
        // Sends no body and changes no local state; the caller only gets the result.
        TelteRexController.Instance.SendPacket("MatchBase/requestAdWinSave", null, delegate (MaldivesResult save_result, JsonData req, JsonData ack)
        {
            if (result != null)
                result.Invoke(save_result);
        });
    }

    /// <summary>
    /// Picks the next queued opponent. With queue [11, 22, 33] before expiry, SEARCH_MATCHINFOLIST
    /// aside, 11 is sent and the queue becomes [22, 33]. An expired or empty queue sends 0 and
    /// leaves the queue as it is.
    /// </summary>
    public static void RequestMatchPlayer(Champion.Game.OpponentSearchType searchType, OnSearchResult result)
    {
        long userIdx = 0;

        if (DateTime.UtcNow <= searchUserListExpiredTime && searchUserList.Count != 0)
        {
            // 선두에서 값을 가져옴
            userIdx = searchUserList[0];
            searchUserList.RemoveAt(0);
        }

        JsonData send_data = new JsonData();
        send_data["SEARCH_MEMBER_IDX"] = userIdx;

        // 갱신될 때 안넘기면 스레기 값이라 까맣게 탐. 한번은 일단 false로 보내줌.
        send_data["PRICE_IS_CASH"] = false;
        // PCDataManager adds the leader score fields to the same request body.
        PCDataManager.instance.SetLeaderScore(send_data);

        // 필요하다면 초기화.
        switch (searchType)
        {
            // Blind clears the queue after the front entry was taken, so that index is still sent
            // for this search and the queue is rebuilt from the reply.
            case Champion.Game.OpponentSearchType.Blind:
                if (searchUserList != null)
                    searchUserList.Clear();
                break;
            // Free attaches the LeagueSearch ad id when AdTable has it. Any other search type
            // leaves the body unchanged.
            case Champion.Game.OpponentSearchType.Free:
                //리더 변경 / 탐색 등 광고 ID.
                AdUnitData adData = AdTable.Instance.Get(AdService.AdType.LeagueSearch);
                if (adData != null)
                    AdService.Set(send_data, adData.ID);
                break;
        }
        TelteRexController.Instance.SendPacket("ChallengerMatch/requestMatchPlayer", send_data, delegate (MaldivesResult search_result, JsonData req, JsonData ack)
        {
            if (search_result.isSuccess)
            {
                PCDataManager.instance.RefreshProfile(ack, true);

                // 불러온 후 멤버 idx 리스트를 갱신해줌
                MatchUserProfile userProfile = JsonMapper.ToObject<MatchUserProfile>(ack["PICKED_NPC_DATA"].ToJson());

                List<PlayLog> log_list = null;
                if (ack.ContainsKey("LOG_LIST"))
                {
                    log_list = JsonMapper.ToObject<List<PlayLog>>(ack["LOG_LIST"].ToJson());
                }

                List<SearchUserProfile> users = JsonMapper.ToObject<List<SearchUserProfile>>(ack["SEARCH_MATCHINFOLIST"].ToJson());
                // An empty list leaves the old queue, its expiry and searchMatchUserList
                // unchanged, so the caller gets the previous profile list.
                if (users.Count != 0)
                {
                    // 새로운 리스트를 갱신시켜 줄 때 갱신 시간도 같이 갱신해줌 (100초).
                    ResetSearchUserListData();

                    for (int i = 0; i < users.Count; ++i)
                    {
                        // Skips duplicates and then removes the picked opponent. Users [5, 7, 5,
                        // 9] with 7 picked leave the queue as [5, 9].
                        if (searchUserList.Contains(users[i].MemberIdx)) continue;
                        searchUserList.Add(users[i].MemberIdx);
                    }
                    // 매칭된 사람은 포함시키지 않음.
                    searchUserList.Remove(userProfile.MemberIdx);

                    // 새로운 매칭 리스트 보관.
                    searchMatchUserList.Clear();
                    // The callback below receives this same list object.
                    searchMatchUserList = users;
                }

                // StartGame later reads this profile to set the enemy staff stats.
                NewReplayManager.instance.enemyProfile = userProfile;

                PlayLogManager.instance.RefreshPlayLog(log_list);
                Champion.Advertisement.AdManager.instance.Refresh(ack);
                PCDataManager.instance.RefreshFreeSearch();

                // Converts the picked profile into the character data handed to the caller.
                PcCharacterData enemy = MakeNpcData(userProfile);

                if (result != null)
                    result.Invoke(search_result, enemy, userProfile.ClanSkillList, userProfile.ClanSkillSlot, searchMatchUserList);
            }
            else
            {
                // A division reset shows a guide popup whose confirm button restarts the
                // controller.
                if (search_result.errorCode == (int)Evdebex.ExceptionCode.ExceptionCodes.MATCH_DIVISION_RESET)
                {
                    UIPopupUtil.ShowCommonPopup(
                        BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_LeagueResetGuide_Title"),
                        BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_LeagueResetGuide_Desc"),
                        true,
                        () =>
                        {
                            TelteRexController.Instance.Restart();
                        });
                }
                else if (search_result.errorCode == (int)Evdebex.ExceptionCode.ExceptionCodes.SCORE_SYNC_ERROR)
                {
                    // On a score mismatch, profile and ranking are reloaded before the popup is
                    // shown.
                    PCDataManager.instance.RefreshProfile(ack, true);
                    DivisionLeagueManager.instance.LoadRanking(null);

                    string title = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_SearchCostSynchronization_Title");
                    string desc = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_SearchCostSynchronization_Desc");

                    UIPopupUtil.ShowCommonPopup(title, desc, true, null);
                }

                // Every failure path reaches the caller with null enemy data, including the two
                // handled errors above.
                if (result != null)
                    result.Invoke(search_result, null, null, null, null);
            }
        });
    }

    /// <summary>
    /// Public so other screens can force a fresh queue. Cleared entries are refilled only on the
    /// next search whose reply has a non-empty list.
    /// </summary>
    public static void ResetSearchUserListData()
    {
        searchUserList.Clear();
        searchUserListExpiredTime = DateTime.UtcNow.AddSeconds(100);
    }

    static void ResetSearchData()
    {
        searchStartTime = null;
        searchIdx = 0;
        searchCount = 0;
    }

    /// <summary>
    /// Returns true when any protection is active and shows the matching popup. Confirming that
    /// popup runs BreakAllProtect with result. When both protections are active, the combined popup
    /// wins. When neither is active, no popup appears, false is returned, and result is never
    /// called.
    /// </summary>
    public static bool CheckProtected(OnBrakeProtect result)
    {
        if (PCDataManager.instance.IsSuperProtect && PCDataManager.instance.IsGoldProtect)
        {
            ShowAllProtectBreakPopup(result);
        }
        else if (PCDataManager.instance.IsSuperProtect)
        {
            ShowSuperProtectPopup(result);
        }
        else if (PCDataManager.instance.IsGoldProtect)
        {
            ShowGoldProtectPopup(result);
        }

        return PCDataManager.instance.IsSuperProtect || PCDataManager.instance.IsGoldProtect;
    }

    static void ShowAllProtectBreakPopup(OnBrakeProtect result)
    {
        string msg = "Popup_AllShieldBreakWarning_Title";
        string desc = "Popup_AllShieldBreakWarning_Desc";

        UIPopupUtil.ShowCommonPopup(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(msg), BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(desc), true, delegate ()
        {
            MatchService.BreakAllProtect(result);
        });
    }

    static void ShowGoldProtectPopup(OnBrakeProtect result)
    {
        // Looting protection switches both strings to the AutoShield keys; otherwise the plain
        // gold shield keys are used.
        bool isRealMoneyProtect = PCDataManager.instance.isLootingProtect;
        string msg =
            isRealMoneyProtect ?
            "Popup_GoldShieldBreakWarning_AutoShield_Title" :
            "Popup_GoldShieldBreakWarning_Title";
        string desc =
            isRealMoneyProtect ?
            "Popup_GoldShieldBreakWarning_AutoShield_Desc" :
            "Popup_GoldShieldBreakWarning_Desc";

        UIPopupUtil.ShowCommonPopup(
            BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(msg),
            BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(desc),
            true,
            delegate ()
            {
                MatchService.BreakAllProtect(result);
            });
    }

    static void ShowSuperProtectPopup(OnBrakeProtect result)
    {
        bool isRealMoneyProtect = PCDataManager.instance.IsSuperProtect;
        string msg =
            "Popup_SuperShieldBreakWarning_Title";
        string desc =
            "Popup_SuperShieldBreakWarning_Desc";

        UIPopupUtil.ShowCommonPopup(
            BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(msg),
            BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(desc),
            true,
            delegate ()
            {
                MatchService.BreakAllProtect(result);
            });
    }

    /// <summary>
    /// Builds a fresh PcCharacterData from the matched profile. Gear, armour, costumes, stats, VIP,
    /// leader score and mission slot data are copied field by field. A null Skills list gives an
    /// empty skill list.
    /// </summary>
    public static PcCharacterData MakeNpcData(MatchUserProfile profile)
    {
        // ProfileData 구하기.
        ProfileData userData = new ProfileData()
        {
            Level = profile.UserLevel,
            ProfileImageUrl = profile.ProfileImgUrl,
            UserName = profile.UserName,
            IntroMessage = profile.IntroMsg,
            Country = profile.Country,
            MemberIdx = profile.MemberIdx
        };

        // PcCharacterData 구하기.
        PcCharacterData npcData = new PcCharacterData();

        // 사용중인 코스튬 정보.
        npcData.costumeList = profile.Costumes;

        // ChampionStat 정보.
        npcData.SetStatData(profile.StatData);

        // CharacterStat 정보.
        npcData.SetCharStatData(profile.CharacterStatData);

        //약탈 할 수 있는 금액.
        npcData.lootableGold = profile.LootableGolds;

        // 메인 글러브 정보.
        npcData.equipGearItem = GetMainGlove(profile);

        // 장신구 정보.
        npcData.subGearItems = GetSubGearItems(profile);

        // 획득 가능 리더 점수 ( 매칭 시점에서 XML 에 아는 정보를 가지고 미리 계산 해 준다. )
        npcData.acquirableLeaderScore = profile.AcquirableLeaderScore;

        // VIPInfo.
        npcData.vipInfo = profile.VipData;

        // ArmorItem.
        npcData.armorItem = GetArmorItem(profile);

        // 리더점수 정보.
        npcData.LeaderScore = profile.SCORE;

        // 승급전 정보.
        npcData.SuperRichSlotData = profile.SuperrichSlot;

        // 오메가 세트 정보
        npcData.omegaSet = profile.OmegaSet;

        List<BaseSkillItem> skills = new List<BaseSkillItem>();
        // The null check is part of the loop condition, so a null Skills list never enters the
        // loop.
        for (int i = 0; profile.Skills != null && i < profile.Skills.Count; ++i)
        {
            skills.Add(profile.Skills[i]);
        }

        // Profile and skills are set last, after every other field.
        npcData.SetProfileData(userData);
        npcData.SetSkills(skills, profile.SkillSlots);

        return npcData;
    }

    /// <summary>
    /// Keeps only gear whose table entry is of type Body. GearItems must be non-null and every id
    /// must exist in GameItemTable, because the looked-up data is used without a check.
    /// </summary>
    public static List<GearItem> GetArmorItem(MatchUserProfile matcheUser)
    {
        List<GearItem> gearItems = new List<GearItem>();
        foreach (GearItem gearItem in matcheUser.GearItems)
        {
            GearItemData gearItemData = GameItemTable.Instance.GetGear(gearItem.id);
            if (gearItemData.gearItemType == GearItemType.Body)
            {
                gearItems.Add(gearItem);
            }
        }

        return gearItems;
    }

    public static GearItem GetMainGlove(MatchUserProfile matcheUser)
    {
        // The main glove comes from the profile's GetOutfitGear.
        GearItem mainGlove = matcheUser.GetOutfitGear();
        return mainGlove;
    }

    public static List<GearItem> GetSubGearItems(MatchUserProfile matcheUser)
    {
        // Returns the whole GearItems list, so the Body items that GetArmorItem returns are in it
        // too.
        return matcheUser.GearItems;
    }

    /// <summary>
    /// 상대탐색을 취소함(대전표 진입 버튼)
    /// </summary>
    public static void SearchCancel()
    {
        // 진행 도중 메모리에 남아있는 값을 초기화 해줌.
        ResetSearchData();

        // 코루틴 강제 중지.
        GameManager.instance.curGameMode.StopCoroutine("SearchBoxer");
    }

    /// <summary>
    /// Filled on the first call to GetBotGreeting and kept for the rest of the process.
    /// </summary>
    static List<string> botMemos = null;

    public static string GetBotGreeting()
    {
        if (botMemos == null)
        {
            string BotProvokeStringId = MonoSingleton<Constants>.instance._BotGreetingStringId;
            botMemos = new List<string>(MonoSingleton<Constants>.instance._BotGreetingStringCount);

            // Keys are formed as the prefix plus a three-digit number: i = 0 gives prefix001 and i
            // = 11 gives prefix012. Keys missing from the string table are skipped.
            for (int i = 0; i < MonoSingleton<Constants>.instance._ProvokeStringCount; i++)
            {
                string str = string.Format("{0}{1}", BotProvokeStringId, (i + 1).ToString("000"));
                if (BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.IsExist(str))
                {
                    botMemos.Add(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(str));
                }
            }
        }

        // If no key existed the list stays empty and is never rebuilt, so every later call returns
        // this fallback string.
        if (botMemos != null && botMemos.Count <= 0)
        {
            // 블레이크 메모를 못불러오는 현상이 빈번하게 발생되어 방어코드 추가
            return BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("InGameBreakEnd_Guide_NextRound");
        }

        // Random.Range with int bounds excludes the maximum, so the index runs from 0 to Count -
        // 1.
        return botMemos[UnityEngine.Random.Range(0, botMemos.Count)];
    }

    /// <summary>
    /// Sends without a callback, so the reply is ignored. Returns without sending when GameManager
    /// is unavailable, no opponent is set, or the opponent is bot data.
    /// </summary>
    public static void SendBreakTimeResult(string url, int playerChoice, int enemyChoice)
    {
        if (GameManager.available == false ||
            GameManager.instance.searchedData == null)
            return;

        if (CommonLogicFunc.IsBotData(GameManager.instance.searchedData.memberIdx))
            return;

        JsonData sendJson = new JsonData();
        sendJson["ENEMY_MEMBER_IDX"] = GameManager.instance.searchedData.memberIdx;
        sendJson["ENEMY_CHOICE"] = enemyChoice;
        sendJson["MY_CHOICE"] = playerChoice;

        TelteRexController.Instance.SendPacket(url, sendJson, null);

    }

    // 특별 미션 등 중간에 휴식을 가질 수 있는 게임 모드가 요원 선택창으로 날아간 경우 결과 창이 구동되지 않으며
    // 클리어시 보상정보가 초기화 되는데, 이를 저장해 놓았다가 다른 화면에서 해당 보상을 표시해줄 수 있도록 유도함.
    /// <summary>The unexpected (special) mission offered for the coming match; null when none.</summary>
    public static Evdebex.UnexpectedMission.UnexpectedMissionStatus GetUnexpectedMissionStatus()
    {
        return _unexpectedMissionStatus;
    }

    /// <summary>
    /// Clears the stored gold and leader score only; the mission status is left as it is.
    /// </summary>
    public static void ClearUnexpectedMissionData()
    {
        _unexpectedMissionLootedGold = null;
        _unexpectedMissionChangedLeaderScore = null;
    }

    // 슈퍼리치 미션 결과 설정
    private static void SetMissionResult(JsonData json)
    {
        // Writes SUCCESS_STAFF_MISSION always and the mission id only on success, into the given
        // request body. GameResult and RequestSuperRichMissionAdBonus both use it.
        bool missionSucceed = SuperrichMissionManager.instance.IsSuccess();
        json["SUCCESS_STAFF_MISSION"] = missionSucceed;
        if (missionSucceed == true)
            json["SUCCESS_STAFF_MISSION_ID"] = SuperrichMissionManager.instance.MissionId;
    }

    /// <summary>
    /// The callback receives 0 gold on failure or when AD_BONUS_VALUE is missing. Failure also
    /// shows the server-failed popup first.
    /// </summary>
    public static void RequestSuperRichMissionAdBonus(Action<MaldivesResult, int> callback)
    {
        JsonData send_data = new JsonData();

        int adUnitid = 0;
        AdUnitData ad_data = AdTable.Instance.Get(AdService.AdType.MissionBonus);
        if (ad_data != null)
        {
            adUnitid = ad_data.ID;
            // Without a MissionBonus row in AdTable the request goes out with only the mission
            // fields.
            AdService.Set(send_data, ad_data.ID);
        }

        // 슈퍼리치 미션정보 셋팅
        SetMissionResult(send_data);

        TelteRexController.Instance.SendPacket("ChallengerMatch/RequestMissionAdBonus", send_data,
            delegate (MaldivesResult result, JsonData req, JsonData ack)
            {
                int goldAmount = 0;
                if (result.isSuccess)
                {
                    if (ack.ContainsKey("AD_BONUS_VALUE"))
                        goldAmount = (int)ack["AD_BONUS_VALUE"];

                    Champion.Advertisement.AdManager.instance.Refresh(ack);
                    PCDataManager.instance.RefreshProfile(ack, true);
                }
                else
                {
                    UIPopupShortcut.CreateServerRequestFailed(result);
                }

                if (callback != null)
                    callback(result, goldAmount);
            });
    }
}
