/*
 * Shop slot for a gym point product with a purchase limit and a price that depends on how many
 * have been bought. RefreshSlotUI caches the GympointProduct row in gymPointdata, which
 * SetOtherUI, BuyGymPoint and GetProductCount read, so a refresh must run before a purchase. A buy
 * opens a popup offering one unit or the remaining bundle. Either path checks currency and sends a
 * purchase request, and the response replaces shopProductData from the GYMPOINT list and redraws.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Champion.UI;
using Evdebex;
using Evdebex.Shop;
using Evdebex.Xml;
using Evdebex.Common;
using Evdebex.GameItem;
using TelteRex;

using Evdebex.GympointProduct;

public class UIShopProductGymPoint : UIShopProductBase
{
	[SerializeField]
	UILabelHelper itemName;
	[SerializeField]
	UILabelHelper itemDesc;
	[SerializeField]
    UILabelHelper itemAmount;
	[SerializeField]
	UILabel subDesc;
	[SerializeField]
	UILabel notice;
	[SerializeField]
	GameObject noticeObject;
	[SerializeField]
	UISprite bg;

	[SerializeField]
	UICustomButton button;

	[SerializeField]
	GameObject objRemainTime;
	[SerializeField]
	UIRemainTime remainTime;

	[SerializeField]
	UILabelHelper labelLimit;

	GympointProduct gymPointdata;

	protected override void RefreshSlotUI()
  {
		gymPointdata = ShopPurchaseTable.Instance.GetPurchaseData(id) as GympointProduct;
		if(gymPointdata != null)
		{
			productInfo.SetProductInfo(gymPointdata);
			SetOtherUI(gymPointdata);
		}
  }

	void SetOtherUI(GympointProduct data)
	{
		itemTexture.SetTexture(data.Icon);
		SetLabel(itemDesc, data.descID);
		SetLabel(itemName, data.Name);
		itemAmount.DoRefresh(data.ItemCount);
		SetLabel(subDesc, data.SubDesc);
		SetNotice(notice, noticeObject, data.Notice);
		SetBackGround(bg, data.BG);

		int buyMaxCount = gymPointdata.BuyCount;
		int nextPrice = CommonLogicFunc.GetGymPointPrice(gymPointdata.priceAmount, shopProductData.buyCount, 1);
		// Remaining purchases, clamped at zero. For example, BuyCount 5 with buyCount 3 gives 2,
		// and buyCount 6 gives 0.
		int remainCount = Mathf.Max(0, buyMaxCount - shopProductData.buyCount);

		labelLimit.DoRefresh(remainCount);

		// At zero the slot shows sold out and activates the remaining-time object, which is set
		// from the product's expiry date.
		SoldOut(remainCount == 0);

		remainTime.Set(shopProductData.expireddate);
		objRemainTime.SetActive(remainCount <= 0);

		SetPrice("C", nextPrice);
	}

	public void OnClickBuyGymPoint()
	{
        UIPopupShortcut.ShowGymPointPopup(shopProductData, OnClickPopupBuyGymPoint, OnClickPopupBuyBundleGymPoint);
	}

	public void OnClickPopupBuyGymPoint()
	{
		BuyGymPoint();
	}

	public void OnClickPopupBuyBundleGymPoint()
	{
		BuyGymPoint(true);
	}

	void BuyGymPoint(bool package = false)
	{
		int count = GetProductCount(package);
		// The purchase path runs only for products absent from the in-app purchase table;
		// otherwise the method does nothing.
		bool exist = BaseTable<int, InAppPurchaseData, InAppPurchaseContainer, InAppPurchaseTable>.Instance.Exists(shopProductData.productId);

		if(!exist)
		{
			int buyMaxCount = gymPointdata.BuyCount;
			int price = CommonLogicFunc.GetGymPointPrice(gymPointdata.priceAmount, shopProductData.buyCount, 1);
			int remainCount = Mathf.Max(0, buyMaxCount - shopProductData.buyCount);
			// The bundle price covers all remaining units starting from the current buy count, and
			// it is charged when package is true.
			int packagePrice = CommonLogicFunc.GetGymPointPrice(gymPointdata.priceAmount, shopProductData.buyCount, remainCount);

			
			bool result = UIPopupShortcut.CheckMoney((long)(package ? packagePrice : price), productInfo.IsCash() );
			if(!result)
			{
				UIPopupShortcut.ShowNotEnoughResource(productInfo.IsCash(), ()=>
				{
					if(productInfo.IsCash())
					{
						OnScrollToCategory(ShopCategory.CASH);
					}
					else
					{
						OnScrollToCategory(ShopCategory.Jjyang);
					}
				});
				return;
			}

			ShopService.RequestPurchaseShopProduct(shopProductData.productId, OnRequestBuyGymPoint, 0, count);
		}
	}

	void OnRequestBuyGymPoint(MaldivesResult result, DateTime expiredDateTime, List<RotationProductData> rotation = null)
	{
		List<ShopProductData> shopProductList = ShopService.GetShopProductList(ShopCategory.GYMPOINT);

		// Swaps in the matching list entry so that buyCount reflects the server result; if no
		// entry matches, the old one stays.
		for(int i = 0; i < shopProductList.Count; ++i)
		{
			if(shopProductData.productId == shopProductList[i].productId)
			{
				shopProductData = shopProductList[i];
			}
		}

		RefreshSlotUI();
	}

    protected override int GetProductCount(bool gymPackage = false)
    {
		int buyMaxCount = gymPointdata.BuyCount;
		if(gymPackage)
		{
			// The bundle count is every remaining purchase, for example max 5 and 3 bought give 2.
			return buyMaxCount - shopProductData.buyCount;
		}

		return 1;
    }
}
