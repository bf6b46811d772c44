/*
 * Shop slot for a subscription product, where sold out follows ShopService.IsSubscriptionExpired
 * for the slot id. While sold out it hides the name and description and shows the time left until
 * ShopService's expiry date. Otherwise it shows them and hides the timer. UpdateTime refreshes
 * that countdown and leaves the sold-out state once the service check turns false.
 */
using System;
using Champion.UI;
using Evdebex.Shop;
using TelteRex;
using Evdebex.Xml;
using TelteRex.Util;
using UnityEngine;

public class UIShopProductSubscription : UIShopProductBase
{
	[SerializeField]
	UILocalizeTexture localizeTexture;
	[SerializeField]
	UILabelHelper itemDesc;
	[SerializeField]
	UILabelHelper itemName;

	[SerializeField]
	UILabelHelper remainTime;
	[SerializeField]
	GameObject remainTimeObject;

	protected override bool IsSoldOut(int id)
	{
		return ShopService.IsSubscriptionExpired(id);
	}
	
	protected override void RefreshSlotUI()
    {
		SubScriptionProductData data = ShopPurchaseTable.Instance.GetPurchaseData(id) as SubScriptionProductData;
		if(data != null)
		{
			productInfo.SetProductInfo(data);
			SetSubScriptionUI(data);
		}
    }

	void SetSubScriptionUI(SubScriptionProductData data)
	{
		if(_isSoldOut)
		{
			itemDesc.gameObject.SetActive(false);
			itemName.gameObject.SetActive(false);

			// The remaining time is the expiry date minus the current UTC time, formatted by the
			// ToString(2) extension.
			TimeSpan time = ShopService.GetSubscriptionExpiredDate(id) - CommonUtil.UTCNow;
			remainTime.DoRefresh(time.ToString(2));
			if (remainTimeObject != null)
			{
				remainTimeObject.SetActive(true);
			}
		}
		else
		{
			SetLabel(itemDesc, data.SubDesc);
			SetLabel(itemName, data.Name);
			if (remainTimeObject != null)
			{
				remainTimeObject.SetActive(false);
			}
		}
		
		// Products without Limit never show the timer, even while sold out.
		if(!data.Limit)
		{
			remainTimeObject.SetActive(false);
		}

		localizeTexture.Set(data.Image);
		SetPrice(data);
	}

	public override void UpdateTime()
	{
		// Only sold-out slots tick. When the service check turns false, the slot leaves the
		// sold-out state and hides the timer.
		if (!_isSoldOut)
		{
			return;
		}

		if(remainTime != null)
		{
			if(IsSoldOut(id))
			{
				TimeSpan time = ShopService.GetSubscriptionExpiredDate(id) - CommonUtil.UTCNow;
				remainTime.DoRefresh(time.ToString(2));
			}
			else
			{
				SoldOut(false);
				if (remainTimeObject != null)
				{
					remainTimeObject.SetActive(false);
				}
			}
		}
	}
}
