namespace Champion.SceneManagement
{
	public enum GameSceneType
	{
		/// <summary>
		/// The first members use leading commas; numbering is still implicit from Invalid at 0, so
		/// Menu is 1.
		/// </summary>
		Invalid = 0

		/// <summary>
		/// 메인메뉴
		/// </summary>
		, Menu

		/// <summary>
		/// 아케이드 선택 페이지
		/// </summary>
		, ArcadeSelect,

		/// <summary>
		/// 아케이드 월드맵 페이지
		/// </summary>
		ArcadeWorldMap,

		/// <summary>
		/// 게임 읽어오기 처리 진행 페이지
		/// </summary>
		MainMenu_Loading,

		/// <summary>
		/// 아케이드 경기 모드 전용
		/// </summary>
		ArcadeExhibitionMode,

		/// <summary>
		/// 아케이드 경기 모드 전용
		/// </summary>
		ArcadeFightMode,

		/// <summary>
		/// 챔피언 경기 모드 전용
		/// </summary>
		LeagueFightMode,

		/// <summary>
		/// 챔피언 리그 선택 모드
		/// </summary>
		LeagueSelectMode,

		/// <summary>
		/// 챔피언 리그 플레이어 서치
		/// </summary>
		LeaguePlayerSearch,

		/// <summary>
		/// 랭커 경기 모드 전용
		/// </summary>
		RankerMatchFightMode,

		/// <summary>
		/// 랭커 경기 모드 전용
		/// </summary>
		RankerMatchWaitMode,

		/// <summary>
		/// 복수 모드
		/// </summary>
		RevengeFightMode,
		RevengeWaitMode,

		/// <summary>
		/// GameResult comes out as 14; adding a scene above it shifts this and every later value.
		/// </summary>
		GameResult,
		GameResultLeague,
		GameResultRanking,

		ReplayResult,

		ReplayFightMode,
		ReplayWaitMode,

        SocialMatchFightMode,
        SocialmatchWaitMode,

        CoachMode,

        ShowCostumeShop,

        /// <summary>
        /// FightMode is 22 and FightMode_IntroPlayer 23; both depend on every member above.
        /// </summary>
        FightMode,
		FightMode_IntroPlayer,

		GearEnterMode,
		GearExchangeMode,
		GearManagementMode,
		GearModifyMode,
		GearOptionChangeMode,
		GearSellMode,
		GearUpgradeMode,
		GloveCombineMode,
		GloveDictionaryMode,
		GloveGachaEffectMode,
		GloveLimitUpgradeMode,
		GloveLookChangeMode,
		GloveUpgradeMode,

		InAppMode,

		LeagueUpdateMode,

		MyInfoMode,

		SelectMatchMode,

		ShopMode,
		ShopSelectMode,
		SkillCoachMode,
		SkillEnterMode,
		SkillTreeMode,

		TrainingMode,

		UserProfileMode,
		VipUpgradeMode,

		LeaderBoardMode,
		SocialMode,

		MedalShopMode,

        CharacterMode,
        OutfitMode,
        MakeupMode,

        PreGameResultMode,

        DefenseRecordMode,


        TrophyCaseMode,
        ProfileMode,

        SuperRichMode,

        PromoterMatchFightMode,

        MidnightMode,
		FriendsMode,
		ProfileMode_Mine,
		SuperrichPurchaseMode,

		PhotoMatchFightMode,
		PhotoMatchWaitMode,

		PhotoEditMode,

        ClanMainMode,
        ClanManagementMode,
        ClanDonationMode,
        ClanDonationEffectMode,

        SponsorManage,
        SponsorInfo,

		CreditMode,
		Staff,
		/// <summary>
		/// Append new scenes after HealthClubMode to keep existing numbers.
		/// </summary>
		HealthClubMode,
		MatchResultOfRegenPopup,
		RegenPopup,
    }
}
