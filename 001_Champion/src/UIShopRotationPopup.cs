/*
 * Shows a rotation-shop item with single and bundle buy buttons. Besides image, amount and prices,
 * it shows item type, rarity and an optional main-option row. OnCreate stores both click callbacks
 * from the intent, then SetItem fills each view only for keys present in the intent. A remaining
 * count of zero zeroes both price labels and disables both buttons. SetRarity is virtual and turns
 * the grade into both a string-table label and a style name. A buy click closes through OnCancel,
 * then runs its callback.
 */
using UnityEngine;
using System;

using Champion.UI;
using Champion.Util;

using Evdebex;
using Evdebex.StringTable;
using Evdebex.Xml;


public class UIShopRotationPopup : UIPopupActivity
{
	[SerializeField] private	UITexture		itemImage;
	[SerializeField] private	UILabelHelper	itemTypeName;
	[SerializeField] private	UILabelHelper	itemAmount;

	[SerializeField] private	UIWidgetStyleController	rarityStyle;
	[SerializeField] private	UILabelHelper			labelRarity;
	/// <summary>
	/// Composite format whose {0} receives the rarity's integer value to form a string table id.
	/// </summary>
	[SerializeField] private	string					formatRarityName;
	[SerializeField] private	UILabelHelper			productName;
	[SerializeField] private	UILabelHelper			optionName;
	[SerializeField] private	UILabelHelper			purchasingLimit;
	[SerializeField] private	UIPriceItem				iconOnePrice;
	[SerializeField] private	UIPriceItem				iconTenPrice;
	[SerializeField] private	UILabelHelper			labelOnePrice;
	[SerializeField] private	UILabelHelper			labelTenPrice;
	[SerializeField] private	UILabelHelper			labelTenPcs;
	
	[SerializeField] private	UICustomButton			buyButton;
	[SerializeField] private	UICustomButton			bundleBuyButton;
	[SerializeField] private	UIGrid					btnGrid;

	private OnClickAction	OnBuyButton;
	private OnClickAction	OnBundleBuyButton;

	public override void OnCreate(Intent it)
	{
		this.OnBuyButton = (OnClickAction)(it["BUY_BUTTON"]);
		this.OnBundleBuyButton = (OnClickAction)(it["BUNDLE_BUY_BUTTON"]);
		
		SetItem(it);
	}

	private void SetItem(Intent it)
	{
		bool isAllSoldOut = false;

		if (it.Contains("TEXTURE_NAME"))
		{
			string textureName = (string)it["TEXTURE_NAME"];
			itemImage.SetTexture(textureName);
		}
        
		if (it.Contains("REMAIN_VALUE"))
		{
			int remain = (int)it["REMAIN_VALUE"];
			// Bundle buying is offered only when more than one unit remains; the grid repositions
			// after the button count changes.
			bundleBuyButton.gameObject.SetActive(1 < remain);
			btnGrid.Reposition();

			if (remain == 0)
			{
				isAllSoldOut = true;
			}
		}
		if (it.Contains("PRODUCT_NAME"))
		{
			string productNameStrId = (string)it["PRODUCT_NAME"];
			// The value is handed to the label helper as given, without a string table lookup
			// here.
			productName.DoRefresh(productNameStrId);
		}
		// Without both keys, the option row is left as it was. Otherwise a NONE option type hides
		// it, and other types show it only when both strings are non-empty.
		if (it.Contains("OPTION_NAME") && it.Contains("OPTION_VALUE"))
		{
			var optionType = (Evdebex.GameItem.MainOptionType)it["OPTION_TYPE"];
			if (optionType == Evdebex.GameItem.MainOptionType.NONE)
			{
				optionName.gameObject.SetActive(false);
			}
			else
			{
				string strOptionName = (string)it["OPTION_NAME"];
				string strOptionValue = (string)it["OPTION_VALUE"];

				if (string.IsNullOrEmpty(strOptionName) || string.IsNullOrEmpty(strOptionValue))
				{
					optionName.gameObject.SetActive(false);
				}
				else
				{
					optionName.gameObject.SetActive(true);
					optionName.DoRefresh(strOptionName, strOptionValue);
				}
			}
		}
		if (it.Contains("PURCHASING_LIMIT"))
		{
			string limitString = (string)it["PURCHASING_LIMIT"];
			purchasingLimit.DoRefresh(limitString);
		}

		if (it.Contains("ITEM_TYPE_NAME"))
		{
			string itemTypeNameStrId = (string)it["ITEM_TYPE_NAME"];
			itemTypeName.DoRefresh(itemTypeNameStrId);
		}

		if (it.Contains("ITEM_GRADE"))
		{
			var rarity = (Evdebex.GameItem.Rarity)it["ITEM_GRADE"];
			SetRarity(rarity);
		}

		// PRICE_TYPE is required for either price icon. Each icon also needs its own price key.
		if (it.Contains("PRICE_TYPE"))
		{
			if (it.Contains("ONE_PCS_PRICE"))
			{
				iconOnePrice.SetPrice((string)it["PRICE_TYPE"], Convert.ToInt32(it["ONE_PCS_PRICE"]));
			}
			if (it.Contains("TEN_PCS_PRICE"))
			{
				iconTenPrice.SetPrice((string)it["PRICE_TYPE"], Convert.ToInt32(it["TEN_PCS_PRICE"]));
			}
		}

		if (it.Contains("ITEM_VALUE"))
		{
			itemAmount.DoRefresh(it["ITEM_VALUE"]);
		}
		if (it.Contains("TEN_PCS_STRING"))
		{
			string tenPcsString = (string)it["TEN_PCS_STRING"];
			labelTenPcs.DoRefresh(tenPcsString);
		}

		// Applied last, so it overrides the prices and button states set above.
		if (isAllSoldOut)
		{
			labelOnePrice.DoRefresh("0");
			labelTenPrice.DoRefresh("0");

			bundleBuyButton.isEnabled = false;
			buyButton.isEnabled = false;
		}
	}

	/// <summary>
	/// The label text comes from the formatted id. With a format "R_{0}" and a rarity whose value
	/// is 3, the lookup id is "R_3". The style uses the controller default for NONE and otherwise
	/// the enum's name, so a style should exist for each rarity name. Either part is skipped when
	/// its view is unassigned.
	/// </summary>
	protected virtual void SetRarity(Evdebex.GameItem.Rarity rarity)
	{
		if (labelRarity != null)
		{
			string tableStrId = string.Format(formatRarityName, (int)rarity);
			string rarityName = BaseStringTable.Instance.GetItem(tableStrId);

			labelRarity.DoRefresh(rarityName);
		}

		if (rarityStyle != null)
		{
			string rarityStyleName = rarityStyle.DefaultStyleName;
			if (rarity != Evdebex.GameItem.Rarity.NONE)
			{
				rarityStyleName = EnumUtil<Evdebex.GameItem.Rarity>.Instance.GetEnumString(rarity);
			}

			rarityStyle.Select(rarityStyleName);
		}
	}

	public void OnClickBuyButton()
	{
		// With no callback the click is ignored and the popup stays open.
		if (this.OnBuyButton != null)
		{
			this.OnClose();
			this.OnBuyButton();
		}
	}

	public void OnClickBundleBuyButton()
	{
		if (this.OnBundleBuyButton != null)
		{
			this.OnClose();
			this.OnBundleBuyButton();
		}
	}

	/// <summary>
	/// Closing here goes through OnCancel; the buy handlers call this before their callbacks.
	/// </summary>
	public override void OnClose()
	{
		this.OnCancel();
	}
}
