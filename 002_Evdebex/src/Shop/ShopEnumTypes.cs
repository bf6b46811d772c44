/*
 * Shop categories, staff options and purchase kinds, CRM categories and conditions, and
 * IPurchasable, which exposes a read-write product id, a string price type and an integer price
 * amount.
 */
using System.Xml.Serialization;

namespace Evdebex.Shop
{
	public enum ShopCategory
	{
		/// <summary>
		/// Only ROTATION carries XmlEnum, but XmlSerializer writes every member by its name anyway.
		/// ROTATION = 0 is the default.
		/// </summary>
		[XmlEnum] ROTATION = 0,
		CRM,
		BOX,
		OTHER,
		GOLD,
		CASH,
		SUBSCRIPTION,
		CRMEVENT,
        COSTUMEBOX,
        STAFF,
        NONSHOP,
        GYMPOINT,
        EVENT,
        Item,
        Jjyang,
        Costume,
        Equipment,
        FirstPurchase,
        FreeCash,
        HardCurrency,
        MarlboroPack,
        None,
        SALE,
        SPEND_MONEY,
        SoftCurrency,
	}

	public enum StaffOptionType
	{
		IncreaseDefenceEvasion = 0,
		LeagueSearchFree = 1,
		EnergyBarFree = 2,
		HyperBoostFree = 3,
		SponsorActiveEasy = 4,
		IncreaseTireEffect = 5,
		IncreaseUpgradeEffect = 6,
		energybar = 7,
		hyperboost = 8,
		EnforceExpUP = 9,
		MATCH_SEARCH_COST_0 = 10,
		VipEasy = 11,
		timer = 12,
		DEFENSE_EVASION = 13,
		LOBBY_VIP_CHANCE_AID = 14,
		WEIGHT_GLOVE = 15,
	}

	public enum StaffPurchaseCategory
	{
		Hire = 0,
		Unlock = 1,
		BonusHire = 2,
		Bonus = 3,
	}

	public interface IPurchasable
	{
		int productID { get; set; }
		string priceType { get; set; }
		int priceAmount { get; set; }
	}

	public enum CRMCategory
	{
		DefaultType = 0,
		SelectType = 1,
		EventType = 2,
		NormalizationType = 3,
		Event = 4,
		Select = 5,
		SubItem = 6,
	}

	public enum CRMConditionCategory
	{
		Trophy = 0,
		Defeat,
		GloveUpgrade,
		ArmorUpgrade,
		NotConnected,
		/// <summary>
		/// None is 5, so a zeroed field reads as Trophy, not None.
		/// </summary>
		None,
		TutorialEnd,
		AchievementComplete,
		BuyProduct,
		ResetTutorialEnd,
		Division_MaxRairty,
		ArcadeDefeat,
	}
}
