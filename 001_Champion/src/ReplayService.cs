/*
 * Moves match profiles between live game characters and replay or server data. RequestReplay and
 * ReportCrackUser are asynchronous server calls that report through delegates from the response
 * callback. The Make methods convert between MatchUserProfile and character data, building
 * profiles from the local player's managers or from an NPC. Init stores the two replay profiles on
 * NewReplayManager and applies them to GameManager.player and GameManager.enemy through
 * InitCharacter; the Get methods read the player profile back from NewReplayManager.
 * BackUpUserProfile snapshots a profile into PCDataManager, and RestoreUserProfile reapplies that
 * snapshot to the player character.
 */
using Evdebex.UserData;
using System.Collections.Generic;
using Champion;
using Champion.Skill;
using Evdebex.Clan;
using Evdebex.GameItem;
using Evdebex.MatchBot;
using Evdebex.MatchRound;
using Evdebex.NewReplay;
using Evdebex.Replay;
using Evdebex.Skill;
using Evdebex.Vip;
using TelteRex;
using TelteRex.Core;
using TelteRex.LitJson;
using UnityEngine;

public class ReplayService : MonoSingleton<ReplayService> {
 /// <summary>The clan war opponent whose profile the stage popup fetched last.</summary>
 public static MatchUserProfile matchTargetProfile;
 /// <summary>
 /// Returns the member index of the replay player or enemy profile, or 0 when that profile is not
 /// set.
 /// </summary>
 public static long GetMemberIdx(bool player) {
  var profile = player ? MonoSingleton<NewReplayManager>.instance.playerProfile : MonoSingleton<NewReplayManager>.instance.enemyProfile;
  return profile != null ? profile.MemberIdx : 0;
 }

 public delegate void OnRequestReplay(MaldivesResult result, ReplayVideo videoTape);

 public delegate void OnRequestNewReplay(MaldivesResult result, NewReplayData videoTape);

 public delegate void OnReportCrackUser(MaldivesResult result, byte remainCrackerReportCount);

 public override void OnReset() {
 }

 /// <summary>
 /// 리플레이 요청
 /// </summary>
 public void RequestReplay(long match_id , eModeType mode_type , OnRequestReplay result) {
  // The callback gets a null video whenever the request fails.
  var packet = new JsonData ();
  packet["MATCH_ID"] = match_id;
  packet["MODE_TYPE"] = (int) mode_type;
  TelteRexController.Instance.SendPacket ("Replay/RequestReplayData" , packet , (MaldivesResult request_result , JsonData req , JsonData ack ) => {
   ReplayVideo replay = null;
   if ( request_result.isSuccess == true ) {
    replay = JsonMapper.ToObject<ReplayVideo> (ack ["REPLAY_VIDEO"].ToJson ());
   }
   if ( result != null ) {
    result (request_result , replay);
   }
  }
  );
 }

 /// <summary>
 /// 조작방지 신고기능
 /// </summary>
 public void ReportCrackUser(long enemy_member_idx , long match_id , eModeType mode_type , OnReportCrackUser result) {
  // Sends the opponent's member index together with the match id and mode.
  var packet = new JsonData ();
  packet["ENEMY_MEMBER_IDX"] = enemy_member_idx;
  packet["MATCH_ID"] = match_id;
  packet["MODE_TYPE"] = (int) mode_type;
  TelteRexController.Instance.SendPacket ("Replay/ReportCrackUser" , packet , (MaldivesResult request_result , JsonData req , JsonData ack ) => {
   // 255 stays as the count when the request fails or the response has no REMAIN_COUNT.
   byte remainCount = 255;
   if ( request_result.isSuccess == true && ack.ContainsKey ("REMAIN_COUNT") ) {
    // The value is read as int and then narrowed to byte, so in an unchecked context 300 would
    // become 44.
    remainCount = (byte) (int) ack ["REMAIN_COUNT"];
   }
   if ( result != null ) {
    result (request_result , remainCount);
   }
  }
  );
 }

 /// <summary>
 /// Creates a BotCharacterData but returns it as PcCharacterData. Skills, clan skills, VIP info and
 /// omega set are copied along with stats and gear, so InitCharacter can apply a full loadout.
 /// CharacterStatData is not copied here; InitCharacter applies it separately.
 /// </summary>
 public static PcCharacterData MakeCharacterData(MatchUserProfile profile) {
  var pcdata = new BotCharacterData();
  var npcData = new ProfileData() { Level = profile.UserLevel , ProfileImageUrl = profile.ProfileImgUrl , UserName = profile.UserName , IntroMessage = profile.IntroMsg , Country = profile.Country , MemberIdx = profile.MemberIdx };
  pcdata.costumeList = profile.Costumes;
  pcdata.SetStatData (profile.StatData);
  pcdata.SetStatData (profile.StatData);
  pcdata.lootableGold = profile.LootableGolds;
  pcdata.acquirableLeaderScore = profile.AcquirableLeaderScore;
  pcdata.equipGearItem = MatchService.GetMainGlove(profile);
  pcdata.subGearItems = MatchService.GetSubGearItems(profile);
  pcdata.clanSkillList = profile.ClanSkillList;
  pcdata.clanSkillSlot = profile.ClanSkillSlot;
  pcdata.SetSkills (profile.Skills , profile.SkillSlots);
  pcdata.vipInfo = profile.VipData;
  pcdata.omegaSet = profile.OmegaSet;
  pcdata.SetProfileData (npcData);
  return pcdata;
 }

 /// <summary>
 /// Converts character data back into a profile. Skills and slots come from the arguments rather
 /// than from the character, and level is narrowed to short. Character stats, gear and VIP data are
 /// left unset.
 /// </summary>
 public static MatchUserProfile MakeCharacterData(PcCharacterData profile , List<SkillItem> skills , List<SkillSlotItem> skillSlots) {
  var data = new MatchUserProfile() { UserName = profile.name , UserLevel = (short) profile.level , StatData = profile.stats , SkillSlots = skillSlots , Skills = skills , ProfileImgUrl = profile.Thumbnail_Url , IntroMsg = profile.Reply , Country = profile.Country , MemberIdx = profile.memberIdx , Costumes = profile.costumeList , ClanSkillList = profile.clanSkillList , ClanSkillSlot = profile.clanSkillSlot , SCORE = profile.LeaderScore , OmegaSet = profile.omegaSet };
  return data;
 }


 /// <summary>
 /// In a MatchSimulationMode the stored replay player profile is returned unchanged. Otherwise a
 /// new profile is assembled from PCDataManager, GameItemManager, ClanManager and VipManager.
 /// </summary>
 public static MatchUserProfile MakePlayerProfile() {
  var matchMode = MonoSingleton<GameManager>.instance.curGameMode as MatchSimulationMode;
  if ( null != matchMode ) {
   return MonoSingleton<NewReplayManager>.instance.playerProfile;
  }
  List<SkillSlotItem> skillSlots = null;
  var skill_preset = MonoSingleton<PCDataManager>.instance.GetSkillPreset ();
  // Without a skill preset the slot list stays null rather than empty.
  if ( null != skill_preset ) {
   skillSlots = skill_preset.ToList ();
  }
  var skills = new List<SkillItem>();
  var tempEquipSkills = MonoSingleton<PCDataManager>.instance.GetEquipSkills ();
  for ( int i = 0 ; i < tempEquipSkills.Count ; ++i ) {
   // Only entries that are SkillItem are kept; any other entry is skipped.
   if ( !( tempEquipSkills[i] is SkillItem ) ) {
    continue;
   }
   skills.Add (tempEquipSkills[i] as SkillItem);
  }
  var data = new MatchUserProfile() { UserName = MonoSingleton<PCDataManager>.instance.userName , UserLevel = (short) MonoSingleton<PCDataManager>.instance.level , StatData = MonoSingleton<PCDataManager>.instance.stats , CharacterStatData = MonoSingleton<PCDataManager>.instance.charStats , SkillSlots = skillSlots , Skills = skills , ProfileImgUrl = MonoSingleton<PCDataManager>.instance.ThumbnailUrl , IntroMsg = MonoSingleton<PCDataManager>.instance.Reply , Country = MonoSingleton<PCDataManager>.instance.Country , MemberIdx = MonoSingleton<PCDataManager>.instance.MEMBER_IDX , Costumes = MonoSingleton<GameItemManager>.instance.equipCostumeList , ClanSkillList = MonoSingleton<ClanManager>.instance.clanSkillItemList , ClanSkillSlot = MonoSingleton<ClanManager>.instance.clanSkillSlotInfo , VipData = MonoSingleton<VipManager>.instance.GetCurrentEquip () , GearItems = MonoSingleton<GameItemManager>.instance.GetEquipGears () , GearSlot = MonoSingleton<GameItemManager>.instance.GetMainGlove_Slot () , SCORE = MonoSingleton<PCDataManager>.instance.LeaderScore , OmegaSet = MonoSingleton<PCDataManager>.instance.omegaSet };
  return data;
 }

 /// <summary>
 /// Returns null for null input. The built profile has an empty image URL and intro message, no
 /// clan skills or gear slot, and a score of zero.
 /// </summary>
 public static MatchUserProfile MakeNpcProfile(NpcCharacterData characterData) {
  if ( characterData == null ) {
   return null;
  }
  List<SkillSlotItem> skillSlots = null;
  var skill_preset = characterData.skillPreset;
  if ( null != skill_preset ) {
   skillSlots = skill_preset.ToList ();
  }
  var skills = new List<SkillItem>();
  var tempEquipSkills = characterData.skills; // NPC data의 skills는 하나의 리스트다.
  for ( int i = 0 ; i < tempEquipSkills.Count ; ++i ) {
   if ( !( tempEquipSkills[i] is SkillItem ) ) {
    continue;
   }
   skills.Add (tempEquipSkills[i] as SkillItem);
  }
  // equipItem 추가
  var data = new MatchUserProfile() { UserName = characterData.name , UserLevel = (short) characterData.level , StatData = characterData.stats , CharacterStatData = characterData.charStats , SkillSlots = skillSlots , Skills = skills , ProfileImgUrl = string.Empty , IntroMsg = string.Empty , Country = characterData.Country , MemberIdx = characterData.memberIdx , Costumes = characterData.costumeItems , ClanSkillList = null , ClanSkillSlot = null , VipData = characterData.vipInfo , GearItems = characterData.equippedGears , GearSlot = null , SCORE = 0 , OmegaSet = characterData.omegaSet };
  return data;
 }

 /// <summary>
 /// Player1 is stored and applied as the player, and Player2 as the enemy.
 /// </summary>
 public static void Init(ReplayVideo replay) {
  MonoSingleton<NewReplayManager>.instance.playerProfile = replay.Player1;
  MonoSingleton<NewReplayManager>.instance.enemyProfile = replay.Player2;
  InitCharacter (GameManager.player , replay.Player1);
  InitCharacter (GameManager.enemy , replay.Player2);
 }

 public static void Init(NewReplayData replay) {
  MonoSingleton<NewReplayManager>.instance.playerProfile = replay.playerProfile;
  MonoSingleton<NewReplayManager>.instance.enemyProfile = replay.enemyProfile;
  InitCharacter (GameManager.player , replay.playerProfile);
  InitCharacter (GameManager.enemy , replay.enemyProfile);
 }

 /// <summary>
 /// Returns without changing anything if either argument is null.
 /// </summary>
 public static void InitCharacter(Character character , MatchUserProfile matchProfile) {
  if ( null == matchProfile || null == character ) {
   return;
  }
  var data = MakeCharacterData (matchProfile);
  if ( data == null ) {
   return;
  }
  // Stats are first set from the whole character data and then from the profile's StatData and
  // CharacterStatData, so the profile values are applied last.
  character.stats.SetData (data);
  character.stats.SetData (matchProfile.StatData);
  character.stats.SetCharData (matchProfile.CharacterStatData);
  // The converted skills go into the Default skill group before the equipment refresh runs.
  character.skillSystem.SetSkills (SkillGroup.Default, data.skills);
  data.RefreshEquipData (character , true);
 }

 /// <summary>
 /// In a MatchSimulationMode this saves the replay player profile rather than the local player's
 /// data, because that is what MakePlayerProfile returns in that mode.
 /// </summary>
 public static void BackUpUserProfile() {
  MonoSingleton<PCDataManager>.instance.UserProfileBackUp = MakePlayerProfile ();
 }

 /// <summary>
 /// Does nothing if no backup was saved. Otherwise clan skills are restored in ClanManager before
 /// the player character is rebuilt from the backup.
 /// </summary>
 public static void RestoreUserProfile() {
  var userProfile = MonoSingleton<PCDataManager>.instance.UserProfileBackUp;
  if ( null == userProfile ) {
   return;
  }
  MonoSingleton<ClanManager>.instance.SetMyClanSkill (userProfile.ClanSkillList , userProfile.ClanSkillSlot);
  InitCharacter (GameManager.player , userProfile);
 }

 /// <summary>
 /// Like the two getters below, returns null when no replay player profile is set.
 /// </summary>
 public static GearItem GetPlayerMainGlove() {
  if ( MonoSingleton<NewReplayManager>.instance.playerProfile == null ) {
   return null;
  }
  return MatchService.GetMainGlove (MonoSingleton<NewReplayManager>.instance.playerProfile);
 }

 public static List<GearItem> GetPlayerEquipGears() {
  if ( null == MonoSingleton<NewReplayManager>.instance.playerProfile ) {
   return null;
  }
  var gears = MonoSingleton<NewReplayManager>.instance.playerProfile.GearItems;
  return gears;
 }

 public static OmegaSet GetPlayerOmegaSet() {
  if ( null == MonoSingleton<NewReplayManager>.instance.playerProfile ) {
   return null;
  }
  return MonoSingleton<NewReplayManager>.instance.playerProfile.OmegaSet;
 }
}
