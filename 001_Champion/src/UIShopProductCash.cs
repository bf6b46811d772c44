/*
 * Drives a cash product slot. Each refresh reads the cash product row for the slot id, stores its
 * price data and fills the icon, amount, price, description, notice and background.
 */
using UnityEngine;
using Evdebex.Xml;
using TelteRex.Util;
using Evdebex.Shop;
using Champion.UI;

public class UIShopProductCash : UIShopProductBase {
	[SerializeField] private UILabelHelper itemAmount;
	[SerializeField] private UILabel subDesc;
	[SerializeField] private UILabel notice;
	[SerializeField] private GameObject noticeObject;
	[SerializeField] private UISprite bg;
	[SerializeField] private GameObject firstPurchaseNotice;

	protected override void RefreshSlotUI() {
		CashProductData data = ShopPurchaseTable.Instance.GetPurchaseData(id) as CashProductData;
		if(data != null) {
			productInfo.SetProductInfo(data);
			SetCashUI(data);
		}
	}
	
	private void SetCashUI(CashProductData data) {

		int lowestCashId = ShopPurchaseTable.Instance.GetCashListLowOrderNumber();
		// The first-purchase notice shows only on the row whose order number equals
		// GetCashListLowOrderNumber, and only while the first-purchase flag is set. A successful
		// cash purchase clears the flag and refreshes these slots.
		firstPurchaseNotice.SetActive(lowestCashId == data.orderNo && MonoSingleton<PCDataManager>.instance.IsFirstPurchase);

		itemTexture.SetTexture(data.icon);
		itemAmount.DoRefresh(data.ItemCount);
		SetPrice(data);
		SetLabel(subDesc, data.subDesc);
		SetNotice(notice, noticeObject, data.notice);
		SetBackGround(bg, data.bg);
	}
}
