/*
 * Shows a gym-point shop item with single and bundle buy buttons. OnCreate stores both click
 * callbacks from the intent, then SetItem fills each view only for keys the intent contains. A
 * remaining count of zero marks the item sold out: both price labels read "0" and both buttons are
 * disabled. A buy click closes the popup through OnCancel before its callback runs.
 */
using UnityEngine;
using System;

using Champion.UI;
using Champion.Util;

using Evdebex;
using Evdebex.StringTable;
using Evdebex.Xml;


public class UIShopGymPointPopup : UIPopupActivity
{
	[SerializeField] private	UITexture		itemImage;
	[SerializeField] private	UILabel				productName;//상품명
	[SerializeField] private	UILabelHelper		itemAmount;
	[SerializeField] private	UILabelHelper		purchasingLimit;
	[SerializeField] private	UIPriceItem		iconOnePrice;
	[SerializeField] private	UIPriceItem		iconTenPrice;
	[SerializeField] private	UILabelHelper		labelOnePrice;
	[SerializeField] private	UILabelHelper		labelTenPrice;
	[SerializeField] private	UILabelHelper		labelTenPcs;

	[SerializeField] private	UICustomButton	buyButton;
	[SerializeField] private	UICustomButton	bundleBuyButton;
	[SerializeField] private	UIGrid			btnGrid;

	private OnClickAction	OnBuyButton;
	private OnClickAction	OnBundleBuyButton;

	public override void OnCreate(Intent it)
	{
		// Either callback may be null, and the matching click is then ignored.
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
			// The bundle button is shown only when more than one remains: remain 1 hides it,
			// remain 5 shows it. The grid is laid out again because the visible button count may
			// have changed.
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
			// The product name arrives as a string table id and is resolved here before
			// assignment.
			productName.text = BaseStringTable.Instance.GetItem(productNameStrId);
		}
		if (it.Contains("PURCHASING_LIMIT"))
		{
			string limitString = (string)it["PURCHASING_LIMIT"];
			purchasingLimit.DoRefresh(limitString);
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

		if (it.Contains("PRICE_TYPE"))
		{
			// Each price icon needs both PRICE_TYPE and its own price key. Convert.ToInt32 accepts
			// any boxed numeric value or numeric string.
			if (it.Contains("ONE_PCS_PRICE"))
			{
				iconOnePrice.SetPrice((string)it["PRICE_TYPE"], Convert.ToInt32(it["ONE_PCS_PRICE"]));
			}
			if (it.Contains("TEN_PCS_PRICE"))
			{
				iconTenPrice.SetPrice((string)it["PRICE_TYPE"], Convert.ToInt32(it["TEN_PCS_PRICE"]));
			}
		}

		// This runs after every other key, so sold-out zeros and disabled buttons win over any
		// prices already set.
		if (isAllSoldOut)
		{
			labelOnePrice.DoRefresh("0");
			labelTenPrice.DoRefresh("0");

			bundleBuyButton.isEnabled = false;
			buyButton.isEnabled = false;
		}

	}

	public void OnClickBuyButton()
	{
		// With no callback the click does nothing and the popup stays open.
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

	public override void OnClose()
	{
		this.OnCancel();
	}
}
