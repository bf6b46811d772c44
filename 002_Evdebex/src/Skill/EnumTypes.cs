/*
 * Enums that describe skills and buffs: who a buff applies to, buff kinds, ability slots, ability
 * effect codes, skill categories, classes, control kinds, presets, skill types, upgrade progress
 * and the modes that allow a skill. SkillAbilityType gives every member an explicit number. Most
 * of the others count up from their first member, so inserting a member in those renumbers every
 * member after it. SkillCategoryType and SkillControlType give Jab, Hook and Uppercut the same
 * three numbers, so values can be cast between the two only for those members.
 */
using System;

namespace Evdebex.Skill
{
	/// <summary>
	/// 버프 대상 
	/// </summary>
    public enum BuffTarget
    {
        /// <summary>
        /// SELF (0) and ME (3) are separate values, so a comparison with SELF does not match ME;
        /// TARGET is 4.
        /// </summary>
        SELF = 0,
        OPPONENT = 1,      // 사용되지 않는
        BOTH = 2,
        ME = 3,
        TARGET = 4,
    }

	/// <summary>
	/// 스킬 버프 타입
	/// </summary>
    public enum BuffType
    {
        /// <summary>
        /// Buff = 0 is the default, and Stun ends the list at 5.
        /// </summary>
        Buff = 0,
        Debuff,
        HpUp,
        BAD_CONDITION_TYPE1,
        HitDown,
        Stun,
    }

	/// <summary>
	/// 스킬 ABILITY INDEX
	/// </summary>
	public enum SkillAbilityIndex
	{
		/// <summary>
		/// Starts at 1, so a zeroed field matches no named ability; Ability_3 is 3.
		/// </summary>
		Ability_1 = 1,
		Ability_2,
		Ability_3
	}
	
	/// <summary>
	/// 스킬 어빌리티 속성 엑셀과 반드시 동일하지 않아도 바뀌어도 됨.
	/// 그러나 각 어빌리티의 파라미터는 조건이 달라지면 안됨.
	/// 만약 이 부분이 동일하지 않으면 빌드에러가 발생한다. 꼭 수정할 것
	/// </summary>
	/// INVALID 는 있으면 안되요!
	public enum SkillAbilityType
	{
		/// <summary>
		/// Every member has an explicit number, and the numbers run without a gap from NONE = 0 to
		/// WeavingLegDamagePercent = 264. Reordering lines therefore leaves values unchanged, and
		/// the next free number is 265. Jab, Hook and Uppercut variants sit on consecutive numbers
		/// but not always in the same order: VAMPIRE_JAB_DP is 52 and HOOK is 53, yet
		/// PASSIVE_POWER_R_GUARDBRAKE_UPPERCUT is 128, JAB 129 and HOOK 130, and
		/// BlockBreakPassiveHook is 171 with Jab at 172. A fixed offset per punch holds only within
		/// one group.
		/// </summary>
		NONE = 0,
		DP_RECOVERY = 1,
		GROGGY_RATE_UP = 2,
		DOWNHP_DEDUCTION_RATE_UP = 3,
		/// <summary>
		/// Obsolete with a message only, so code that names MEGAPUNCH_COUNT_UP still builds, with a
		/// warning, and the number 4 remains taken by it.
		/// </summary>
		[Obsolete("Do not use anymore")]
		MEGAPUNCH_COUNT_UP = 4,
		RAGE_TIME_UP = 5,
		ADDITIONAL_RAGE_RAGETYPE = 6,
		ADDITIONAL_RAGE_JAB_RAGETYPE = 7,
		ADDITIONAL_RAGE_BLOWTYPE = 8,
		BLOCK_BREAK_RATE_UP = 9,
		ENEMY_RAGE_DEDUCTION_BLOWTYPE = 10,
		ENEMY_RAGE_DEDUCTION_CLINCHTYPE = 11,
		ACTIVE_CHANCE = 12,
		SKILL_APPEAR_RATE_WEAVING = 13,
		HP_DEDUCTION_RATE_UP = 14,
		CRITICAL_RATE_UP = 15,
		CLINCH_APPEAR = 16,
		ACTIVE_POWER_V = 17,
		ATTACK_DAMAGE_UP_WEAVINGTYPE = 18,
		MEGAPUNCH_TIME_SUPERARMOR = 19,
		MEGAPUNCH_SHIELD_SUPERARMOR = 20,
		MEGAPUNCH_TIME_BUFF = 21,
		IGNORE_JAB_ATTACK = 22,
		IGNORE_HOOK_ATTACK = 23,
		IGNORE_UPPERCUT_ATTACK = 24,
		HIT_DELAY_TIME_UP = 25,
		GROGGY_RATE_DOWN = 26,
		ATTACK_DAMAGE_UP_OPPONENT_WEAVING = 27,
		POWER_JAB_STAT_VARIATION = 28,
		POWER_HOOK_STAT_VARIATION = 29,
		POWER_UPPERCUT_STAT_VARIATION = 30,
		RESIST_JAB_STAT_VARIATION = 31,
		RESIST_HOOK_STAT_VARIATION = 32,
		RESIST_UPPERCUT_STAT_VARIATION = 33,
		COMBINATION_JAB_STAT_VARIATION = 34,
		COMBINATION_HOOK_STAT_VARIATION = 35,
		COMBINATION_UPPERCUT_STAT_VARIATION = 36,
		CRITICAL_JAB_STAT_VARIATION = 37,
		CRITICAL_HOOK_STAT_VARIATION = 38,
		CRITICAL_UPPERCUT_STAT_VARIATION = 39,
		SPEED_JAB_STAT_VARIATION = 40,
		SPEED_HOOK_STAT_VARIATION = 41,
		SPEED_UPPERCUT_STAT_VARIATION = 42,
		HEALTH_STAT_VARIATION = 43,
		RECOVERY_STAT_VARIATION = 44,
		MEGAPUNCH_USABLE = 45,
		MEGAPUNCH_POWER_V = 46,
		CLINCH_BLOCK = 47,
		MEGAPUNCH_IGNORE = 48,
		BLOCK_BREAK_JAB_RESIST = 49,
		BLOCK_BREAK_HOOK_RESIST = 50,
		BLOCK_BREAK_UPPERCUT_RESIST = 51,
		VAMPIRE_JAB_DP = 52,
		VAMPIRE_HOOK_DP = 53,
		VAMPIRE_UPPERCUT_DP = 54,
		SKILL_DAMAGE_DECREASE_JAB = 55,
		SKILL_DAMAGE_DECREASE_HOOK = 56,
		SKILL_DAMAGE_DECREASE_UPPERCUT = 57,
		SKILL_DAMAGE_DECREASE_JAB_2 = 58,
		SKILL_DAMAGE_DECREASE_HOOK_2 = 59,
		SKILL_DAMAGE_DECREASE_UPPERCUT_2 = 60,
		SHOCK_RESIST_JAB = 61,
		SHOCK_RESIST_HOOK = 62,
		SHOCK_RESIST_UPPERCUT = 63,
		ADDITIONAL_RAGE_ADRENALINETYPE = 64,
		ACTIVATE_CLINCH_DEBUFFTYPE = 65,
		MEGAPUNCH_DAMAGE_INCREASE_SKILL = 66,
		NORMALATTACK_DAMAGE_DECREASE_JAB = 67,
		NORMALATTACK_DAMAGE_DECREASE_HOOK = 68,
		NORMALATTACK_DAMAGE_DECREASE_UPPERCUT = 69,
		RAGE_DAMAGE_INCREASE_CURRENT_ATTACKSKILL = 70,
		BUFF_ABILITY = 71,
		WEAVING_BLOCK = 72,
		BUFF_SHOCK = 73,
		HOOK_BLOCK = 74,
		DP_RECOVERY_BLOCK = 75,
		RAGE_RECOVERY_BLOCK = 76,
		ATTACK_SPEED_DOWN = 77,
		ANGER_IGNORE_PAIN = 78,
		BUFF_RAGEPOWER = 79,
		BUFFSUB_RAGEPOWER_JAB = 80,
		BUFFSUB_RAGEPOWER_HOOK = 81,
		BUFFSUB_RAGEPOWER_UPPERCUT = 82,
		RAGE_DAMAGE_INCREASE_VALUE_JAB = 83,
		RAGE_DAMAGE_INCREASE_VALUE_HOOK = 84,
		RAGE_DAMAGE_INCREASE_VALUE_UPPERCUT = 85,
		BUFFSUB_TIME_SHOCK = 86,
		BUFFSUB_CHANCE_SHOCK = 87,
		BUFFSUB_SPECIAL_SHOCK = 88,
		BUFF_WEAVINGSTUCK = 89,
		BUFFSUB_TIME_WEAVINGSTUCK = 90,
		BUFFSUB_CHANCE_WEAVINGSTUCK = 91,
		POWER_OF_RELATION_JAB = 92,
		POWER_OF_RELATION_HOOK = 93,
		POWER_OF_RELATION_UPPERCUT = 94,
		SHIELD_OF_RELATION_JAB = 95,
		SHIELD_OF_RELATION_HOOK = 96,
		SHIELD_OF_RELATION_UPPERCUT = 97,
		MEGAPUNCH_ATTACKSPEED_UP = 98,
		DEBUFF_TIME_DOWN = 99,
		HEALTH_RECOVERY_STRENGTH_UP = 100,
		GLOVE_ALL_RESIST_STAT_UP = 101,
		ATTACK_SPEED_DOWN_RESIST_JAB = 102,
		ATTACK_SPEED_DOWN_RESIST_HOOK = 103,
		ATTACK_SPEED_DOWN_RESIST_UPPERCUT = 104,
		SHOCK_RESIST_VALUE_JAB = 105,
		SHOCK_RESIST_VALUE_HOOK = 106,
		SHOCK_RESIST_VALUE_UPPERCUT = 107,
		ATTACK_DAMAGE_UP_VALUE_BLOWTYPE = 108,
		RAGEATTACK_DAMAGE_DECREASE_VALUE_JAB = 109,
		RAGEATTACK_DAMAGE_DECREASE_VALUE_HOOK = 110,
		RAGEATTACK_DAMAGE_DECREASE_VALUE_UPPERCUT = 111,
		WEAVING_BLOCK_RESIST_JAB = 112,
		WEAVING_BLOCK_RESIST_HOOK = 113,
		WEAVING_BLOCK_RESIST_UPPERCUT = 114,
		VAMPIRE_DP_RESIST_JAB = 115,
		VAMPIRE_DP_RESIST_HOOK = 116,
		VAMPIRE_DP_RESIST_UPPERCUT = 117,
		ACTIVE_POWER_V_COUNTERMASTER = 118,
		ACTIVE_POWER_V_STAMINABURNING = 119,
		ACTIVE_POWER_V_GROGGYHUNT = 120,
		ACTIVE_POWER_V_LUCKYPUNCH = 121,
		PASSIVE_POWER_R_STANCESYNERGY = 122,
		PASSIVE_POWER_R_STANCEADVANTAGE = 123,
		PASSIVE_CHANCE_WEAVINGSTUCK = 124,
		PASSIVE_SPECIAL_GUARDBRAKE_JAB = 125,
		PASSIVE_SPECIAL_GUARDBRAKE_HOOK = 126,
		PASSIVE_SPECIAL_GUARDBRAKE_UPPERCUT = 127,
		PASSIVE_POWER_R_GUARDBRAKE_UPPERCUT = 128,
		PASSIVE_POWER_R_GUARDBRAKE_JAB = 129,
		PASSIVE_POWER_R_GUARDBRAKE_HOOK = 130,
		PASSIVE_POWER_R_SHOCK_UPPERCUT = 131,
		PASSIVE_POWER_R_SHOCK_JAB = 132,
		PASSIVE_POWER_R_SHOCK_HOOK = 133,
		PASSIVE_POWER_R_WEAVINGSTUCK_JAB = 134,
		PASSIVE_POWER_R_WEAVINGSTUCK_HOOK = 135,
		PASSIVE_POWER_R_WEAVINGSTUCK_UPPERCUT = 136,
		DisableRageRecovery = 137,
		BAN_ACTION = 138,
		BAN_ATTACK = 139,
		ATTACK_SPPED_DOWN = 140,
		AdditionalDamageByFighterPotentialDeterioration = 141,
		AdditionalDamageWhenCounterSuccess = 142,
		AdditionalDamageWhenDamageReceivedByFainting = 143,
		BAN_EVADE = 144,
		BUFF_APPEAR_RATE_UP = 145,
		CONCUSSION_APPLY = 146,
		DAMAGE_RATE_UP_ON_RAGE = 147,
		INVALID = 148,
		IncreaseBaseDamageByState = 149,
		IncreaseTargetAttackSpeedByShockAndSpeed = 150,
		MOTION_BUFF__STOP_ROUND_TIMER = 151,
		MY_RAGE_DAMAGE_RATE_UP_ON_RAGE = 152,
		MY_RAGE_RECOVERY_RATE_UP_ON_RAGE = 153,
		RAGE_PER_HIT_UP = 154,
		RandomDamage = 155,
		SKILL_BUFF = 156,
		WEAVING_STUCK = 157,
		AdrenalineVal = 158,
		AdvantagePreOnValue = 159,
		AttackSpeedDownDebuff = 160,
		AttackSpeedDownResistHook = 161,
		AttackSpeedDownResistJab = 162,
		AttackSpeedDownResistUpper = 163,
		AttackUpRateMegaPunch = 164,
		BAD_CONDITION_TYPE1_FILTER = 165,
		BAN_GUARD = 166,
		BAN_RECOVERY = 167,
		BAN_WEAVING_STATS = 168,
		BUFFITEM_APPEAR_CHANCE = 169,
		BUFF_APPEAR_RATE_UP_AFTER_ADVANTAGEUSE_SUCCESS = 170,
		BlockBreakPassiveHook = 171,
		BlockBreakPassiveJab = 172,
		BlockBreakPassiveUpper = 173,
		BlockBreakResistHook = 174,
		BlockBreakResistJab = 175,
		BlockBreakResistUpper = 176,
		CLINCH_ATTACK_ON_DEBUFF_APPLIED = 177,
		ClinchBlockPercent = 178,
		ClinchRageLoss = 179,
		ClinchRequestUp = 180,
		ConcussionWeavingSpeed = 181,
		CriticalBonus = 182,
		DPRecoverSpeedIncreasePercent = 183,
		DamageByActiveSkill = 184,
		DecreaseTargetAttackSkillBody = 185,
		DecreaseTargetAttackSkillHead = 186,
		DecreaseTargetAttackSkillLeg = 187,
		DisableRageRecovery_EffectValue = 188,
		DownRecoverySystem_GetDownHPDeduction = 189,
		ENEMY_BUFF_MEGA_ARMOR = 190,
		ExecuteChangeForStateReceive = 191,
		FinisherSuperArmorTime = 192,
		FinisherSuperArmorValue = 193,
		GEAR_UPGRADE_DAMAGE = 194,
		GearSkillSynergyActive = 195,
		GuardBodyDamagePercent = 196,
		GuardHeadDamagePercent = 197,
		GuardLegDamagePercent = 198,
		HEAL_DP_PER_PLAYER_HIT = 199,
		HOOK_BLOCK_BREAK = 200,
		IncreaseBaseDamageBodyByRage = 201,
		IncreaseBaseDamageBodyTargetAttackSkill = 202,
		IncreaseBaseDamageBySkill = 203,
		IncreaseBaseDamageHeadByRage = 204,
		IncreaseBaseDamageHeadTargetAttackSkill = 205,
		IncreaseBaseDamageLegByRage = 206,
		IncreaseBaseDamageLegTargetAttackSkill = 207,
		JAB_BLOCK_BREAK = 208,
		JabEnergy = 209,
		LIMIT_DURATION = 210,
		LIMIT_DURATION_UTIL_STOP_ROUND_TIMER = 211,
		MOTION_BUFF__DAMAGE_REDUCTION = 212,
		MOTION_BUFF__DISABLE_AVOID = 213,
		MOTION_BUFF__HIDE_HP = 214,
		MOTION_BUFF__MY_SELF_ATTACK_SPEED_UP = 215,
		MOTION_BUFF__NEVER_FALL = 216,
		MULTIPLY = 217,
		MegaArmorPercent = 218,
		MegaPunchHpDamage = 219,
		OPEN_MOVE_EVADE = 220,
		OPEN_SKILL_WEAVIN_UP = 221,
		OPEN_WEAVING_UP = 222,
		RAGE_PER_BLOCKED_REDUCTION = 223,
		RAGE_PER_COMBO_GO_ON = 224,
		RAGE_PER_HIT_RECEIPT = 225,
		RageGauge = 226,
		RageGaugeIncDecEfcBlow = 227,
		RageGaugeRecovery = 228,
		RageSustainedUp = 229,
		SHOCK = 230,
		SPECIFIC_SKILLCONTROL_SKILL_ON = 231,
		STAT_PARAMETER_CONTROL_INCREASE = 232,
		STAT_PARAMETER_STR_INCREASE = 233,
		ShockChange = 234,
		ShockHitDamagePercent = 235,
		ShockHookHitDamagePercent = 236,
		ShockResistChanceHook = 237,
		ShockResistChanceJab = 238,
		ShockResistChanceUpper = 239,
		ShockResistValueHook = 240,
		ShockResistValueJab = 241,
		ShockResistValueUpper = 242,
		ShockUpperHitDamagePercent = 243,
		SpecialDamageDownDealy = 244,
		SpecialDamageKnockBack = 245,
		StopGroggyEffect = 246,
		StuckChance = 247,
		SuperArmorPercentBase = 248,
		SuperArmorPercentHook = 249,
		SuperArmorPercentUpper = 250,
		UPPERCUT_BLOCK_BREAK = 251,
		VampireChanceHook = 252,
		VampireChanceJab = 253,
		VampireChanceUpper = 254,
		VampireResistHook = 255,
		VampireResistJab = 256,
		VampireResistUpper = 257,
		WeavingBlockChange = 258,
		WeavingBlockResistHook = 259,
		WeavingBlockResistJab = 260,
		WeavingBlockResistUpper = 261,
		WeavingBodyDamagePercent = 262,
		WeavingHeadDamagePercent = 263,
		WeavingLegDamagePercent = 264,
	}

	public enum SkillCategoryType
	{
		/// <summary>
		/// JAB 0, HOOK 1 and UPPERCUT 2 match SkillControlType, so those three convert by cast.
		/// Past them the two enums differ: INVALID is 5 here and 3 there. TargetCategory and
		/// ActionType number the same punches from 1, one higher.
		/// </summary>
		JAB = 0,
		HOOK = 1,
		UPPERCUT = 2,
		SPECIAL = 3,
		STANCE = 4,
		INVALID = 5,
		/// <summary>
		/// UPPER is 6, a separate value from UPPERCUT = 2.
		/// </summary>
		UPPER = 6,
		NONE = 7,
	}


	/// <summary>
	/// BASE  : 기본 조건에서만 사용 가능한 스킬
	/// NORMAL : 모든 조건에서 사용 가능한 스킬
	/// CLAN : 클랜전 에서만 사용되는 스킬
	/// </summary>
	public enum SkillClassType
	{
		/// <summary>
		/// BASE = 0 is the default, then NORMAL is 1 and CLAN is 2.
		/// </summary>
		BASE,
		NORMAL,
		CLAN,
	}

	public enum SkillControlType
	{
		/// <summary>
		/// A cast from SkillCategoryType gives the right member only for JAB, HOOK and UPPERCUT;
		/// its SPECIAL (3) would arrive here as INVALID.
		/// </summary>
		JAB = 0,
		HOOK = 1,
		UPPERCUT = 2,
		INVALID = 3,
		Attack = 4,
		AppearProbUp = 5,
		CONCUSSION = 6,
		Defence = 7,
		Dodge = 8,
	}

	public enum SkillPresetType
	{
		/// <summary>
		/// INVALID is 1, not 0, so a zeroed field matches no member; ALL through DefenceSkill are 2
		/// to 5.
		/// </summary>
		INVALID = 1,
		ALL,
		NORMAL,
		ABSENCE,
		DefenceSkill,
	}

	public enum SkillType
	{
		/// <summary>
		/// Counts from ACTIVE = 0, so a zeroed field reads as ACTIVE; Stance_Default ends the list
		/// at 18.
		/// </summary>
		ACTIVE,
		PASSIVE,
		GLOVE_ACTIVE,
		GLOVE_PASSIVE,
		MEGAPUNCH,
		BUFF,
		STANCE,
		CLAN_PASSIVE,
		HACK_AFTER,
		AVAILABLE,
		EXTRA,
		Offence,
		PRODUCE,
		PowerPunch,
		SKILL_TYPE_BERSERK,
		SKILL_TYPE_CRITICAL,
		SKILL_TYPE_CRITICAL_DMG,
		SKILL_TYPE_INCREASE_CRITICAL_DMG,
		Stance_Default,
	}

	public enum SkillUpgradeStatus
	{
		/// <summary>
		/// Idle = 0 is the default; Upgrading, Complete and Upgraded follow as 1 to 3.
		/// </summary>
		Idle = 0,
		Upgrading,
		Complete,
		Upgraded,
	}

	/// <summary>
	/// 사용 가능 플레이 모드
	/// ALL : 모두 가능
	/// CLAN_ONLY : 클랜전 
	/// </summary>
	public enum SkillUseAbleMode
	{
		/// <summary>
		/// ALL = 0 is the default, and ALWAYS (2) is a separate value from ALL.
		/// </summary>
		ALL = 0,
		CLAN_ONLY,
		ALWAYS,
		ONLY_CLAN_MANAGE,
	}
}
