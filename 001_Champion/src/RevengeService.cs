/*
 * Wraps the server calls for a match against an opponent taken from the match log: fetching the
 * log list or a single entry, loading the opponent, starting the game and reporting the result.
 * Each method sends a packet built from a MatchLogItem or a member index and reports through a
 * delegate called in the response callback. Four of the five methods first add an empty handler
 * with +=, so their delegate is never null when invoked. RequestRevengePlayer stores the opponent
 * profile on NewReplayManager. RequestGameResult sends the replay data held there with the match
 * analytics, then applies rewards, rankings and shop updates from the response.
 */
using Evdebex.MatchBot;
using System.Collections.Generic;
using Champion.Skill;
using Evdebex.Clan;
using Evdebex.MatchRound;
using Evdebex.NewReplay;
using Evdebex.Skill;
using TelteRex;
using TelteRex.Core;
using TelteRex.LitJson;
using UnityEngine;

public class RevengeService {
 // result log_list
 public delegate void OnMatchLogResult(MaldivesResult result, IList<MatchLogItem> logList);

 // result user_info skill_list
 public delegate void OnRequestUser(MaldivesResult result, PcCharacterData user, List<SkillItem> skill_list, List<SkillSlotItem> skill_slot_list, List<ClanSkillItem> clan_skill_list, ClanSkillSlotItem clan_slot_item);

 // result match_info
 public delegate void OnTargetMatchLogResult(MaldivesResult result, MatchLogItem logList);

 public delegate void OnMatchResult(MaldivesResult result, List<Evdebex.UserData.PlayLog> playLogList, MatchResult matchResult, long changedLeaderScore, bool changeWeek);

 // result
 public delegate void OnStartGame(MaldivesResult result);

 public delegate void OnRevengeCount(MaldivesResult result, int count);

 /// <summary>
 /// 내 리스트
 /// </summary>
 public static void RequestMatchLog(OnMatchLogResult result) {
  // Adding an empty lambda turns a null argument into a non-null delegate, so the callback below
  // needs no null check; a handler the caller passed in still runs first.
  result += (MaldivesResult a , IList<MatchLogItem> b) => { };
  // The request carries an empty packet, and the list is null on failure.
  TelteRexController.Instance.SendPacket ("RevengeMatch/requestMatchLog", new JsonData(), (MaldivesResult download_result , JsonData req , JsonData ack ) => {
   IList<MatchLogItem> targetList = null;
   if ( download_result.isSuccess ) {
    targetList = JsonMapper.ToObject<List<MatchLogItem>> (ack ["MATCH_LOG_DATA"].ToJson ());
   }
   result (download_result , targetList);
  }
  );
 }

 /// <summary>
 /// 원하는 리스트
 /// </summary>
 public static void RequestTargetMatchLog(long memberIdx , long matchSN , OnTargetMatchLogResult result) {
  // Fetches one log entry identified by the target member index and the match serial number.
  result += (MaldivesResult a , MatchLogItem b) => { };
  var packet = new JsonData ();
  packet["TARGET_MEMBER_IDX"] = memberIdx;
  packet["MATCH_SN"] = matchSN;
  TelteRexController.Instance.SendPacket ("MatchBase/GetMatchLog", packet, (MaldivesResult download_result , JsonData req , JsonData ack ) => {
   MatchLogItem matchLog = null;
   if ( download_result.isSuccess ) {
    matchLog = JsonMapper.ToObject<MatchLogItem> (ack ["MATCH_LOG_DATA"].ToJson ());
   }
   result (download_result , matchLog);
  }
  );
 }

 /// <summary>
 /// 복수하기 플레이어 정보 요청
 /// </summary>
 /// <param name="match"> 매치 로그 </param>
 /// <param name="result"> 결과 </param>
 public static void RequestRevengePlayer(MatchLogItem match , OnRequestUser result) {
  result += (MaldivesResult a , PcCharacterData b , List<SkillItem> c , List<SkillSlotItem> d , List<ClanSkillItem> e , ClanSkillSlotItem f) => { };
  JsonData packet = new JsonData ();
  packet["MATCH_SN"] = match.MATCH_SN;
  TelteRexController.Instance.SendPacket ("RevengeMatch/requestRevengePlayer", packet, (MaldivesResult download_result , JsonData req , JsonData ack ) => {
   PcCharacterData user = null;
   List<SkillItem> skills = null;
   List<SkillSlotItem> skillSlots = null;
   List<ClanSkillItem> clanSkills = null;
   ClanSkillSlotItem clanSkillSlot = null;
   if ( download_result.isSuccess ) {
    // The opponent is converted with MatchService.MakeNpcData, and its raw profile is kept as the
    // replay enemy profile.
    var opp = JsonMapper.ToObject<MatchUserProfile> (ack ["PICKED_NPC_DATA"].ToJson ());
    user = MatchService.MakeNpcData (opp);
    MonoSingleton<NewReplayManager>.instance.enemyProfile = opp;
   }
   result (download_result , user , skills , skillSlots , clanSkills , clanSkillSlot);
  }
  );
 }

 /// <summary>
 /// 복수하기 게임 시작
 /// </summary>
 /// <param name="match"> 매치 로그 </param>
 /// <param name="result"> 결과 </param>
 public static void RequestGameStart(MatchLogItem match , OnStartGame result) {
  result += (MaldivesResult a) => { };
  JsonData packet = new JsonData ();
  packet["MATCH_SN"] = match.MATCH_SN;
  // Play data and the profile refresh are applied from the ack before the callback, so the caller
  // continues with them already in place.
  TelteRexController.Instance.SendPacket ("RevengeMatch/requestGameStart", packet, (MaldivesResult start_result , JsonData req , JsonData ack ) => {
   if ( start_result.isSuccess ) {
    // GameData
    MatchService.ApplyPlayData (ack);
    // UserData
    MonoSingleton<PCDataManager>.instance.RefreshProfile (ack , true);
   }
   if ( result != null ) {
    result (start_result);
   }
  }
  );
 }

 /// <summary>
 /// No empty handler is added here, so result may be null and is checked before use.
 /// </summary>
 public static void RequestGameResult(MatchLogItem match , OnMatchResult result) {
  var packet = new JsonData();
  Character user = GameManager.player;
  Character opp = GameManager.enemy;
  // The opponent is identified by the log entry's TARGET_MEMBER_IDX, and PlayedRoundTime rounds
  // up, so 90.1 seconds is sent as 91.
  var analytics = new RevengeMatchAnalytics() {
                         MatchSN = match.MATCH_SN ,
                         PlayerLevel = MonoSingleton<PCDataManager>.instance.level ,
                         EnemyLevel = MonoSingleton<Npc>.instance.selected.level ,
                         PlayerCurrentHP = (int) user.curHP ,
                         EnemyCurrentHP = (int) opp.curHP ,
                         PlayerMaxHP = (int) user.maxHP ,
                         EnemyMaxHP = (int) opp.maxHP ,
                         Winner = MonoSingleton<GameManager>.instance.isPlayerWin ? eWinnerType.PLAYER : eWinnerType.Opponent ,
                         PlayedRoundTime = Mathf.CeilToInt (GameTime.totalRoundTime) ,
                         CurrentRoundCount = MonoSingleton<GameManager>.instance.currentRoundCount ,
                         PlayerAnalytics = GameManager.player.gameResultAttribute ,
                         EnemyAnalytics = GameManager.enemy.gameResultAttribute ,
                         EnemyAiID = (short) MonoSingleton<GameManager>.instance.searchedData.aiUID ,
                         EnemyMemberIdx = match.TARGET_MEMBER_IDX ,
                         NewReplayData = MonoSingleton<NewReplayManager>.instance.replayData ,
                         isAutoPlaying = GameManager.autoMode ,
                         isPerfectKo = MonoSingleton<GameManager>.instance.isPerfect ,
                         isCleanKo = MonoSingleton<GameManager>.instance.isCleanKO
          };
  // Serializing to text and parsing back gives a JsonData tree that can be nested in the packet.
  packet ["MATCH_ANALYTICS"] = JsonMapper.ToObject (JsonMapper.ToJson (analytics));
  TelteRexController.Instance.SendPacket ("RevengeMatch/requestGameResult", packet, (MaldivesResult reqResult , JsonData req , JsonData ack ) => {
   MatchResult matchResult = null;
   List<Evdebex.UserData.PlayLog> logs = null;
   bool isWeekChanged = false;
   long changedLeaderScore = 0;
   if ( reqResult.isSuccess ) {
    // This endpoint reports the week change under CHANGE_WEEK, and the casts expect a boolean and
    // a long.
    var changeWeek = ack["CHANGE_WEEK"];
    isWeekChanged = (bool) changeWeek;
    var changeScore = ack["CHANGED_DIVISION_SCORE"];
    changedLeaderScore = (long) changeScore;
    matchResult = JsonMapper.ToObject<MatchResult> (ack ["MATCH_RESULT"].ToJson ());
    // PLAY_LOG_LIST is optional; logs stays null when it is missing.
    if ( ack.ContainsKey ("PLAY_LOG_LIST") ) {
     logs = ack ["PLAY_LOG_LIST"].ParseArray<Evdebex.UserData.PlayLog> ();
    }
    // The ranking is parsed with DivisionRanking.Parse and pushed to DivisionLeagueManager rather
    // than returned to the caller.
    DivisionRanking rankingData = DivisionRanking.Parse (ack ["CURRENT_DIVISION_RANKING"]);
    MonoSingleton<PCDataManager>.instance.RefreshProfile (ack , true);
    MonoSingleton<PlayLogManager>.instance.RefreshPlayLog (ack);
    MonoSingleton<DivisionLeagueManager>.instance.RefreshRankingList (rankingData);
    // Level-up and winning-bonus rewards come from the parsed result, followed by time box and
    // shop updates read from the same ack.
    RewardService.ApplyReward (matchResult.levelupReward);
    RewardService.ApplyReward (matchResult.winningBonusReward);
    TimeBoxService.ResultChallengerMatch (ack);
    ShopService.RefreshPeriodProduct (ack , null);
   }
   // On failure the callback gets null logs and result, zero score and false for the week change.
   if ( result != null ) {
    result (reqResult , logs , matchResult , (long) changedLeaderScore , isWeekChanged);
   }
  }
  );
 }
}
