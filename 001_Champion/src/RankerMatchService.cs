/*
 * Drives the three server round trips of a ranker match: picking an opponent, starting the game,
 * and reporting the result. Each static method builds a JsonData packet and sends it with
 * TelteRexController.Instance.SendPacket. Results reach a caller-supplied delegate from inside the
 * response callback, so they arrive asynchronously. The calls share state through singletons:
 * PickUser stores the opponent profile on NewReplayManager, RequestGameStart reads the opponent
 * index from GameManager.searchedData, and RequestGameResult reads HP, round and replay data from
 * GameManager and both characters. MakeNpcData turns a received profile into the character data
 * handed to the pick callback.
 */
using System.Collections.Generic;
using Evdebex.Clan;
using Evdebex.MatchBot;
using Evdebex.MatchRound;
using Evdebex.Replay;
using Evdebex.Skill;
using Evdebex.UserData;
using TelteRex;
using TelteRex.Core;
using TelteRex.LitJson;

public class RankerMatchService {
 public delegate void OnSearchResult(MaldivesResult result, PcCharacterData enemy, List<SkillItem> skills, List<SkillSlotItem> skillSlots, List<ClanSkillItem> clan_skill_list, ClanSkillSlotItem clan_skill_slot);
 public delegate void OnStartGameResult(MaldivesResult result);
 /// <summary>
 /// changedLeaderScore is filled from CHANGED_DIVISION_SCORE and changeWeek from CHANGE_WEEKIDX in
 /// the result response.
 /// </summary>
 public delegate void OnMatchResult(MaldivesResult result, MatchResult matchResult, DivisionRanking divisionRanking, Evdebex.DivisionLeague.DivisionRankingItem divisionRankingItem, long changedLeaderScore, bool changeWeek);
 /// <summary>
 /// On success the callback receives the converted character data plus the opponent's skills, skill
 /// slots and clan skills, taken straight from the profile; on failure every argument after the
 /// result is null.
 /// </summary>
 public static void PickUser(long memberIdx, OnSearchResult result) {
  var packet = new JsonData();
  packet["NPC_MEMBER_IDX"] = memberIdx;
  TelteRexController.Instance.SendPacket ("RankerMatch/requestPickPlayer", packet, (MaldivesResult pick_result , JsonData req , JsonData ack ) => {
   MatchUserProfile opp = null;
   if ( pick_result.isSuccess ) {
    // The picked entry is turned back into JSON text so JsonMapper can map it into a
    // MatchUserProfile. That same object is then kept as the replay enemy profile.
    opp = JsonMapper.ToObject<MatchUserProfile> (ack ["PICKED_NPC_DATA"].ToJson ());
    MonoSingleton<NewReplayManager>.instance.enemyProfile = opp;
    // The profile refresh runs before the callback fires, so whatever it applies is already in
    // place when the caller resumes.
    MonoSingleton<PCDataManager>.instance.RefreshProfile (ack , true);
    var data = MakeNpcData (opp);
    if ( result != null ) {
     result (pick_result , data , opp.Skills , opp.SkillSlots , opp.ClanSkillList , opp.ClanSkillSlot);
    }
    return;
   } else {
    if ( result != null ) {
     result (pick_result , null , null , null , null , null);
    }
   }
  }
  );
 }

 public static void RequestGameStart(OnStartGameResult result) {
  var packet = new JsonData();
  // The opponent index comes from GameManager.searchedData, not from a parameter, so the request
  // targets whatever opponent that field holds at call time.
  packet["NPC_MEMBER_IDX"] = MonoSingleton<GameManager>.instance.searchedData.memberIdx;
  TelteRexController.Instance.SendPacket ("RankerMatch/requestRankerMatchGameStart", packet, (MaldivesResult start_result , JsonData req , JsonData ack ) => {
   if ( start_result.isSuccess == true ) {
    // Both enemy blocks are optional: a missing key only skips that step, and the callback still
    // fires with the success result.
    if ( ack.ContainsKey ("ENEMY_USER_DATA") ) {
     var opponent = JsonMapper.ToObject<ProfileData> (ack ["ENEMY_USER_DATA"].ToJson ());
     if ( opponent != null ) {
      MonoSingleton<Npc>.instance.ApplyBreakTimeAction (opponent.BreakTimeHpRecoveryCount , opponent.BreakTimeRageCount);
     }
    }
    if ( ack.ContainsKey ("ENEMY_LOG_DATA") ) {
     var logs = ack ["ENEMY_LOG_DATA"].ParseArray<PlayLog> ();
     MonoSingleton<Npc>.instance.SetPlayLog (logs);
    }
    MonoSingleton<PCDataManager>.instance.RefreshProfile (ack , true);
   }
   // The callback also runs when the request fails, so callers must check the result before
   // relying on any refreshed state.
   if ( result != null ) {
    result (start_result);
   }
  }
  );
 }

 /// <summary>
 /// Every analytics value is read from live game state when this is called, so the snapshot
 /// reflects the moment this runs.
 /// </summary>
 public static void RequestGameResult(OnMatchResult resultMatch) {
  var packet = new JsonData();
  var user = GameManager.player;
  var opp = GameManager.enemy;
  // PlayedRoundTime rounds up, so a total round time of 61.2 seconds is sent as 62; the winner is
  // PLAYER only when isPlayerWin is true, and the AI id is narrowed to short.
  var analytics = new RankerMatchAnalytics() {
                        PlayerLevel = MonoSingleton<PCDataManager>.instance.level ,
                        EnemyLevel = MonoSingleton<Npc>.instance.selected.level ,
                        PlayerCurrentHP = (int) user.curHP ,
                        EnemyCurrentHP = (int) opp.curHP ,
                        PlayerMaxHP = (int) user.maxHP ,
                        EnemyMaxHP = (int) opp.maxHP ,
                        Winner = MonoSingleton<GameManager>.instance.isPlayerWin ? eWinnerType.PLAYER : eWinnerType.Opponent ,
                        PlayedRoundTime = UnityEngine.Mathf.CeilToInt (GameTime.totalRoundTime) ,
                        CurrentRoundCount = MonoSingleton<GameManager>.instance.currentRoundCount ,
                        PlayerAnalytics = GameManager.player.gameResultAttribute ,
                        EnemyAnalytics = GameManager.enemy.gameResultAttribute ,
                        EnemyMemberIdx = MonoSingleton<GameManager>.instance.searchedData.memberIdx ,
                        EnemyAiID = (short) MonoSingleton<GameManager>.instance.searchedData.aiUID ,
                        ReplayVideoTape = MonoSingleton<ReplayManager>.instance.currentRecord ,
                        isAutoPlaying = GameManager.autoMode ,
                        isPerfectKo = MonoSingleton<GameManager>.instance.isPerfect ,
                        isCleanKo = MonoSingleton<GameManager>.instance.isCleanKO
         };
  // Serializing the analytics object to text and parsing it back gives a JsonData tree that can be
  // nested inside the packet.
  packet ["MATCH_ANALYTICS"] = JsonMapper.ToObject (JsonMapper.ToJson (analytics));
  TelteRexController.Instance.SendPacket ("RankerMatch/requestRankerMatchGameResult", packet, (MaldivesResult reqResult , JsonData req , JsonData ack ) => {
   MatchResult matchResult = null;
   DivisionRanking rankingData = null;
   Evdebex.DivisionLeague.DivisionRankingItem rankingItem = null;
   bool isWeekChanged = false;
   long changedLeaderScore = 0;
   if ( reqResult.isSuccess ) {
    matchResult = JsonMapper.ToObject<MatchResult> (ack ["MATCH_RESULT"].ToJson ());
    // The explicit casts expect the response values to be a boolean and a long.
    isWeekChanged = (bool) ack ["CHANGE_WEEKIDX"];
    changedLeaderScore = (long) ack ["CHANGED_DIVISION_SCORE"];
    rankingData = DivisionLeagueService.ParseRankList (ack ["CURRENT_DIVISION_RANKING"] , false);
    rankingItem = JsonMapper.ToObject<Evdebex.DivisionLeague.DivisionRankingItem> (ack ["DIVISION_LEAGUE_SCORE"].ToJson ());
    // Unlike the pick and start calls, the profile refresh here reads the nested USER_DATA object
    // rather than the whole ack.
    MonoSingleton<PCDataManager>.instance.RefreshProfile (ack ["USER_DATA"] , true);
    MonoSingleton<PlayLogManager>.instance.RefreshPlayLog (ack);
   }
   // On failure the callback still runs, with null match and ranking data, zero score and false
   // for the week change.
   if ( resultMatch != null ) {
    resultMatch (reqResult , matchResult , rankingData , rankingItem , (long) changedLeaderScore , isWeekChanged);
   }
  }
  );
 }

 /// <summary>
 /// Profile fields are copied into a new ProfileData that is attached last. Stats, costumes, gold
 /// and score are set directly, and the main glove and sub gear come from MatchService helpers.
 /// Skills are not set here; PickUser passes them to its callback separately.
 /// </summary>
 public static PcCharacterData MakeNpcData(MatchUserProfile profile) {
  var pcdata = new PcCharacterData();
  var npcData = new ProfileData() { Level = profile.UserLevel , ProfileImageUrl = profile.ProfileImgUrl , UserName = profile.UserName , IntroMessage = profile.IntroMsg , Country = profile.Country , MemberIdx = profile.MemberIdx };
  pcdata.costumeList = profile.Costumes;
  pcdata.SetStatData (profile.StatData);
  pcdata.SetCharStatData (profile.CharacterStatData);
  pcdata.lootableGold = profile.LootableGolds;
  pcdata.acquirableLeaderScore = profile.AcquirableLeaderScore;
  pcdata.equipGearItem = MatchService.GetMainGlove(profile);
  pcdata.subGearItems = MatchService.GetSubGearItems(profile);
  pcdata.SetProfileData (npcData);
  return pcdata;
 }
}
