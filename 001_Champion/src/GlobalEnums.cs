/*
 * Global game enums, most numbered from zero in declared order. A few pin explicit values instead:
 * the Android key codes, and the ALL members of the gear and glove types, which are set to 100
 * rather than to the next number. Members marked Obsolete still hold their slots, so the numbers
 * of the members after them do not shift.
 */
using System;

public enum eAdvanceRatio
{
	Soar = 0,
	Climb,
	Equal,
	Sink,
	Slump,
	Advance,
	Down,
	Down_Down,
	Fallen,
	LowerLimitFallen,
	Up,
	Up_Down,
	UpperLimitAdvance,
}

/// <summary>
/// The values equal Android KeyEvent codes for back (4) and escape (111), so a raw platform key
/// code can be cast directly to this enum.
/// </summary>
public enum eAndroidKeyCode
{
	KeyCdoe_Back = 4,
	KeyCode_Escape = 111,
}

public enum eAttendCheck
{
	FAIL = 0,
	SUCCESS,
	SUCCESSFX,
	INVALID,
}

public enum eAudioToolkitType
{
	Audio = 0,
	Music,
	All,
}

/// <summary>
/// Marked Obsolete, so each use of this enum is flagged as deprecated at build time.
/// </summary>
[Obsolete("deprecated")]
public enum eCutSceneMode
{
	Invalid = 0,
	IntroMovie,
	Arcade_Intro_0,
	Challenger_Intro_0,
	Survival_Intro_0,
}

public enum eDragPinchTarget
{
	Player = 0,
	Camera,
}

public enum eGameEventType
{
	Invalid = 0,
	Login,
	WebImage,
	NoticeBorad,
	Ticket,
}

public enum eGearManagementType
{
	MEGA_PUNCH = 0,
	POWER_JAB,
	POWER_HOOK,
	POWER_UPPERCUT,
	HP,
	DEF,
	/// <summary>
	/// ALL is 100 instead of 6, the number after DEF at 5, so new members added after DEF stay
	/// below it until 99.
	/// </summary>
	ALL = 100,
}

public enum eGearSellState
{
	SELL = 0,
	DECOMPOSITION,
}

public enum eGloveShopType
{
	MEGA_PUNCH = 0,
	POWER_JAB,
	POWER_HOOK,
	POWER_UPPERCUT,
	HP,
	/// <summary>
	/// The same pattern as the gear type but without DEF: HP is 4 and ALL stays 100.
	/// </summary>
	ALL = 100,
}

public enum eIncomePopupType
{
	Gold = 0,
	Clan,
}

public enum eMenuMode
{
	GLOVE_MODE = 0,
	ARMOR_MODE,
}

public enum eMoneyType
{
	Star = 0,
	Gold,
	TrainingPoint,
	BlackGold,
	Spirit,
	Cash,
	DIAMOND,
	Evdebex,
	FREE,
	PUFF,
}

public enum eProfileType
{
	jap = 0,
	hook,
	upper,
	jap_equip,
	hook_equip,
	upper_equip,
}

public enum eReaffirmedType
{
	CoachScoutNow = 0,
	CostumeBuyNow,
	HpRecovery,
	DownRecoveryNow,
	Rage,
	MatchRewardRetry,
	Gacha,
	GearOptionChange,
	RankMatchPointCharge,
	/// <summary>
	/// The deprecated member keeps slot 9, so Clan_Drink remains 10.
	/// </summary>
	[Obsolete("deprecated")]
	SurvivalMatchPointCharge,
	Clan_Drink,
}

public enum eReleaseType
{
	QA = 0,
	Submission,
}

public enum eResourceType
{
	Chocobar = 0,
	Diamond,
	Energe,
	GlobePoint,
	Gold,
	Chilli,
	Drink,
	BlackGold,
	Cash,
}

public enum eResultWeight
{
	PERFECT_WIN = 0,
	NORMAL_WIN,
	SMALL_WIN,
	SMALL_LOSE,
	NORMAL_LOSE,
	PERFECT_LOSE,
}

public enum eServiceType
{
	Test = 0,
	Real,
}

public enum eSkillIconType
{
	Normal = 0,
	ItemList,
	Equip,
	Tooltip,
}

/// <summary>
/// Glove orders take 0 to 4 and armor orders take 5 to 7.
/// </summary>
public enum eSortOrder
{
	GLOVE_ALL = 0,
	GLOVE_MEGAPUNCH,
	GLOVE_JAB,
	GLOVE_HOOK,
	GLOVE_UPPERCUT,
	ARMOR_ALL,
	ARMOR_HP,
	ARMOR_DEF,
}

public enum eStageType
{
	Default = 0,
	ChampionLeague,
	/// <summary>
	/// Deprecated but kept, so GloveDictionary stays 3 and PhotoMatch stays 9.
	/// </summary>
	[Obsolete("deprecated")]
	Survival,
	GloveDictionary,
	GloveShop,
	TrainingShop,
	SkillShop,
	CostumeShop,
	GachaEffect,
	PhotoMatch,
}

public enum eStreamType
{
	Ranking = 0,
}

public enum eTrainingLimitBreak
{
	Invalid = 0,
	Limit,
	AllLimit,
}

public enum eUISourceType
{
	POPUP = 0,
	PANEL,
	TOAST,
	UIITEM,
	LISTITEM,
}

public enum eVendor
{
	Apple = 0,
	Google,
	SKT,
	KT,
	LGT,
}

public enum eVideoState
{
	None = 0,
	Record,
	Replay,
}
