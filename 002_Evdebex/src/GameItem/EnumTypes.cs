/*
 * Enumerations that classify game items and gear: item categories, consumable effects, costume
 * parts and options, gear kinds, brands, slots and option groups, option effects, rarity, upgrade
 * and material restriction flags, reset periods, premium tiers, sale labels and purchasable goods.
 * IntrudePart, DisableUpgrade, DisableMaterial and GloveFixedOption are [Flags] sets whose members
 * are single bits or ORs of them, and the rest are plain values. A member with no explicit number
 * counts up from the one before it, so inserting a member shifts every later value. XML written by
 * XmlSerializer uses member names, so such a shift does not change it.
 */
using System;
using System.Xml.Serialization;

namespace Evdebex.GameItem
{
	/// <summary>
	/// Every member is tagged [XmlEnum] with no name, so its XML text is the identifier itself,
	/// case included: data must say Armor or GEAR exactly. Values run from CONSUME = 0 to
	/// ProfileItem = 19, and a zeroed field reads as CONSUME.
	/// </summary>
	public enum GameItemCategory
	{
		[XmlEnum] CONSUME,
		[XmlEnum] COSTUME,
		[XmlEnum] GEAR,
		[XmlEnum] MATERIAL,
		[XmlEnum] GLOVE,
		[XmlEnum] Armor,
		[XmlEnum] Warehouse,
		[XmlEnum] Consumable,
		[XmlEnum] EXP,
		[XmlEnum] GEAR_ITEM,
		[XmlEnum] COIN,
		[XmlEnum] COSTUME_ITEM,
		[XmlEnum] Equipment,
		[XmlEnum] GEAR_CATEGORY,
		[XmlEnum] GEAR_MATERIAL,
		[XmlEnum] Gloves,
		[XmlEnum] Item,
		[XmlEnum] MainOptionItem,
		[XmlEnum] PARTS,
		[XmlEnum] ProfileItem,
	}

	/// <summary>
	/// Numbered implicitly from BREAKTIME_HP = 0, so STAMINA is 2, SUPER_PROTECT is 9 and KOUT_COIN
	/// is 31. eIAPGoodsType numbers the same names differently (SUPER_PROTECT is 20 there), so
	/// converting between the two needs a mapping by name, not a cast.
	/// </summary>
	public enum ConsumeType
	{
		BREAKTIME_HP = 0,
		PROTECT_GOLD,
		STAMINA,
		TRAINING_POINT,
		ADD_GOLD,
		RAGE,
		CHANGE_NAME,
		CHANGE_NATIONALITY,
		ADD_SURVIVAL_MATCH_AP,
		SUPER_PROTECT,
		RANKER_MATCH_CHARGE,
		STAT_RESET,
		REVIVE,
		GLOVE_OPTION_CHANGE,
		LEAGUE_RECORD_RESET,
		GLOVE_CHOICE,
		IMMEDIATELY_RECOVERY_HP,
		ADD_OPTIONCOIN,
		ADD_GIFTRECEIPT,
		Chocobar,
		BreakTimeRage,
		Energy,
		RankerTicket,
		EVENT_PASS_HOURGLASS,
		GOLD,
		KO_CURE,
		MINUTE_ITEM,
		Rage_UP,
		RankerMatchCharge,
		RankerOptionChange,
		RankerPlayerDress,
		KOUT_COIN,
	}

	/// <summary>
	/// Each part is one bit, from BELT = 1 up to Not = 512, so a set of parts is their OR: BELT |
	/// TOP = 1 | 8 = 9, and (value &amp; TOP) != 0 tests whether TOP is in it. None is zero, so
	/// HasFlag(None) is true for every value. These bits do not match CostumeType numbers: HEAD is
	/// 64 here but 3 there.
	/// </summary>
	[Flags]
	public enum IntrudePart
	{
		None		= 0,
		BELT		= 0x1 << 0,
		SHOES		= 0x1 << 1,
		BOTTOMS		= 0x1 << 2,
		TOP			= 0x1 << 3,
		MUSTACHE	= 0x1 << 4,
		HAIR		= 0x1 << 5,
		HEAD		= 0x1 << 6,
		ACC			= 0x1 << 7,
		Body = 0x1 << 8,
		Not = 0x1 << 9,
	}

	/// <summary>
	/// All is 0 and the rest count up from GLOVES = 1, so None is 57 rather than zero, and a field
	/// that was never assigned reads as All.
	/// </summary>
	public enum CostumeType
	{
		All = 0,
		GLOVES,
		SKIN,
		HEAD,
		HAIR,
		FACE,
		TOP,
		BOTTOMS,
		SHOES,
		ACC,
		MUSTACHE,
		BELT,
		FaceItem,
		Glove,
		Accessories,
		Face1,
		Accessory,
		BodyPaint,
		FaceStyle,
		Shirt,
		Shoe,
		Trunks,
		Accessory1,
		Accessory2,
		Body,
		Costuem,
		Costume,
		Glasses,
		Hat,
		RITUAL_TOOL,
		Suits,
		Arms,
		AthleisureBottom,
		AthleisureTop,
		AvatarBackGround,
		BlueMark_Type,
		Bottom,
		CTP_Outfit_ACC,
		CTP_Outfit_BELT,
		CTP_Outfit_BOTTOMS,
		CTP_Outfit_FACE,
		CTP_Outfit_HAIR,
		CTP_Outfit_MUSTACHE,
		CTP_Outfit_SHOES,
		CTP_Outfit_TOP,
		Cowboy_make_up,
		DecoObject,
		EQUIP_PRESENSE,
		Effect,
		Emotion,
		Ex_Hair,
		Face2,
		Face3,
		Formal_make_up,
		GloveEffect,
		Gold_Type,
		Military_make_up,
		None,
		Rack,
		RedMark_Type,
		Robe,
		SurfingWear,
		Tatto,
		Unknown,
		faceDual,
	}

	public enum CostumeBodyShapeTypes
	{
		kShapeNone = 0,
		kShapeZipup,
		kShapeTshirt,
		kShapeBoxpants,
		kShapeJeanpants,
	}

	/// <summary>
	/// INVALID_OPTION = 0 is the default, and NONE is a separate value, 7.
	/// </summary>
	public enum CostumeItemOption
	{
		INVALID_OPTION = 0,
		INCREASE_DAMAGE, //데미지
		INCREASE_SPEED, //스피드
		CONSUME_STAMINA, //스테미너
		DMG,
		InstantIncreaseAttackRate,
		MOVE_SPEED,
		NONE,
		OPEN_ATTACKSPEED_UP,
		SPEED,
		STAMINA,
		STM,
		StaminaConsumpOption,
	}

	/// <summary>
	/// Counts from Megapunch = 0, so a zeroed field means Megapunch; ANY is 6 and NONE is 21.
	/// </summary>
	public enum MainOptionType
	{
		Megapunch,
		Power_Jab,
		Power_Hook,
		Power_Uppercut,
		HP,
		DEF,
		ANY,	// ALL 로 하게 되면 DisableUpgrade 과 DIsableMaterials 에서 충돌이 난다. 그래서 any 로 고침. 19.01.26
		GLOVE_STRIKE,
		ARMOR_DODGE,
		ARMOR_GUARD,
		GLOVE_DIVERSITY,
		GLOVE_KICK,
		GLOVE_PUNCH,
		ABILITY_LEVEL_HP,
		ABILITY_LEVEL_TRUSS,
		ATTACK,
		ATTACK_COUNT,
		HAND,
		HOOK,
		Honor,
		JAB,
		NONE,
		RPower,
		UPPERCUT,
	}

    public enum GearItemType
    {
        [XmlEnum]
        GLOVE = 0,
        ARMOR,
        Body,
        Bracelet,
        HAND,
    }

	/// <summary>
	/// None is -1 and MegapunchBrand is 0, so a field that was never assigned reads as
	/// MegapunchBrand, not None, and code that means no brand has to set None explicitly. The
	/// implicit run ends with Uppercut at 8.
	/// </summary>
	public enum GearBrandType
	{
		[XmlEnum]
		None = -1,
		MegapunchBrand = 0,
		JabBrand,
		HookBrand,
		UppercutBrand,
		Hook,
		Jab,
		MEGAPUNCH,
		Mega,
		Uppercut,
	}

    /// <summary>
    /// Byte-backed, so values fit in 0 to 255. No member has the value 1: INVALID is 0 and
    /// GLOVE_SLOT1 starts at 2. GLOVE_SLOT1 to GLOVE_SLOT3 are therefore 2 to 4, ARMOR_SLOT1 and
    /// ARMOR_SLOT2 are 5 and 6, ALL is 7, and the rest run up to RU = 16.
    /// </summary>
    public enum GearSlotType : byte
    {
        INVALID = 0,
        GLOVE_SLOT1 = 2,
        GLOVE_SLOT2,
        GLOVE_SLOT3,
        ARMOR_SLOT1,
        ARMOR_SLOT2,
        ALL,
        GLOVE_1,
        GLOVE_2,
        GLOVE_3,
        GLOVE_4,
        ARMOR_1,
        ARMOR_2,
        ARMOR_3,
        LM,
        RU,
    }

	public enum GearOptionGroupType
	{
		MAIN = 0,
		FIXED,
		SUB,
		MainOption,
		NONE,
		Custom,
		MASTER_KEY,
		Normal,
		OPTION_GROUP_FIX,
		SubOption,
		Swing,
		ACTIVE,
		BonusAttr,
		Default,
		Gear,
		Hand,
		OpenGroup,
		SoloMax,
	}

	/// <summary>
	/// Two number ranges. STAT = 0 through SPEEDANDCOMBINATION_TARGET_DOWN_ON_RAGE = 52 are
	/// numbered implicitly; GROUP_PERCENT_1000 then restarts at 10000, and every later member is
	/// numbered explicitly up to BlockBreakGroggy = 10116. A new implicit member placed before
	/// GROUP_PERCENT_1000 would take 53, and an explicit one at the end would take 10117. NONE is
	/// 10084, so a zeroed field means STAT, not NONE.
	/// </summary>
	public enum GearOptionType
	{
		// Base
		STAT,
		EXP,
		GOLD,

		RESIST_GROGGY,
		RAGE_GAIN,
		DOWN_LOSS,
		SKILL,

		MEGAPUNCH_DEFENSE,
		GLOVE_LEVELUP_BONUS,
		SPEED_DOWN,

		EXP_BOOST,
		GOLD_BOOST,

		DAMAGE_GROGGY,
		SKILL_DAMAGE,

		GLOVE_LEVELUP_EXP_BONUS,
		GLOVE_LEVELUP_PRICE_BONUS,
		GLOVE_LEVELUP_PERFECT_BONUS,

		RAGE_ON_GAME_START,
		SPEED_UP_ON_EVADE_JAB,
		SPEED_UP_ON_EVADE_HOOK,
		SPEED_UP_ON_EVADE_UPPERCUT,
		RAGE_INCREASE_ON_GUARD,
		DAMAGE_RECOVERY_ON_GUARD,

		COMBO_DAMAGE,
		COMBO_DAMAGE_JAB,
		COMBO_DAMAGE_HOOK,
		COMBO_DAMAGE_UPPERCUT,

		STAT_GROUP_UP,
		DEF_DECREASE_DAMAGE_ALL,
		NPC_STAT_DOWN,
		DEF_DECREASE_DAMAGE_JAB,
		DEF_DECREASE_DAMAGE_HOOK,
		DEF_DECREASE_DAMAGE_UPPER,

		// Skill Stance 시리즈
		COUNTERMATER_STANCE_SKILL_DAMAGE,
		STAMANABURNING_STANCE_SKILL_DAMAGE,
		GROGGYHUNT_STANCE_SKILL_DAMAGE,
		LUCKYPUNCH_STANCE_SKILL_DAMAGE,
		
		NPC_COUNTERMATER_STANCE_SKILL_DECREASE_DAMAGE,
		NPC_STAMANABURNING_STANCE_SKILL_DECREASE_DAMAGE,
		NPC_GROGGYHUNT_STANCE_SKILL_DECREASE_DAMAGE,
		NPC_LUCKYPUNCH_STANCE_SKILL_DECREASE_DAMAGE,

		// 스킬 ShockID 의 동시 사용을 방지. - 20.01.31
		WEAVINGSTUCK_IMMUN_JAB,
		WEAVINGSTUCK_IMMUN_HOOK,
		WEAVINGSTUCK_IMMUN_UPPER,

		SHOCK_IMMUN_JAB,
		SHOCK_IMMUN_HOOK,
		SHOCK_IMMUN_UPPER,

		GUARDBRAKE_IMMUN_JAB,
		GUARDBRAKE_IMMUN_HOOK,
		GUARDBRAKE_IMMUN_UPPER,

		//보급 옵션효과
		GEAR_SELL, //판매 가능 횟수 증가
		GEAR_EXP, //장비 획득 경험치 증가

		//콤비네이션 2배 + 랙시 켜졌을 때 티켓간 판정 1프레임 줄어들기
		SPEEDANDCOMBINATION_TARGET_DOWN_ON_RAGE,

        GROUP_PERCENT_1000 = 10000,

        RAGE_INCREASE_ON_EVADE_MEGAPUNCH = 10001,
        DAMAGE_RECOVERY_ON_CLINCH = 10002,
        GUARD_DAMAGE_REDUCE = 10003,
        WEAVING_INTERRUPT_DAMAGE = 10004,

        ACTIVE_SKILL_CHANCE = 10005,

        COMBINATION_INCREASE_ON_ENEMYSHOKED = 10006,

        WEAVINGSTUCK_INCARESE_DURATION = 10007,
        RAGE_UP_ON_GUARD = 10008,
        DAMAGE_DOWNPERCENT_SKILL = 10009,
        GROGGY_INCREASE_RATE_ON_GUARDBRAKE = 10010,
        SkillGroup = 10011,
        NpcStatDown = 10012,
        RageOffClimaxOffOption = 10013,
        SPEED = 10014,
        SpecialExtraBlock = 10015,
        GROGGY_RESIST = 10016,
        LessLoss = 10017,
        SkillDamage = 10018,
        CombinationAttackBonusJab = 10019,
        CounterAccuracyUp = 10020,
        CounterAccuvasionIncrease = 10021,
        CounterEvasionUp = 10022,
        DeuceCriticalHitRateIncrease = 10023,
        DeuceEvasionRateUp = 10024,
        DrunkAccuracyUp = 10025,
        DrunkAccuvasionIncrease = 10026,
        DrunkEvasionUp = 10027,
        HitAccuracyUp = 10028,
        HitDamageUp = 10029,
        HitDefenseUp = 10030,
        HitDodgeUp = 10031,
        IncreaseSkillAppearanceProbability = 10032,
        KnockBack = 10033,
        RageInitGauge = 10034,
        SKILL_LEVEL = 10035,
        STAT_UP = 10036,
        TrueDamage = 10037,
        ViscountRageIncrease = 10038,
        hp_damage_percent_active_percent = 10039,
        skill_active_percent_1 = 10040,
        Accuracy = 10041,
        AccuracyIncreaseOnCounter = 10042,
        AttackDefenceDown_Hook = 10043,
        AttackDefenceDown_Jab = 10044,
        AttackDefenceDown_Upper = 10045,
        AttackDefenceIgnore = 10046,
        BanmuGunOffenseDefenseUp = 10047,
        BanmuGunRageGainUp = 10048,
        BlockBreakProbabilityResistHook = 10049,
        BlockBreakProbabilityResistJab = 10050,
        BlockBreakProbabilityResistUpper = 10051,
        BonusDamageByNumberOfConsecutiveAttacks = 10052,
        ChampionAttackUp = 10053,
        ChampionRageGainUp = 10054,
        CombinationAttackBonusHook = 10055,
        CombinationAttackBonusUpper = 10056,
        Critical = 10057,
        DOWN_STAT = 10058,
        DefenseAttackUp = 10059,
        Dodge = 10060,
        DrunkDuElAttackUp = 10061,
        DrunkOffenseDefenseUp = 10062,
        EXP_RATE_UP = 10063,
        EscapeReflectUp = 10064,
        EvasionIncreaseOnCounter = 10065,
        EvasionMegaPunchRageIncrease = 10066,
        FighterAccuracyUp = 10067,
        FighterCriticalRateUp = 10068,
        FighterDefenseUp = 10069,
        FighterEvasionUp = 10070,
        FighterOffenseDefenseUp = 10071,
        FighterRageGainUp = 10072,
        FighterRageRecoveryUp = 10073,
        FighterStamanaConsumeDown = 10074,
        FighterStaminaConsumeDown = 10075,
        FighterStaminaRecoveryUp = 10076,
        FineArtStaminaConsumDown = 10077,
        HeavyOffenseDefenseUp = 10078,
        HitCriticalDamageUp = 10079,
        IncreaseRageGauge = 10080,
        JabOffenseDefenseUp = 10081,
        MegaPunchAttackUp = 10082,
        MegaPunchCriticalUp = 10083,
        NONE = 10084,
        OffenseDefenseIncreaseOnCounter = 10085,
        Potential = 10086,
        PunchAttackUp = 10087,
        RageDamageDecreaseOption = 10088,
        SPECIAL_ATTACK = 10089,
        STANCE_1_COUNTER_MASTER_HITTER = 10090,
        STANCE_1_COUNTER_MASTER_TAKER = 10091,
        STANCE_1_GORRY_HANT_HITTER = 10092,
        STANCE_1_GORRY_HANT_TAKER = 10093,
        STANCE_1_LUCKY_PUNCH_HITTER = 10094,
        STANCE_1_LUCKY_PUNCH_TAKER = 10095,
        STANCE_1_STAMINA_BURNING_HITTER = 10096,
        STANCE_1_STAMINA_BURNING_TAKER = 10097,
        ShockResistFixedValueHook = 10098,
        ShockResistFixedValueJab = 10099,
        ShockResistFixedValueUpper = 10100,
        SkillHitCriticalUp = 10101,
        SpecialExtraWeavingTime = 10102,
        UppercutOffenseDefenseUp = 10103,
        ViscountInjuryRecovery = 10104,
        WeavingStuckProbabilityDownHook = 10105,
        WeavingStuckProbabilityDownJab = 10106,
        WeavingStuckProbabilityDownUpper = 10107,
        avoid_active_percent = 10108,
        guard_damage_reduce_active_percent = 10109,
        hit_move_down_delay_often = 10110,
        hp_speed_reduction = 10111,
        shock_resist = 10112,
        skill_passive_percent_0 = 10113,
        speed_active_percent = 10114,
        start_energy_plus = 10115,
        BlockBreakGroggy = 10116,
	}

	//--------------------------------------------------------
	// Gear
	//--------------------------------------------------------
	public enum Rarity
	{
		Invalid = 0,
		Common,
		Rare,
		Superior,
		Unique,
		Epic,
		Legendary,
		/// <summary>
		/// Max is 7, one past Legendary = 6. OmegaFusion = 100 and NONE = 101 lie beyond it, so a
		/// loop from Common while below Max never visits them, and value &lt; Max is false for
		/// both.
		/// </summary>
		Max,
        OmegaFusion = 100,  // XLS 에서 보이는것만으로 재배치. 변경 시 클라만 수정하면 된다.
        NONE = 101,
	}

	/// <summary>
	/// The three base bits are 2, 4 and 16; no member uses bit 0 or bit 3. Each composite is their
	/// OR: DisableLevelupCombine = 2 | 4 = 6, DisableLevelupLimitbreak = 18,
	/// DisableCombineLimitbreak = 20, DisableAll = 22. Combine, LevelUp, IN_PROGRESS and
	/// NOT_NEXT_GLOVE take 32, 64, 128 and 256 and are not part of DisableAll, so (value &amp;
	/// DisableAll) == DisableAll tests only the three disable bits.
	/// </summary>
	[Flags]
	public enum DisableUpgrade
	{
		[XmlEnum]
		None					= 0,
		DisableLevelup			= (1 << 1),
		DisableCombine			= (1 << 2),
		DisableLimitbreak		= (1 << 4),
        DisableLevelupCombine   = (DisableLevelup | DisableCombine),
        DisableLevelupLimitbreak = (DisableLevelup | DisableLimitbreak),
        DisableCombineLimitbreak = (DisableCombine | DisableLimitbreak),
        DisableAll              = (DisableLevelup | DisableCombine | DisableLimitbreak),
        Combine = (1 << 5),
        LevelUp = (1 << 6),
        IN_PROGRESS = (1 << 7),
        NOT_NEXT_GLOVE = (1 << 8),
	}

	/// <summary>
	/// The low flags and composites carry the same numbers as in DisableUpgrade (2, 4, 16, 6, 18,
	/// 20, 22), but the higher bits mean other things: Combine is 128 here and 32 there, and
	/// LevelUp is 512 here and 64 there. A cast between the two types keeps the disable bits and
	/// changes the meaning of the rest.
	/// </summary>
	[Flags]
	public enum DisableMaterial
	{
		[XmlEnum]
		None				= 0,
		DisableLevelup		= (1 << 1),
		DisableCombine		= (1 << 2),
		DisableLimitbreak	= (1 << 4),
        DisableLevelupCombine   = (DisableLevelup | DisableCombine),
        DisableLevelupLimitbreak = (DisableLevelup | DisableLimitbreak),
        DisableCombineLimitbreak = (DisableCombine | DisableLimitbreak),
        DisableAll              = (DisableLevelup | DisableCombine | DisableLimitbreak),
        DisableExchange = (1 << 5),
        GEAR_UPGRADE = (1 << 6),
        Combine = (1 << 7),
        Donation = (1 << 8),
        LevelUp = (1 << 9),
        Wear = (1 << 10),
    }

    /// <summary>
    /// All four options together make 15, and Option_1 | Option_3 makes 5.
    /// </summary>
    [Flags]
    public enum GloveFixedOption
    {
        None = 0,
        Option_1 = (1 << 0), // 1 
        Option_2 = (1 << 1), // 2 
        Option_3 = (1 << 2), // 4 
        Option_4 = (1 << 3), // 8 
    }

    public enum PeriodResetType
    {
        NO_RESET = 0,
        MONTH_BEGINNING_RESET = 1,  // 매월 1일 리셋
        LAST_WEEK_THURSDAY_RESET = 2, // 첫째 주 목요일 리셋
        ONCE_A_MONTH = 3,
        ONCE_A_WEEK = 4,
        ONLY_ONCE = 5,
    }

    /// <summary>
    /// Normal = 0 is the default, and None is 3.
    /// </summary>
    public enum PremiumGearType
    {
        Normal = 0,         // 일반
        Premium,            // 프리미엄
        Omega,              // 오메가
        None,
        BRAND,
        Exclusive,
        PROM_GEAR,
    }

    /// <summary>
    /// DEFAULT = 0 is the default, and NONE is 7.
    /// </summary>
    public enum SalesType
    {
        DEFAULT = 0,
        SPECIAL,
        FIRST,
        NORMAL,
        BEST,
        EVENT,
        HOT,
        NONE,
        RESERVED,
        SECRET,
        SUBSCRIPTION,
    }

    /// <summary>
    /// Byte-backed. NONE = 255 is declared first, but CASH = 0, so a default field reads as CASH.
    /// The implicit run ends at CLAN_DEFENCE_RECOVERY_DRINK = 16, no member takes 17 to 19, and
    /// SUPER_PROTECT restarts at 20, with the list carrying on to gold_protect = 45. A new member
    /// numbered 255 would share its value with NONE.
    /// </summary>
    public enum eIAPGoodsType : byte
    {
        NONE = 255,
        CASH = 0,
        GOLD,
        AP,
        CHOCO_BAR,
        GOLD_SHIELD,
        RAGE,
        CHANGE_NAME,
        CHANGE_NATIONALITY,
        SURVIVAL_MATCH_AP,
        PACKAGE_ITEM,
        SUBSCRIPTION,
        CLAN_OFFENCE_CHOCO_BAR,     // 클랜전 공격전용
        CLAN_DEFENCE_CHOCO_BAR,     // 클랜전 방어전용
        CLAN_OFFENCE_RAGE,          // 클랜전 공격전용
        CLAN_DEFENCE_RAGE,          // 클랜전 방어전용
        CLAN_OFFENCE_RECOVERY_DRINK,    // 클랜전 공격전용
        CLAN_DEFENCE_RECOVERY_DRINK,    // 클랜전 방어전용
        SUPER_PROTECT = 20,         // 슈퍼방어권
        RANKER_MATCH_CHARGE,        // 클래스별 집중훈련
        STAT_RESET,                 // 능력치 초기화
        GLOVE_OPTION_CHANGE,        // 보급변경권
        LEAGUE_RECORD_RESET,        // 전적 초기화
        GLOVE_CHOICE,               // 보급추첨권
        CLAN_MONEY,                 // 클랜 머니
        BILL,
        NULL,
        DEFENCES_RECOVERY_DRINK,
        DEFENCES_RAGE,
        DEFENCES_CHOCOBAR,
        Stamina,
        Item,
        Staminer,
        WEEKLY_SUBSCRIPTION,
        star,
        BLACK_GOLD,
        CLAN_OFFENCE_DRINK,
        CRYSTAL,
        Chocobar,
        Drink,
        INVALID,
        SCoin,
        SHIELD,
        gold_protect,
    }
}
