/*
 * Player profile rows read from the database. ProfileBase holds identity, currencies, level and
 * public profile fields. SimpleProfile is a short public profile. ProfileData extends the base
 * with stamina, protections, counters and timers. Column numbers are spaced out and grouped by
 * range: the base uses 5 to 71 and the extension uses 100 to 308. The number on each member, not
 * its position in the class, ties it to a result column.
 */
using System;
using Evdebex.Database;
using TelteRex.LitJson;
using Evdebex.GameItem;

namespace Evdebex.UserData
{
    [DatabaseResult]
    public class ProfileBase
    {
        /// <summary>
        /// Declared first but mapped to column 71, after every other base column.
        /// </summary>
        [JsonAttrib(Name = "FACEBOOK_NAME")]
        [DatabaseColumn(71)]
        public string facebookName;

        /// <summary>
        /// 회원번호
        /// </summary>
        [JsonAttrib(Name = "MEMBER_IDX")]
        [DatabaseColumn(5)]
        public long MemberIdx { get; set; }
        /// <summary>
        /// 회원이름
        /// </summary>
        [JsonAttrib(Name = "USER_NAME")]
        [DatabaseColumn(10)]
        public string UserName { get; set; }
        /// <summary>
        /// 선물 수락 여부
        /// </summary>
        [JsonAttrib(Name = "GAME_FRIEND_GIFT_ALLOW")]
        [DatabaseColumn(15)]
        public string isAllowedGift { get; set; }
        /// <summary>
        /// 다이아
        /// </summary>
        [JsonAttrib(Name = "CASH")]
        [DatabaseColumn(20)]
        public int Cash { get; set; }
        /// <summary>
        /// 보너스 다이아
        /// </summary>
        [JsonAttrib(Name = "BONUS_CASH")]
        [DatabaseColumn(25)]
        public int BonusCash { get; set; }

        /// <summary>
        /// Not stored and has no column or JSON name. It is the sum of the two cash fields; for
        /// example, 100 plus 20 bonus gives 120.
        /// </summary>
        public int TotalCash { get { return Cash + BonusCash; } }

        /// <summary>
        /// 골드
        /// </summary>
        [JsonAttrib(Name = "GOLD")]
        [DatabaseColumn(30)]
        public Int64 Gold { get; set; }
        /// <summary>
        /// 경험치 레벨
        /// </summary>
        [JsonAttrib(Name = "LEVEL")]
        [DatabaseColumn(35)]
        public Int16 Level { get; set; }
        /// <summary>
        /// 경험치
        /// </summary>
        [JsonAttrib(Name = "LEVEL_EXP")]
        [DatabaseColumn(40)]
        public Int64 LevelExp { get; set; }
        /// <summary>
        /// 자기소개
        /// </summary>
        [JsonAttrib(Name = "USER_INTRO_MSG")]
        [DatabaseColumn(45)]
        public string IntroMessage { get; set; }
        /// <summary>
        /// 프로필
        /// </summary>
        [JsonAttrib(Name = "PROFILE_IMG_URL")]
        [DatabaseColumn(50)]
        public string ProfileImageUrl { get; set; }
        /// <summary>
        /// 국가
        /// </summary>
        [JsonAttrib(Name = "COUNTRY")]
        [DatabaseColumn(55)]
        public string Country { get; set; }
        /// <summary>
        /// 프로필 이미지 가시여부
        /// </summary>
        [JsonAttrib(Name = "VISIBLE_YN")]
        [DatabaseColumn(70)]
        public bool IsVisibleProfileImg { get; set; }
    }

    /// <summary>
    /// Short profile whose five columns are numbered 1 to 5 in their own result. It is not
    /// interchangeable with ProfileBase, where the same fields sit at columns 10, 35, 45, 50 and
    /// 55.
    /// </summary>
    [DatabaseResult]
    public class SimpleProfile
    {
        /// <summary>
        /// 회원이름
        /// </summary>
        [JsonAttrib(Name = "USER_NAME")]
        [DatabaseColumn(1)]
        public string UserName { get; set; }
        /// <summary>
        /// 경험치 레벨
        /// </summary>
        [JsonAttrib(Name = "LEVEL")]
        [DatabaseColumn(2)]
        public Int16 Level { get; set; }
        /// <summary>
        /// 자기소개
        /// </summary>
        [JsonAttrib(Name = "USER_INTRO_MSG")]
        [DatabaseColumn(3)]
        public string IntroMessage { get; set; }
        /// <summary>
        /// 프로필
        /// </summary>
        [JsonAttrib(Name = "PROFILE_IMG_URL")]
        [DatabaseColumn(4)]
        public string ProfileImageUrl { get; set; }
        /// <summary>
        /// 국가
        /// </summary>
        [JsonAttrib(Name = "COUNTRY")]
        [DatabaseColumn(5)]
        public string Country { get; set; }
    }

    /// <summary>
    /// Inherits every base column and JSON mapping and adds its own from 100 upward. New column
    /// numbers must not repeat any number already used here or in ProfileBase.
    /// </summary>
    [DatabaseResult]
    public class ProfileData : ProfileBase
    {
        /// <summary>
        /// The public fields come first in the class but map to columns 220 to 308, after the
        /// properties further down, which use 100 to 210.
        /// </summary>
        [DatabaseColumn(220)]
        [JsonAttrib(Name = "EXPIRE_RANKER_MATCH_PROTECT")]
        public DateTime ExpireRankerMatchProtect;
        /// <summary>
        /// A 64-bit total; its JSON name carries the KRW currency code.
        /// </summary>
        [DatabaseColumn(230)]
        [JsonAttrib(Name = "TOTAL_PRICE_KRW")]
        public Int64 TotalPriceKRW;
        /// <summary>
        /// Stored as a 64-bit number.
        /// </summary>
        [DatabaseColumn(231)]
        [JsonAttrib(Name = "CLAN_IDX")]
        public Int64 ClanIdx;

        /// <summary>
        /// A timestamp column, like the ranker match protection expiry at 220.
        /// </summary>
        [DatabaseColumn(300)]
        [JsonAttrib(Name = "EXPIRE_SUPER_PROTECT")]
        public DateTime ExpireSuperProtect;
        /// <summary>
        /// A 16-bit count.
        /// </summary>
        [DatabaseColumn(301)]
        [JsonAttrib(Name = "RANKER_MATCH_USE_COUNT")]
        public Int16 RankerMatchUseCount;
        /// <summary>
        /// Kept in a byte, so the column's values fit in 0 to 255.
        /// </summary>
        [DatabaseColumn(302)]
        [JsonAttrib(Name = "CRACKER_REPORT_COUNT")]
        public byte CrackerReportCount;
        /// <summary>
        /// Same concept and name as the costume set field on MatchProfileData, but mapped here at
        /// column 303.
        /// </summary>
        [DatabaseColumn(303)]
        [JsonAttrib(Name = "EQUIP_COSTUME_SET_ID")]
        public int EquipCostumeSetId;
        /// <summary>
        /// Has a column mapping but no JSON name, unlike the fields around it.
        /// </summary>
        [DatabaseColumn(304)]
        public Int16 SurvivalApBuyCount;
        /// <summary>
        /// A 64-bit amount, like Gold in the base class.
        /// </summary>
        [DatabaseColumn(305)]
        [JsonAttrib(Name = "SPIRIT_GOLD")]
        public Int64 SpiritGold;      
        
        /// <summary>
        /// A byte count, so it ranges from 0 to 255.
        /// </summary>
        [DatabaseColumn(306)]
        [JsonAttrib(Name = "CLAN_OPEN_SKILL_SLOT_COUNT")]
        public byte ClanOpenSkillSlotCount;

        /// <summary>
        /// Unlike the byte-sized counts around it, this count is a full int.
        /// </summary>
        [DatabaseColumn(307)]
        [JsonAttrib(Name = "GLOVE_OPTION_CHANGE_TICKET_COUNT")]
        public int GloveOptionChangeTicketCount;

        /// <summary>
        /// Another byte counter in the 300-range block.
        /// </summary>
        [DatabaseColumn(308)]
        [JsonAttrib(Name = "DAILY_EVENT_MATCH_COUNT")]
        public byte DailyEventMatchCount;

        /// <summary>
        /// AP(스테미나)
        /// </summary>
        [JsonAttrib(Name = "AP")]
        [DatabaseColumn(100)]
        public Int64 AP { get; set; }
        /// <summary>
        /// AP 충전 시간
        /// </summary>
        [JsonAttrib(Name = "LAST_AP_CHARGE_TIME")]
        [DatabaseColumn(105)]
        public DateTime LastApChargeTime { get; set; }
        /// <summary>
        /// 락 상태 
        /// </summary>
        [JsonAttrib(Name = "IS_REVIEW")]
        [DatabaseColumn(110)]
        public bool IsReview { get; set; }
        /// <summary>
        /// 국가코드(언어)
        /// </summary>
        [JsonAttrib(Name = "NATION_ID")]
        [DatabaseColumn(115)]
        public string NationID { get; set; }
        /// <summary>
        /// 타임존
        /// </summary>
        [JsonAttrib(Name = "TIMEZONE")]
        [DatabaseColumn(120)]
        public Int16 TimeZone { get; set; }
        /// <summary>
        /// 우정포인트
        /// </summary>
        [JsonAttrib(Name = "FRIEND_POINT")]
        [DatabaseColumn(140)]
        public int FriendPoint { get; set; }
        /// <summary>
        /// 우정포인트 뽑기 횟수
        /// </summary>
        [JsonAttrib(Name = "FRIEND_POINT_GACHA_COUNT")]
        [DatabaseColumn(141)]        
        public int FriendPointGachCount { get; set; }
        /// <summary>
        /// 우정포인트 친구 초대 횟수
        /// </summary>
        [JsonAttrib(Name = "FRIEND_INVITE_COUNT")]
        [DatabaseColumn(142)]        
        public int FriendInviteCount { get; set; } 
        /// <summary>
        /// 가입날짜
        /// </summary>
        [JsonAttrib(Name = "USER_REG_DATE")]
        [DatabaseColumn(145)]
        public DateTime UserRegDate { get; set; }
        /// <summary>
        /// 골드 보호값(게임결과로 얻을 수 있는 골드의 경우 이 값을 이상으로 지급되지 않는다=초과하면 후방보호 만료)
        /// </summary>
        [JsonAttrib(Name = "GOLD_PROTECT_EXPIRE_TIME")]
        [DatabaseColumn(150)]
        public DateTime GoldProtectExpireTime { get; set; }
        /// <summary>
        /// 연승 횟수
        /// </summary>
        [JsonAttrib(Name = "WINNING_STREAK_COUNT")]
        [DatabaseColumn(155)]
        public Int16 WinningStreakCount { get; set; }
        /// <summary>
        /// 연승 보상여부
        /// </summary>
        [JsonAttrib(Name = "WINNING_BONUS_COUNT")]
        [DatabaseColumn(156)]
        public byte WinningBonusCount { get; set; }
        /// <summary>
        /// 휴식여부
        /// </summary>
        [JsonAttrib(Name = "BREAK_TIME_HP_RECOVERY_COUNT")]
        [DatabaseColumn(160)]
        public Int16 BreakTimeHpRecoveryCount { get; set; }
        /// <summary>
        /// 휴식여부(분노)
        /// </summary>
        [JsonAttrib(Name = "BREAK_TIME_RAGE_COUNT")]
        [DatabaseColumn(165)]
        public Int16 BreakTimeRageCount { get; set; }
        /// <summary>
        /// 연습포인트
        /// </summary>
        [JsonAttrib(Name = "TRAINING_PTS")]
        [DatabaseColumn(170)]
        public int TrainingPts { get; set; }
        /// <summary>
        /// 글러브 장착 비용 
        /// </summary>
        [JsonAttrib(Name = "GLOVE_EQUIP_COST")]
        [DatabaseColumn(175)]
        public byte GloveEquipCost { get; set; }
        /// <summary>
        /// 다음 시간 추가 지급 시간
        /// </summary>
        [JsonAttrib(Name = "NEXT_EXTRA_INCOME_TIME")]
        [DatabaseColumn(180)]
        public DateTime NextExtraIncomeTime { get; set; }
        /// <summary>
        /// 모든스탯 레벨
        /// </summary>
        [JsonAttrib(Name = "ALL_STAT_LEVEL")]
        [DatabaseColumn(185)]
        public Int16 AllStatLevel { get; set; }
        /// <summary>
        /// 마지막 디비전
        /// </summary>
        [JsonAttrib(Name = "LAST_DIVISION_WEEK_IDX")]
        [DatabaseColumn(190)]
        public Int16 LastDivisionWeekIdx { get; set; }
        /// <summary>
        /// 랭커 매치 포인트(획득여부)
        /// </summary>
        [JsonAttrib(Name = "RANKER_MATCH_POINT")]
        [DatabaseColumn(195)]
        public Int16 RankerMatchPoint { get; set; }

        /// <summary>
        /// Has only a column mapping and no JSON name. The column numbers then skip from 200 to
        /// 210.
        /// </summary>
        [DatabaseColumn(200)]
        public Int16 SurvivalMatchPoint { get; set; }
        /// <summary>
        /// Highest property column in this class; the public fields above start at 220.
        /// </summary>
        [JsonAttrib(Name = "INVENTORY_MAX_COUNT")]
        [DatabaseColumn(210)]
        public int InventoryMaxCount { get; set; }
    }
}
