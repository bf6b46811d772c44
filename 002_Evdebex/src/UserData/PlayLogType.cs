/*
 * Play log counter identifiers stored as short. Every member has an explicit number, so numbers do
 * not follow declared order; the numbering has gaps, and decimal and hexadecimal literals are
 * mixed.
 */
namespace Evdebex.UserData
{
    public enum PlayLogType : short
    {
        /// <summary>
        /// -1 lies below every counter number, so it cannot collide with a real entry.
        /// </summary>
        Invalid = -1,
        /// <summary>
        /// Numbering starts at 5; 0 through 4 have no member, so default(PlayLogType) is 0 and
        /// matches no name.
        /// </summary>
        ChallengerMatch_DefenseWinCount = 5,
        ChallengerMatch_DefenseLoseCount = 6,
        RevengeMatch_DefenseWinCount = 7,
        RevengerMatch_DefenseLoseCount = 8,
        ChallengerMatchWin_forMatching = 9,
        ChallengerMatchLose_forMatching = 10,
        ChallengerMatchWinCount = 11,
        ChallengerMatchLoseCount = 12,
        RevengeMatchWinCount = 13,
        RevengeMatchLoseCount = 14,
        RankerMatchWinCount = 15,
        RankerMatchLoseCount = 16,
        SurvivalMatchWinCount = 17,
        SurvivalMatchLoseCount = 18,
        SurvivalMatchGroupWinCount = 19,
        SurvivalMatchGroupLoseCount = 20,
        ArcadeWinCount = 21,
        ArcadeLoseCount = 22,
        /// <summary>
        /// Jumps to 32; 23 through 31 are unassigned.
        /// </summary>
        ArcadeRank = 32,
        ChallengerRankS = 33,
        RevengeRankS = 34,
        RankerMatchRankS = 35,
        SurvivalMatchRankS = 36,
        /// <summary>
        /// 37 through 40 are unassigned.
        /// </summary>
        MaxLootedGold = 41,
        MaxOnlineRanking = 42,
        MaxDivision = 43,
        /// <summary>
        /// 0x33 is 51; 44 through 50 are unassigned, and from here on hex literals mix with decimal
        /// ones.
        /// </summary>
        GloveMaxLevelupCount = 0x33,
        GloveCombineCount = 0x34,
        GloveCombineSuccessCount = 0x35,
        MaxLeaderScore = 0x36,
        TrainingCount = 0x37,
        /// <summary>
        /// 0x3e is 62; 56 through 61 are unassigned.
        /// </summary>
        MaxWinningStreakCount = 0x3e,
        LastChallengeMatchStartDate = 0x41,
        /// <summary>
        /// 0x52 is 82; from here the values run without a gap up to 143.
        /// </summary>
        JabHitCount = 0x52,
        JabCriticalCount = 0x53,
        JabCounterCount = 0x54,
        JabFailuresCount = 0x55,
        HookHitCount = 0x56,
        HookCriticalCount = 0x57,
        HookCounterCount = 0x58,
        HookFailuresCount = 0x59,
        /// <summary>
        /// 90 equals 0x5a and continues the run between 0x59 and 0x5b.
        /// </summary>
        UppercutHitCount = 90,
        UppercutCriticalCount = 0x5b,
        UppercutCounterCount = 0x5c,
        UppercutFailuresCount = 0x5d,
        WeavingAttackReceivedCount = 0x5e,
        WeavingSuccessfulCount = 0x5f,
        MegaPunchSuccessfulCount = 0x60,
        MegaPunchEvadeCount = 0x61,
        MegaPunchShotCount = 0x62,
        GloveLevelUpCount = 0x63,
        GloveGachaCount = 100,
        FriendPointSendCount = 0x65,
        PartTimeCount = 0x66,
        ConsumeChocoBarCount = 0x67,
        ConsumeRageCount = 0x68,
        TotalLootedGold = 0x69,
        FakeCount = 0x6a,
        SocialMatchWinCount = 0x6b,
        SocialMatchLoseCount = 0x6c,
        ClanJoinCount = 0x6d,
        BlackGoldRouletteCount = 110,
        SendSpiritGoldCount = 0x6f,
        ClanMatchAttackWinCount = 0x70,
        ClanMatchAttackLoseCount = 0x71,
        ClanMode1WinCount = 0x72,
        ClanMode1LoseCount = 0x73,
        ClanMode1DrawCount = 0x74,
        ClanMode2WinCount = 0x75,
        ClanMode2LoseCount = 0x76,
        ClanMode2DrawCount = 0x77,
        ClanMode3WinCount = 120,
        ClanMode3LoseCount = 0x79,
        ClanMode3DrawCount = 0x7a,
        SkillTrainingCount = 0x7b,
        SkillPointAccumCount = 0x7c,
        TimeWaitRewardBoxOpenCount = 0x7d,
        CrownBoxOpenCount = 0x7e,
        ChallengerTrophyMaxCount = 0x7f,
        GloveGradeUpCount = 0x80,
        ArmorGradeUpCount = 0x81,
        MaxThropyValue = 130,
        SkillPointSpendCount = 0x83,
        GloveSuccessLevelUpCount = 0x84,
        ArmorSuccessLevelUpCount = 0x85,
        PromoterMatchWinCount = 0x86,
        PromoterMatchLoseCount = 0x87,
        TrainingDone = 0x88,
        GroupMatchWinCount = 0x89,
        GroupMatchLoseCount = 0x8a,
        GroupMatch_DefenseWinCount = 0x8b,
        GroupMatch_DefenseLoseCount = 140,
        KOUT_MAX_POINT = 141,
        KOUT_MAX_RANK = 142,
        /// <summary>
        /// 143 is the largest value; any new member must stay within the short range of -32768 to
        /// 32767.
        /// </summary>
        SUCCESS_GRADE = 143,
    }
}
