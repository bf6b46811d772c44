/*
 * Shop slot for a generic item product. RefreshSlotUI loads the OtherProductData for the slot id
 * into productInfo and fills the icon, name, description, price, amount, sub-description, notice
 * and background.
 */
using UnityEngine;
using Champion.UI;
using Evdebex;
using Evdebex.Shop;
using Evdebex.GameItem;
using Evdebex.Xml;

public class UIShopProductOther : UIShopProductBase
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

	protected override void RefreshSlotUI()
    {
		OtherProductData data = ShopPurchaseTable.Instance.GetPurchaseData(id) as OtherProductData;
		if(data != null)
		{
			productInfo.SetProductInfo(data);
			SetOtherUI(data);
		}
    }

	void SetOtherUI(OtherProductData data)
	{
		// The UI is left unchanged when itemID has no GameItemTable entry, even though every value
		// shown comes from the product row.
		GameItemData gameItemData = GameItemTable.Instance.GetItemData(data.itemID);
		if(gameItemData == null)
		{
			return;
		}

		itemTexture.SetTexture(data.icon);
		SetLabel(itemDesc, data.descID);
		SetLabel(itemName, data.name);
		SetPrice(data);
		itemAmount.DoRefresh(data.itemCount);
		SetLabel(subDesc, data.subDesc);
		SetNotice(notice, noticeObject, data.notice);
		SetBackGround(bg, data.bg);
	}
}
