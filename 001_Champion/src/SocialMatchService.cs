/*
 * Runs a social match against a friend's profile played as an NPC. PickUser fetches the chosen
 * opponent and stores it in matchUserProfile. It then calls SetPickUserData, which builds NPC data
 * and installs it in GameManager.searchedData, the enemy's skill system and the Npc singleton.
 * RequestGameStart and RequestGameResult read searchedData for the opponent's id, so they follow a
 * pick. RequestGameResult sends a snapshot of the finished match and reports the returned result
 * together with the friend-point change. CanMatching and GetRemainMatchTime apply a cooldown of
 * Constants.SocialMatchTerm minutes after each friend's last social match.
 */
using System;
using Evdebex;
using Evdebex.Friend;
using Evdebex.MatchBot;
using Evdebex.MatchRound;
using Evdebex.UserData;
using TelteRex;
using TelteRex.LitJson;
using TelteRex.Util;

public class SocialMatchService
{
    #region delegate
    public delegate void OnSearchResult(MaldivesResult result);
    public delegate void OnStartGameResult(MaldivesResult result);
    /// <summary>
    /// On failure, changedFriendPoint is 0, matchResult is null and changeWeek is false.
    /// </summary>
    public delegate void OnMatchResult(MaldivesResult result, int changedFriendPoint, MatchResult matchResult, bool changeWeek);
    #endregion
    
    #region HTTP 송신
    /// <summary>
    /// Last opponent profile picked successfully; it is assigned only in PickUser and read by
    /// SetPickUserData.
    /// </summary>
    public static MatchUserProfile matchUserProfile { get; private set; }

    public static void PickUser(long memberIdx, OnSearchResult result)
    {
        JsonData data = new JsonData();
        data["NPC_MEMBER_IDX"] = memberIdx;
        TelteRexController.Instance.SendPacket("SocialMatch/requestPickPlayer", data, (pick_result, req, ack) =>
        {
            if (pick_result.isSuccess)
            {
                // The same profile also becomes the replay manager's enemy profile before the NPC
                // data is built from it.
                matchUserProfile = JsonMapper.ToObject<MatchUserProfile>(ack["PICKED_NPC_DATA"].ToJson());
                MonoSingleton<NewReplayManager>.instance.enemyProfile = matchUserProfile;
                SetPickUserData();
            }

            if (result != null)
                result(pick_result);
        });
    }

    public static void RequestGameStart(OnStartGameResult result)
    {
        JsonData data = new JsonData();
        // The opponent id comes from searchedData, which SetPickUserData fills after a pick.
        data["NPC_MEMBER_IDX"] = MonoSingleton<GameManager>.instance.searchedData.memberIdx;
        TelteRexController.Instance.SendPacket("SocialMatch/requestMatchStart", data, (start_result, req, ack) =>
        {
            if (start_result.isSuccess)
            {
                // Each section of this reply is optional and is applied only when present.
                if (ack.ContainsKey("ENEMY_USER_DATA"))
                {
                    var enemyProfile = JsonMapper.ToObject<ProfileData>(ack["ENEMY_USER_DATA"].ToJson());
                    if (enemyProfile != null)
                        MonoSingleton<Npc>.instance.ApplyBreakTimeAction(enemyProfile.BreakTimeHpRecoveryCount, enemyProfile.BreakTimeRageCount);
                }

                if (ack.ContainsKey("ENEMY_LOG_DATA"))
                {
                    var enemyLogData = ack["ENEMY_LOG_DATA"].ParseArray<PlayLog>();
                    MonoSingleton<Npc>.instance.SetPlayLog(enemyLogData);
                }

                if (ack.ContainsKey("LAST_SOCIAL_MATCH_DATE"))
                {
                    // The date arrives as DateTime ticks. Storing it on the friend record restarts
                    // that friend's cooldown as checked by CanMatching.
                    var lastMatchDate = new DateTime((long) ack["LAST_SOCIAL_MATCH_DATE"]);
                    var friend = MaldivesFriend.Find(MonoSingleton<GameManager>.instance.searchedData.memberIdx);
                    if (friend != null)
                        friend.LastSocialMatchDate = lastMatchDate;
                }
                
                MonoSingleton<PCDataManager>.instance.RefreshProfile(ack, true);
            }

            if (result != null)
                result(start_result);
        });
    }

    public static void RequestGameResult(OnMatchResult resultMatch)
    {
        JsonData data = new JsonData();
        // The snapshot reads live state from GameManager, Npc and ReplayManager, so this must be
        // called before that match state is cleared.
        var player = GameManager.player;
        var enemy = GameManager.enemy;
        SocialMatchAnalytics PcSocialMatchParams = new SocialMatchAnalytics()
        {
            PlayerLevel = MonoSingleton<PCDataManager>.instance.level,
            EnemyLevel = MonoSingleton<Npc>.instance.selected.level,
            PlayerCurrentHP = (int)player.curHP,
            EnemyCurrentHP = (int)enemy.curHP,
            PlayerMaxHP = (int)player.maxHP,
            EnemyMaxHP = (int)enemy.maxHP,
            Winner = MonoSingleton<GameManager>.instance.isPlayerWin ? eWinnerType.PLAYER : eWinnerType.ENEMY,
            PlayedRoundTime = (int)GameTime.totalRoundTime,
            CurrentRoundCount = MonoSingleton<GameManager>.instance.currentRoundCount,
            PlayerAnalytics = GameManager.player.gameResultAttribute,
            EnemyAnalytics = GameManager.enemy.gameResultAttribute,
            EnemyMemberIdx = MonoSingleton<GameManager>.instance.searchedData.memberIdx,
            EnemyAiID = (short)MonoSingleton<GameManager>.instance.searchedData.aiUID,
            ReplayVideoTape = MonoSingleton<ReplayManager>.instance.currentRecord,
            isAutoPlaying = GameManager.autoMode,
            isPerfectKo = MonoSingleton<GameManager>.instance.isPerfect,
            isCleanKo = MonoSingleton<GameManager>.instance.isCleanKO
        };
        
        // Serializing to a string and parsing it back turns the analytics object into JsonData, so
        // it nests as an object in the payload.
        data["MATCH_ANALYTICS"] = JsonMapper.ToObject(JsonMapper.ToJson(PcSocialMatchParams));
        TelteRexController.Instance.SendPacket("SocialMatch/requestMatchGameResult", data, (reqResult, req, ack) =>
        {
            MatchResult matchResult = null;
            bool changeWeek = false;
            int changedFriendPoint = 0;
            if (reqResult.isSuccess)
            {
                matchResult = JsonMapper.ToObject<MatchResult>(ack["MATCH_RESULT"].ToJson());
                changeWeek = (bool)ack["CHANGE_WEEKIDX"];
                // Friend points are captured before the profile refresh so the gain can be
                // computed; for example, 120 before and 150 after reports 30.
                var originalFriendPoint = MonoSingleton<PCDataManager>.instance.FriendPoint;
                MonoSingleton<PCDataManager>.instance.RefreshProfile(ack["USER_DATA"], true);
                changedFriendPoint = MonoSingleton<PCDataManager>.instance.FriendPoint - originalFriendPoint;
                // The whole ack is passed to the play log refresh here, not a single list field.
                MonoSingleton<PlayLogManager>.instance.RefreshPlayLog(ack);
            }

            if (resultMatch != null)
                resultMatch(reqResult, changedFriendPoint, matchResult, changeWeek);
        });
    }

    #endregion
    

    #region Function
    /// <summary>
    /// Copies the opponent profile's identity fields into a new ProfileData and its costumes,
    /// stats, gear, lootable gold and leader score into a new PcCharacterData.
    /// </summary>
    public static PcCharacterData MakeNpcData(MatchUserProfile profile)
    {
        var profileData = new ProfileData
        {
            Level = profile.UserLevel,
            ProfileImageUrl = profile.ProfileImgUrl,
            UserName = profile.UserName,
            IntroMessage = profile.IntroMsg,
            Country = profile.Country,
            MemberIdx = profile.MemberIdx
        };

        var pcData = new PcCharacterData();
        pcData.costumeList = profile.Costumes;
        pcData.SetStatData(profile.StatData);
        pcData.SetCharStatData(profile.CharacterStatData);
        pcData.lootableGold = profile.LootableGolds;
        pcData.acquirableLeaderScore = profile.AcquirableLeaderScore;

        pcData.equipGearItem = profile.GetMainGlove();
        pcData.subGearItems = profile.GetSubGearItems();
        pcData.SetProfileData(profileData);
        return pcData;
    }

    /// <summary>
    /// Does nothing until a profile has been picked. Order matters: searchedData is set first, then
    /// the enemy's default skills and equipment are applied, and finally the NPC is selected.
    /// </summary>
    public static void SetPickUserData()
    {
        if (matchUserProfile == null)
            return;

        var npcData = MakeNpcData(matchUserProfile);
        if (npcData == null)
            return;
        
        MonoSingleton<GameManager>.instance.searchedData = npcData;
        var enemy = GameManager.enemy;
        enemy.skillSystem.SetSkills(Champion.Skill.SkillGroup.Default, npcData.skills);
        npcData.RefreshEquipData(enemy, true);
        MonoSingleton<Npc>.instance.SelectNpc(npcData);
    }
    #endregion

    #region Functor

    /// <summary>
    /// Allowed once the cooldown has passed; for example, a last match at 12:00 UTC with a term of
    /// 60 allows a new match from 13:00 UTC.
    /// </summary>
    public static bool CanMatching(FriendProfileData friend)
    {
        var reservedMatch = friend.LastSocialMatchDate.AddMinutes(MonoSingleton<Constants>.instance.SocialMatchTerm);
        return reservedMatch <= CommonUtil.UTCNow;
    }

    /// <summary>
    /// Uses the same reservation time as CanMatching, so the result is zero or negative once
    /// matching is allowed.
    /// </summary>
    public static TimeSpan GetRemainMatchTime(FriendProfileData friend)
    {
        var reservedMatch = friend.LastSocialMatchDate.AddMinutes(MonoSingleton<Constants>.instance.SocialMatchTerm);
        return reservedMatch - CommonUtil.UTCNow;
    }
    #endregion
}
