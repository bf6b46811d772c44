using System.Xml.Serialization;

namespace Evdebex.MatchRound
{
    /// <summary>
    /// 액션 타입
    /// </summary>
    public enum ActionType
    {
		/// <summary>
		/// The punch codes JAB 1, HOOK 2 and UPPERCUT 3 match TargetCategory.
		/// </summary>
		NONE = 0,	
		JAB,		
		HOOK,		
		UPPERCUT,	
		WEAVING,	
		CLINCH,		
		BLOCK,		
		MEGAPUNCH,	
		CLINCH_TRY,
		EVADE,
    }

	/// <summary>
	/// 선공 획득 상황
	/// </summary>
	public enum GainInitiative
	{
		/// <summary>
		/// Invalid is 0, so a default-initialised field reads as no initiative.
		/// </summary>
		Invalid = 0,
		FirstAttackAttempt,		// 공격자 공격 시도
		FirstAttackSuccess,		// 공격자 공격 성공
		BothFail,				// 수비자, 공격자 모두 실패
		BothSuccess,			// 수비자, 공격자 모두 성공
		AF,
		Failed,
		H,
		NG,
		NeckTieHold,
		None,
		SameTime,
		Success,
		V,
	}

	/// <summary>
	/// 그로기 기록
	/// </summary>
	public enum GroggyScore
	{
		/// <summary>
		/// Values run from 0 to 3.
		/// </summary>
		BothFail = 0,
		DefenseGroggy = 1,
		SuccessGroggy = 2,
		BothSuccess = 3,
		DoubleBlockBreakSuccess = 4,
		MegaPunchBlockBreakSuccess = 5,
		MegaPunchDownSuccess = 6,
	}

    public enum MatchResultGrade
    {
        /// <summary>
        /// Grades rise with value from D = 0 to S = 4, so they can be compared with numeric
        /// operators.
        /// </summary>
        [XmlEnum]D = 0,
        C,
        B,
        A,
        S,
        SSR,
        Fail,
        Grade_A,
        Grade_B,
        Grade_S,
        None,
        Perfect,
        Great,
        Good,
    }

    public enum MatchType
    {
        /// <summary>
        /// Modes run 0 to 13 by position; ANY is set apart at 100 to act as a wildcard.
        /// </summary>
        ARCADE = 0,
        CHALLENGER,
        REVENGE,
        RANKER,
        SURVIVAL,
        TUTORIAL,
        REPLAY,
        SOCIAL,
        EVENT,
        CLANWAR,
        PROMOTER,
        PHOTO,
        GROUP,
        TOURNAMENT,
        ANY = 100,
        KNOCKOUT = 101,
        LEAGUE = 102,
        PHOTO_MATCH = 103,
        Replay_Repeat = 104,
        EVENT_LEAGUE = 105,
        NONE = 106,
        PromoterMatch = 107,
        AdventureNormal = 108,
        LADDER_GUILD = 109,
        Normal = 110,
        REPLAY_MATCH = 111,
        // the ranker match under the names its screens use: the fight mode sets RankerMatch, the stamina check reads
        // Rank
        RankerMatch = RANKER,
        BETTING = 113,
        BotFight = 114,
        CHALLENGE = 115,
        CLAN = 116,
        Challenge_HoF = 117,
        // the social match under the name the result screen reads
        FRIENDLY = SOCIAL,
        GROUP_MATCH = 119,
        GroupMatch = 120,
        LEAGUE_MATCH = 121,
        // the arcade under the names its screens use: the world map sets MT_DOJANG, the exhibition reads ARCADE and
        // ARCADE_EXHIBITION_MATCH
        MT_DOJANG = ARCADE,
        Paok = 123,
        PhotoMatch = 124,
        Practice = 125,
        PracticeSkill = 126,
        Quick = 127,
        REBIRTH_FIGHT_MODE = 128,
        // the revenge under the name the defence record sets (RevengeMatchManager); the wait screen, the fight and its
        // result read REVENGE
        REVENGE_TYPE = REVENGE,
        Rank = RANKER,
        RecommendPractice = 131,
        // the replay under the names its screens use: the wait mode sets Replay_V2, the preview reads REPLAY for the
        // player and REPLAY_PVP_MATCH for the opponent
        Replay_V2 = REPLAY,
        SquadPvp = 133,
        Story = 134,
        StoryMode = 135,
        TOURNAMENT_MATCH = 136,
        TUTORIAL_KO = 137,
        TournamentGroup = 138,
        TournamentInfo = 139,
        TournamentProfile = 140,
        KNOCKOUT_AWAY_MATCH = 141,
        ARCADE_EXHIBITION_MATCH = ARCADE,
        BOT = 143,
        TADDY_EXHIBITION_MATCH = 144,
        REPLAY_PVP_MATCH = REPLAY,
    }

	public enum MegaPunchScore
	{
		/// <summary>
		/// The values rise from hit to down to KO.
		/// </summary>
		Invalid = 0,
		MegaPunchHit = 1,
		MegaPunchDown = 2,
		MegaPunchKo = 3,
		ABJECTION = 4,
		KnockOut = 5,
		None = 6,
		Normal = 7,
	}

    public enum BreakTimeSelection
    {
        /// <summary>
        /// Stored codes 0 to 4.
        /// </summary>
        None = 0,
        DownHealthRecovery = 1,     // 다운시 DP 회복
        KoHealthRecovery = 2,       // KO 예고시 DP회복
        RageGauseRise = 3,          // 랙시 게이지 UR상승
        KoProphecy = 4,             // KO 예고(홈에서는 이 후 정보를 봄)
    }

    public enum eModeType
    {
        /// <summary>
        /// This is a separate numbering from MatchType, so do not cast between the two.
        /// </summary>
        CHALLENGE_MODE = 0,
        REVENGE_MODE = 1,
        RANKER_MODE = 2,
        SOCIAL_MODE = 3,
        CLANWAR_MODE = 4,
        GROUP_MODE = 5,
        NORMAL_MODE = 6,
        SUPER_MODE = 7,
        SOCIAL = 8,
        LADDER = 9,
        RANKER_MATCH = 10,
        RM_CLANWAR = 11,
        eMODE_DIVISION = 12,
        EXHIBITION_PVP = 13,
        CHALLENGE = 14,
        BALANCE_PVP = 15,
    }

    // 유저를 벤치마킹하여 상태를 표현할 타입
    public enum eMatchType
    {
        /// <summary>
        /// Stored as the explicit codes 0 and 1.
        /// </summary>
        ATTACK_MATCH = 0,   // 공격자로서 매치하여 결과를 전달해야 한다.
        DEFEND_MATCH = 1,   // 방어자로서 매치하여 결과를 전달해야 한다.
        DEFENSE = 2,
        Offense = 3,
        WAR = 4,
    }

    /// <summary>
    /// 승리 결과 유형
    /// </summary>
    public enum eWinnerType
    {
        /// <summary>
        /// FORGIVE 2 marks a draw.
        /// </summary>
        PLAYER = 0,     // 플레이어 승리
        ENEMY = 1,      // 상대 승리 (패패...)
        FORGIVE = 2,    // 무승부
        LeftPlayer = 3,
        Opponent = 4,
        Surrender = 5,
        DRAW = 6,
        ENEMY_WIN = 7,
        LOSE = 8,
        PLAYER_WIN = 9,
        RightPlayer = 10,
        WIN = 11,
        FORFIET = 12,
    }
}
