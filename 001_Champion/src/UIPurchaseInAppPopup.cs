/*
 * Confirms an in-app purchase: OnCreate reads the item from the intent and fills the price area in
 * one of two ways, and OnOK sends the buy request. Billing products show the store's formatted
 * price in the currency label and hide the price icon and amount. Other items are looked up in the
 * shop table and show a price icon plus a numeric amount, with the currency label hidden.
 */
using System;
using Evdebex.Bill;
using Evdebex.GameItem;
using UnityEngine;
using TelteRex;

public class UIPurchaseInAppPopup : UIPopupActivity
{
	public UILabelHelper labelDesc;
	public UISprite spritePriceType;
	public UILabelHelper labelPriceAmount;
	public UILabelHelper labelCurrency;

	/// <summary>
	/// Stays null unless the intent carries FRIEND, and is passed to the purchase request as it is.
	/// </summary>
	protected long? friendMemberIdx;
	protected InAppItemData itemData;
	protected GameItemManager.PurchaseCallback purchaseCallback;
	
	public override void OnCreate (Intent it)
	{
		itemData = it ["ITEM_DATA"] as InAppItemData;
		if (it.Contains ("FRIEND"))
			friendMemberIdx = (long)it ["FRIEND"];
		if (labelDesc != null)
			labelDesc.DoRefresh (MarlboroExtension.GetDisplayName (itemData));
		if (itemData.isBill) {
			var product = MaldivesPurchase.Find (itemData.productID);
			UpdateItemData (product);
		} else {
			// Non-billing product IDs must parse as integers, because that integer is the shop
			// table key.
			ShopItemData shopData = GameItemTable.Instance.GetShopItemData (int.Parse (itemData.productID));
			UpdateItemData (shopData);
		}
		
		if (it.Contains ("PURCHASE_CALLBACK"))
			purchaseCallback = (GameItemManager.PurchaseCallback)it ["PURCHASE_CALLBACK"];
	}

	private void UpdateItemData (Evdebex.Bill.BillGoodsInfo product)
	{
		if (product == null)
			return;
		if (spritePriceType != null)
			NGUITools.SetActive (spritePriceType.cachedGameObject, false);
		if (labelPriceAmount != null)
			NGUITools.SetActive (labelPriceAmount.gameObject, false);
		if (labelCurrency != null) {
			NGUITools.SetActive (labelCurrency.gameObject, true);

			string costString = MaldivesPurchase.GetPrice (product);
			labelCurrency.DoRefresh (costString);
		}
	}
	
	private void UpdateItemData (ShopItemData shopData)
	{
		if (shopData == null)
			return;
		if (spritePriceType != null) {
			NGUITools.SetActive (spritePriceType.cachedGameObject, true);
			spritePriceType.spriteName = MarlboroExtension.GetPriceIconName (shopData);
			spritePriceType.ResetAspectRatio ();
		}
		if (labelPriceAmount != null) {
			NGUITools.SetActive (labelPriceAmount.gameObject, true);
			labelPriceAmount.DoRefresh (shopData.priceAmount.ToString ("n0"));
		}
		if (labelCurrency != null) {
			NGUITools.SetActive (labelCurrency.gameObject, false);
		}
	}

	public override void OnOK ()
	{
		base.OnOK ();

		// The base OK handler runs first, and the request is sent only when item data was read.
		if (itemData != null)
			MonoSingleton<GameItemManager>.instance.RequestBuyInAppItem (itemData, friendMemberIdx, purchaseCallback);
	}

	public override void OnClose ()
	{
	}
}
