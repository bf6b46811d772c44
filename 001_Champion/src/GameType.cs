/// <summary>
/// Identifies game modes and screens by explicit integer values, so each member keeps its number
/// regardless of its position. Values run from Invalid at zero up to 54, then a second block starts
/// at 1000 and climbs to None at 1064, with no members between 55 and 999. Four Survival members
/// are marked obsolete, so any reference to them raises a compiler warning.
/// </summary>
public enum GameType
{
	/// <summary>
	/// Zero, so a default-initialized GameType is Invalid rather than a real mode.
	/// </summary>
	Invalid = 0,
	Menu = 1,
	Shop = 2,
	Training = 3,
	ArcadeWorldMap = 4,
	ArcadeCharacterSelect = 5,
	ArcadeExhibitionMode = 6,
	ArcadeFightMode = 7,
	LeagueSelect = 8,
	LeaguePlayerSearch = 9,
	LeagueFight = 10,
	Revenge = 11,
	SocialMatch = 12,
	EventMatch = 13,
	GameResult = 14,
	EventNews = 15,
	ClassLeagueRank = 16,
	SkillTraining = 17,
	Coach = 18,
	MyInfo = 19,
	ShopSelect = 20,
	ShowGloveShop = 21,
	ShowCostumeShop = 22,
	GloveCombine = 23,
	GloveUpgrade = 24,
	RevengeWaitMode = 25,
	RevengeFightMode = 26,
	RankerMatchWaitMode = 27,
	RankerMatchFightMode = 28,
	InGameTutorialMode = 29,
	SkillShopMode = 30,
	SkillCompleteMode = 31,
	SelectMatchMode = 32,
	GloveLimitUpgrade = 33,
	
	/// <summary>
	/// ObsoleteAttribute with only a message gives warnings, not errors, and the numbers 34 to 37
	/// stay held by these members.
	/// </summary>
	[System.ObsoleteAttribute("deprecated")]
	SurvivalSelectCupMode = 34,
	[System.ObsoleteAttribute("deprecated")]
	SurvivalMapMode = 35,
	[System.ObsoleteAttribute("deprecated")]
	SurvivalExhibitionMode = 36,
	[System.ObsoleteAttribute("deprecated")]
	SurvivalFightMode = 37,
	
	InGameTutorialSelectMode = 38,
	GloveDictionary = 39,
	UserProfileMode = 40,
	InAppMode = 41,
	LeagueUpdateMode = 42,
	GloveGachaEffectMode = 43,
	ClanMemberMode = 44,
	ClanProfileMode = 45,
	ClanExhibitionMode = 46,
	ClanWaitMode = 47,
	ClanFightMode = 48,
	ClanDefenseGloveMode = 49,
	ClanDefenseSkillMode = 50,
	ReplayWaitMode = 51,
	ReplayFightMode = 52,
	SocialMatchWaitMode = 53,
	SocialMatchFightMode = 54,
	
	/// <summary>
	/// Starts the second numbering block at 1000; casting an int between 55 and 999 yields an
	/// unnamed value.
	/// </summary>
	EventDifficultySelectMode = 1000,
	EventCharacterSelectMode = 1001,
	EventWaitMode = 1002,
	EventFightMode = 1003,
	ClanLeagueAwardMode = 1004,
	
	SkillEnterMode = 1005,
	SkillCoachMode = 1006,
	SkillTreeMode = 1007,
	GearEnterMode = 1008,
	GearManagementMode = 1009,
	GearSellMode = 1010,
	GearUpgradeMode = 1011,
	GearExchangeMode = 1012,
	VipUpgradeMode = 1013,
	GearModifyMode = 1014,
	GloveLookChangeMode = 1015,
	GearOptionChangeMode = 1016,
	SocialMode = 1017,
	MedalShopMode = 1018,
	LeaderBoardMode = 1019,
	CharacterMode = 1020,
	OutfitMode = 1021,
	MakeupMode = 1022,
	PreGameResultMode = 1023,
	GearGradeUpMode = 1024,
	ProfileMode = 1025,
	SuperRichMode = 1026,
	PromoterMatchFightMode = 1027,
	SkillCoachLevelUpMode = 1028,
	ProfileMode_Mine = 1029,
	
	SuperrichPurchaseMode = 1030,
	
	TutorialFightMode = 1031,
	
	IntroTutorialMode = 1032,
	
	TutorialIntro01 = 1033,
	TutorialIntro02 = 1034,
	TutorialIntro03 = 1035,
	TutorialIntro04 = 1036,
	
	GearGradeUpEffectMode = 1037,
	
	SkillPreview = 1038,
	
	GearResultMode = 1039,
	
	PhotoMatchFightMode = 1040,
	PhotoMatchWaitMode = 1041,
	
	CharacterCreateMode = 1042,
	ClanMainMode = 1043,
	ClanManagementMode = 1044,
	ClanDonationMode = 1045,
	ClanDonationEffectMode = 1046,
	
	SponsorManage = 1047,
	SponsorInfo = 1048,
	
	CreditMode = 1049,

	PromoterMatchPreviewMode = 1050,
	MegaPunchPreview = 1051,

	GroupMatchSelect = 1052,
	GroupMatchFight = 1053,

	CutsceneMode = 1054,

	MatchSimulation = 1055,
	TournamentWait = 1056,
    NewReplayMode = 1057,
    HealthClubMode = 1058,
    KnockoutMode = 1059,
    KnockoutInfoMode = 1060,
    KnockoutWaitMode = 1061,
    KnockoutFightMode = 1062,
    MyProfileMode = 1063,
    /// <summary>
    /// None is the highest value, 1064, not zero; the zero default stays Invalid.
    /// </summary>
    None = 1064,
}
