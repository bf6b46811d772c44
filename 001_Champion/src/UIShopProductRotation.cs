/*
 * Shop slot for a rotation product: an item sold under a buy limit, with a price based on the buy
 * count. RefreshSlotUI loads the RotationProductData into productInfo and into the nested
 * RotationProductInfo struct, which caches counts, names, grade and category for the detail popup,
 * the sold-out check and the bundle count. SetRotationUI then draws level, grade text, rarity
 * style, icon, sold-out state and price. Init resets the struct so that values from a previous
 * product do not remain.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Champion.UI;
using Evdebex;
using Evdebex.GameItem;
using Evdebex.Shop;
using Evdebex.Common;
using Evdebex.Xml;
using Evdebex.StringTable;



public class UIShopProductRotation : UIShopProductBase
{
    /// <summary>
    /// Snapshot of one rotation product passed to the detail popup. Because it is a struct, calling
    /// SetRotationProductData on the rotationProductInfo field updates that field in place.
    /// </summary>
    public struct RotationProductInfo
    {
        public int productBuyCount;
		public int productBuyCountMax;
		public string productImage;
        public string productItemName;
        public GameItemCategory itemCategory;
        public string productOptionName;
        public string productOptionValue;
        public string productTypeName;
        public Rarity productGrade;
        public MainOptionType gloveType;
		public string productPriceTypeName;
		public int productValue;

		#region presenter

		public void SetRotationProductData(RotationProductData data)
		{
			productBuyCount = data.buyCount;
			productBuyCountMax = data.limitCount;

			// The buy counts are always set. When the item is missing, every other field,
			// including price type and value, keeps its previous value.
			GameItemData gameItemData = GameItemTable.Instance.GetItemData(data.itemID);
			if(gameItemData == null)
			{
				return;
			}

			productImage = gameItemData.iconName;
			productItemName = BaseTable<LangId, System.Collections.Generic.Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(gameItemData.nameID);
			itemCategory = gameItemData.category;
			// Gear items take option name and value from their Gear option group, plus type name,
			// rarity and glove type. Materials take only type name and rarity.
			if(gameItemData.category == GameItemCategory.Warehouse)
			{
				GearItemData details = gameItemData as GearItemData;
				GearOption option = GearOptionTable.FindOption(details, GearOptionGroupType.Gear);

				if(option != null)
				{
					productOptionName = GearOptionTable.GetOptionName(option.Type, option.Param);
					productOptionValue = GearOptionTable.GetOptionValueString(option.ID, 1);
				}

				productTypeName = BaseTable<LangId, System.Collections.Generic.Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(details.mainOptionTypeString);
				productGrade = (Rarity)details.rarity;
				gloveType = details.mainOptionType;
			}
			else if(gameItemData.category == GameItemCategory.MATERIAL)
			{
				GearMaterialData details = gameItemData as GearMaterialData;
				productTypeName = BaseTable<LangId, System.Collections.Generic.Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(details.MaterialTypeDesc);
				productGrade = details.Rarity;
			}

			productPriceTypeName = data.priceType;
			productValue = data.value;
		}
		
		public bool IsSoldOut()
		{
			// Sold out when no purchases remain: max 3 with 3 bought gives true, and so does a max
			// of 0.
			return productBuyCountMax - productBuyCount <= 0 ? true : false;
		}
		#endregion presenter
    }

	[SerializeField]
	UILabelHelper itemLv;
	[SerializeField]
	UILabelHelper itemTextGrade;
	[SerializeField]
	UIWidgetStyleController rarityStyle;
	[SerializeField]
	UILabelHelper labelRarity;
	[SerializeField]
	UILabelHelper itemAmount;
	[SerializeField]
	string formatRarityName;

	#region message

	RotationProductInfo rotationProductInfo = new RotationProductInfo();
	#endregion message

	protected override int GetProductCount(bool rotationPackage = false)
	{
		if(rotationPackage)
		{
			// Bundle buys take every remaining purchase, for example max 5 with 2 bought gives 3.
			// Single buys defer to the base count.
			return rotationProductInfo.productBuyCountMax - rotationProductInfo.productBuyCount;
		}

		return base.GetProductCount(rotationPackage);
	}
		
	protected override bool Init(int id, ShopCategory category)
    {
		rotationProductInfo = new RotationProductInfo();

        return base.Init(id, category);
    }

	protected override void RefreshSlotUI()
    {
		RotationProductData data = ShopPurchaseTable.Instance.GetPurchaseData(id) as RotationProductData;
		if(data != null)
		{
			productInfo.SetProductInfo(data);
			rotationProductInfo.SetRotationProductData(data);
			SetRotationUI(data);
		}
    }

	protected virtual void SetRarity(Rarity rarity)
	{
		if (labelRarity != null)
		{
			// formatRarityName receives the rarity's integer value as {0}, and the result is used
			// as a string table key.
			string format = string.Format(formatRarityName, (int)rarity);
			string name = StringTable.Instance.GetItem(format);
			labelRarity.DoRefresh(name);
		}

		if (rarityStyle != null)
		{
			// NONE keeps the controller's default style; any other rarity selects the style named
			// after its enum string.
			string stateName = rarityStyle.DefaultStyleName;
			if (rarity != Rarity.NONE)
			{
				stateName = EnumUtil<Rarity>.Instance.GetEnumString(rarity);
			}
			rarityStyle.Select(stateName);
		}
	}

	void SetRotationUI(RotationProductData data)
	{
		GameItemData gameItemData = GameItemTable.Instance.GetItemData(data.itemID);
		if(gameItemData == null)
		{
			return;
		}

		Rarity rarity = Rarity.NONE;
		if(gameItemData.category == GameItemCategory.Warehouse)
		{
			GearItemData gearItemData = gameItemData as GearItemData;
			SetLabelText(itemLv, "1");
			SetLabel(itemTextGrade, gearItemData.mainOptionTypeString);
			rarity = (Rarity)gearItemData.rarity;
		}
		else if(gameItemData.category == GameItemCategory.MATERIAL)
		{
			GearMaterialData gearItemData = gameItemData as GearMaterialData;
			// Materials hide the level label, while gear shows a fixed level of 1.
			NGUITools.SetActive(itemLv.gameObject, false);
			SetLabel(itemTextGrade, gearItemData.MaterialTypeDesc);
			rarity = gearItemData.Rarity;
		}
		else
		{
			SetLabel(itemTextGrade, string.Empty);
		}

		SetRarity(rarity);

		if(itemTexture != null && gameItemData != null)
		{
			itemTexture.Set(gameItemData);
		}
		ShowSoldOut(rotationProductInfo.IsSoldOut());

		// 가격		
		int price = CommonLogicFunc.GetRotationPrice(productInfo.price, rotationProductInfo.productBuyCount, 1);
		// The amount is the one-unit price from the current buy count computed above. The price
		// type is read from the purchase row for data.productID.
		ShopBaseData currData = ShopPurchaseTable.Instance.GetPurchaseData(data.productID);
		SetPrice(currData.priceType, price);	

		itemAmount.DoRefresh(data.value);		
	}

	public void OnClickRotationItem()
	{
		UIPopupShortcut.ShowRotationItem(productInfo, rotationProductInfo, OnClickBuyItem, OnPopupBundleBuyButton);
	}

	public void OnPopupBundleBuyButton()
	{
		BuyItem(true);
	}

    /// <summary>
    /// Follows the category cached by the last SetRotationProductData, which Init resets.
    /// </summary>
    protected override bool IsGearItem()
    {
        return rotationProductInfo.itemCategory == GameItemCategory.Warehouse;
    }
}
