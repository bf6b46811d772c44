/*
 * Shows the price of the current market's weekly-subscription item and starts either its purchase
 * or the withdrawal screen. OnCreate picks the item, and the purchase path later reuses it.
 */
using UnityEngine;
using System.Collections.Generic;
using Champion.Util;
using Evdebex.Bill;
using Evdebex.GameItem;
using TelteRex;
using Evdebex.Xml;

public class UISingleSubscriptionPopup : UIPopupActivity 
{
	[SerializeField] private UILabel _priceLabel = null;

	private InAppItemData _inAppItemData = null;

	#region Activity & Life cycles
	public override void OnCreate(Intent it)
	{
		// The first entry that matches both the market and the weekly-subscription type is kept,
		// so table order decides among several matches.
		foreach (KeyValuePair<KeyValuePair<string, int>, InAppItemData> pair in InAppItemTable.Items) 
		{
			if(Configuration.Market == pair.Value.MarketType)
			{
				if(pair.Value.GoodsType == eIAPGoodsType.WEEKLY_SUBSCRIPTION)
				{
					_inAppItemData = pair.Value;
					break;
				}
			}
		}

		BillGoodsInfo billInfo = MaldivesPurchase.Find (_inAppItemData.productID);	
		// A product that the billing lookup does not find shows "[ERROR]" instead of a price.
		_priceLabel.text = (null == billInfo)? "[ERROR]":  MaldivesPurchase.GetPrice( billInfo );
	}

	public override void OnClose()
	{

	}
	#endregion

	#region ButtonCallback
	public void  OnPurchase()
	{
		// RequestBuyItem is passed to the guest-user check as a callback; when the check returns
		// false, the purchase is requested at once.
		if(UIPopupShortcut.CheckBuyItemForGuestUser(RequestBuyItem) == false)
			RequestBuyItem();
	}

	void RequestBuyItem()
	{
		var itemData = InAppItemTable.Instance.GetItemData(_inAppItemData.productID, _inAppItemData.productNo);
		if (itemData != null)
		{
			MonoSingleton<GameItemManager>.instance.BuyItem(itemData, ()=>
			{
				OnCancel();
			});
		}
	}

	public void OnWithdrawal()
	{
		MonoSingleton<NorveVan.NorveVanClient>.instance.OpenWithdraw ();
	}
	#endregion
}
