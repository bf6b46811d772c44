/*
 * Shows a confirmation popup before a spend. OnCreate reads the reaffirm type, resource type and
 * cost from the intent and picks one of two layouts: the hpRecovery layout or the common one. It
 * then fills the labels through one of three init methods, chosen by the type. Label text comes
 * from the string table under keys built from enum names, so each type needs matching
 * Popup_{type}ExpenseReconfirm entries. OnOK checks the player's balance only for diamond or gold
 * costs, and goes on to the base handler only when that check passes.
 */
using System;
using System.Collections.Generic;
using Evdebex;
using Evdebex.GameCustomData;
using Evdebex.GameItem;
using Evdebex.Xml;
using UnityEngine;
using StringTable = Evdebex.StringTable;

public class UICommonReaffirmedPopup : UIPopupActivity
{
	[SerializeField]
	private GameObject common;

	[SerializeField]
	private GameObject hpRecovery;

	[SerializeField]
	private GameObject leftChageUI;

	[SerializeField]
	private UILabel title;

	[SerializeField]
	private UILabel desc;

	[SerializeField]
	private UILabel amount;

	[SerializeField]
	private UILabel hpRecoveryDesc;

	[SerializeField]
	private UILabel leftChageDesc;

	/// <summary>
	/// ReaffirmedType, ResourceType and cost are read from the intent in OnCreate and keep their
	/// defaults when a key is absent, so cost stays 0. OnOK reuses ResourceType and cost for its
	/// balance check.
	/// </summary>
	protected eReaffirmedType ReaffirmedType;

	protected eResourceType ResourceType;

	protected int cost;

	public override void OnCreate(Intent it)
	{
		// The tutorial event is sent only when the manager exists and a tutorial is running.
		if (MonoSingleton<TutorialManager>.available && MonoSingleton<TutorialManager>.instance.isTutorial)
		{
			MonoSingleton<TutorialManager>.instance.SendEvent("EnterReaffirmedPopup");
		}
		SetOnOK(it);
		SetOnCancel(it);
		if (it.Contains("ReaffirmedType"))
		{
			ReaffirmedType = (eReaffirmedType)it["ReaffirmedType"];
		}
		if (it.Contains("ResourceType"))
		{
			ResourceType = (eResourceType)it["ResourceType"];
		}
		if (it.Contains("COST"))
		{
			cost = (int)it["COST"];
		}
		// HpRecovery and Rage share the hpRecovery layout. common is shown exactly when hpRecovery
		// is hidden, so one of the two layouts is always active.
		hpRecovery.SetActive(ReaffirmedType == eReaffirmedType.HpRecovery || ReaffirmedType == eReaffirmedType.Rage);
		common.SetActive(!hpRecovery.activeSelf);
		// The branch repeats the layout test so that labels are filled in the visible panel.
		// RankMatchPointCharge uses the common layout plus the remaining-count panel.
		if (ReaffirmedType == eReaffirmedType.HpRecovery || ReaffirmedType == eReaffirmedType.Rage)
		{
			InitHpRecoveryUI(it);
		}
		else if (ReaffirmedType == eReaffirmedType.RankMatchPointCharge)
		{
			InitRankMatchPointCharge(it);
		}
		else
		{
			InitOtherUI(it);
		}
	}

	/// <summary>
	/// Fills the common layout from a shop product rather than from the intent cost. PRODUCT_ID
	/// must be in the intent or the cast throws.
	/// </summary>
	private void InitRankMatchPointCharge(Intent it)
	{
		leftChageUI.SetActive(true);
		int prodId = (int)it["PRODUCT_ID"];
		ShopItemData itemData = BaseTable<int, ShopItemData, ShopItemContainer, ShopItemTable>.Instance.Get(prodId);
		int rankerMatchPointUseMax = BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetRankerMatchPointUseMax();
		// Remaining purchases are the table maximum minus the player's use count. For example, a
		// maximum of 5 with 2 used gives 3.
		int remainCount = rankerMatchPointUseMax - MonoSingleton<PCDataManager>.instance.RankerMatchUseCount;
		string titleKey = "Popup_RankerMatchChanceRecharge_Title";
		string descKey = "Popup_RankerMatchChanceRecharge_Desc";
		string remainKey = "Popup_RankerMatchChanceRecharge_RemainderPurchaseCount";
		title.text = BaseTable<StringTable.LangId, Dictionary<string, string>, StringTable.StringContainer, StringTable.StringTable>.Instance.GetItem(titleKey);
		desc.text = BaseTable<StringTable.LangId, Dictionary<string, string>, StringTable.StringContainer, StringTable.StringTable>.Instance.Format(descKey, new object[1] { itemData.itemCount.ToString(StringTableExtension.NumberFormat) });
		// The cost key is chosen by the resource enum name, for example
		// Popup_GoodsPurchaseGuide_Cost_Diamond, and takes the product price as its argument.
		amount.text = BaseTable<StringTable.LangId, Dictionary<string, string>, StringTable.StringContainer, StringTable.StringTable>.Instance.Format($"Popup_GoodsPurchaseGuide_Cost_{ResourceType}", new object[1] { itemData.priceAmount.ToString(StringTableExtension.NumberFormat) });
		leftChageDesc.text = BaseTable<StringTable.LangId, Dictionary<string, string>, StringTable.StringContainer, StringTable.StringTable>.Instance.Format(remainKey, remainCount);
	}

	/// <summary>
	/// Only title and hpRecoveryDesc are set, because the common labels are hidden. Keys follow the
	/// type name, for example Popup_RageExpenseReconfirm_Title.
	/// </summary>
	private void InitHpRecoveryUI(Intent it)
	{
		title.text = BaseTable<StringTable.LangId, Dictionary<string, string>, StringTable.StringContainer, StringTable.StringTable>.Instance.GetItem($"Popup_{ReaffirmedType.ToString()}ExpenseReconfirm_Title");
		hpRecoveryDesc.text = BaseTable<StringTable.LangId, Dictionary<string, string>, StringTable.StringContainer, StringTable.StringTable>.Instance.GetItem($"Popup_{ReaffirmedType.ToString()}ExpenseReconfirm_Desc");
	}

	/// <summary>
	/// Uses the same title and description keys as the hp layout. The cost from the intent is
	/// formatted with plain ToString rather than the table number format.
	/// </summary>
	private void InitOtherUI(Intent it)
	{
		title.text = BaseTable<StringTable.LangId, Dictionary<string, string>, StringTable.StringContainer, StringTable.StringTable>.Instance.GetItem($"Popup_{ReaffirmedType.ToString()}ExpenseReconfirm_Title");
		desc.text = BaseTable<StringTable.LangId, Dictionary<string, string>, StringTable.StringContainer, StringTable.StringTable>.Instance.GetItem($"Popup_{ReaffirmedType.ToString()}ExpenseReconfirm_Desc");
		amount.text = BaseTable<StringTable.LangId, Dictionary<string, string>, StringTable.StringContainer, StringTable.StringTable>.Instance.Format($"Popup_GoodsPurchaseGuide_Cost_{ResourceType}", new object[1] { cost.ToString() });
	}

	/// <summary>
	/// The price code "T" maps to a fixed glove-point icon, and any other code goes through
	/// GetPriceIconName.
	/// </summary>
	private void UpdatePriceIcon(string priceType)
	{
		string iconName = string.Empty;
		if (priceType == "T")
		{
			iconName = "TCH_CommonGUI_ico_GlovePiont";
		}
		else
		{
			iconName = priceType.GetPriceIconName();
		}
	}

	/// <summary>
	/// Resource types without a case leave the name empty, and the texture is then left unchanged.
	/// </summary>
	private void SetRewardTexture(UITexture texture, eResourceType type)
	{
		string textureName = string.Empty;
		switch (type)
		{
		case eResourceType.Chilli:
			textureName = "TCH_CommonGUI_img_RewardChilli";
			break;
		case eResourceType.Chocobar:
			textureName = "TCH_CommonGUI_img_RewardChocobar1";
			break;
		case eResourceType.Diamond:
			textureName = "TCH_CommonGUI_img_RewardDiamond1";
			break;
		case eResourceType.Energe:
			textureName = "TCH_CommonGUI_img_RewardEnerge";
			break;
		case eResourceType.GlobePoint:
			textureName = "TCH_CommonGUI_img_RewardGlobePoint";
			break;
		case eResourceType.Gold:
			textureName = "TCH_CommonGUI_img_RewardGold";
			break;
		case eResourceType.Drink:
			textureName = "TCH_CommonGUI_img_RewardClanDrink";
			break;
		}
		if (!string.IsNullOrEmpty(textureName))
		{
			texture.mainTexture = textureName.LoadRewardTexture();
		}
	}

	/// <summary>
	/// When the balance check fails, base.OnOK is not called and the base OK handling is skipped.
	/// </summary>
	public override void OnOK()
	{
		bool isEnough = true;
		if (ResourceType == eResourceType.Diamond || ResourceType == eResourceType.Gold)
		{
			bool isDiamond = ResourceType == eResourceType.Diamond;
			// CheckMoney receives the cost and whether the currency is diamonds rather than gold.
			isEnough = UIPopupShortcut.CheckMoney(cost, isDiamond);
		}
		if (isEnough)
		{
			base.OnOK();
		}
	}

	public override void OnClose()
	{
	}
}
