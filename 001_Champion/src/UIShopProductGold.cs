/*
 * Shop slot for a gold product. RefreshSlotUI fetches the GoldProductData for the slot id and,
 * when it exists, loads it into productInfo and fills the icon, amount, price, sub-description,
 * notice and background.
 */
using UnityEngine;
using Champion.UI;
using Evdebex;
using Evdebex.Shop;
using Evdebex.Xml;

public class UIShopProductGold : UIShopProductBase
{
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
		GoldProductData data = ShopPurchaseTable.Instance.GetPurchaseData(id) as GoldProductData;
		if(data != null)
		{
			productInfo.SetProductInfo(data);
			SetGoldUI(data);
		}
    }

	void SetGoldUI(GoldProductData data)
	{
		itemTexture.SetTexture(data.icon);
		itemAmount.DoRefresh(data.itemCount);
		SetPrice(data);
		SetLabel(subDesc, data.subDesc);
		SetNotice(notice, noticeObject, data.notice);
		SetBackGround(bg, data.bg);
	}
}
