/*
 * Drives a box product slot. Init and every refresh read the box product row for the slot id, keep
 * its box id and fill the labels, notice, background, icon and price. The price type switches to
 * the gift receipt when the row is paid with gift receipts. Clicking the box opens its reward
 * popup, and the popup's confirm checks the balance and inventory before it enters the base buy
 * flow.
 */
using UnityEngine;
using Evdebex.Xml;
using TelteRex;
using TelteRex.Util;
using Evdebex.Shop;
using Evdebex.Box;
using Evdebex.GameItem;
using Evdebex.StringTable;
using Champion.UI;

public class UIShopProductBox : UIShopProductBase {
	[SerializeField] private UILabelHelper itemName;
	[SerializeField] private UILabelHelper itemTextGrade;
	[SerializeField] private UILabel subDesc;
	[SerializeField] private UILabel notice;
	[SerializeField] private GameObject noticeObject;
	[SerializeField] private UISprite bg;
	
	private int productBoxID;
	
	protected override bool Init(int id, ShopCategory category) {
		BoxProductData data = ShopPurchaseTable.Instance.GetPurchaseData(id) as BoxProductData;
		// A missing box product row makes Init fail, so CreateSlot destroys the slot.
		if(null == data) { return false; }

		SetBoxProductData(data);

		bool result = base.Init(id, category);

		// This is set after base.Init, because base.Init resets productInfo.
		productInfo.SetProductInfo(data);

		return result;
	}
	
	protected override void RefreshSlotUI() {
		BoxProductData data = ShopPurchaseTable.Instance.GetPurchaseData(id) as BoxProductData;
		if(data != null) {
			productInfo.SetProductInfo(data);
			SetBoxProductData(data);
			SetRewardBoxUI(data);
			// This runs after SetRewardBoxUI has set the regular price, so the gift receipt price
			// type replaces it.
			if(data.priceItemId == ConsumeItemTable.Instance.GetGiftReceitItemID()) {
				SetPrice("GiftReceit", data.priceAmount);
			}
		}
	}

	private void SetRewardBoxUI(BoxProductData data) {
		var boxData = BoxTable.Instance.GetBoxData(data.boxID);
		// Without box data, the labels, icon and price keep their previous contents.
		if (null == boxData) { return; }
		SetLabel(itemTextGrade, boxData.BoxTier);
		//박스 명
		SetLabel(itemName, data.name);
		//박스 설명 
		SetLabel(subDesc, data.subDesc);
		//박스 노티
		SetNotice(notice, noticeObject, data.notice);
		//배경 이미지
		SetBackGround(bg, data.bg);

		if (null != itemTexture && null != boxData)
			itemTexture.SetTexture(data.icon);

		SetPrice(data);
	}
	
	public void OnClickRewardBox() {
		BoxData data = BoxTable.Instance.GetBoxData(productBoxID);
		if(null == data) return;
		
		UIPopupShortcut.ShowRewardBoxPopup(StringTable.Instance.GetItem(data.BoxName), false, 0, data, () => {
			if(productInfo.IsGiftReceit())
			{
				if(MaldivesInventory.GetItemCount(ConsumeItemTable.Instance.GetGiftReceitItemID()) < productInfo.price)
				{
					string strTitle = StringTable.Instance.GetItem("Common_Popup_Title_CostumeTicketLag");
					string strDesc = StringTable.Instance.GetItem("Common_Popup_Desc_CostumeTicketLag");
					UIPopupUtil.ShowCommonPopup(strTitle, strDesc);
					return;
				}
			}
			else
			{
				bool canBuy = UIPopupShortcut.CheckMoney(productInfo.price, productInfo.IsCash());
				if(!canBuy) {
					UIPopupShortcut.ShowNotEnoughResource(productInfo.IsCash(), () => {
						if(productInfo.IsCash()) {
							OnScrollToCategory(ShopCategory.CASH);
						} else {
							OnScrollToCategory(ShopCategory.Item);
						}
					});
					return;
				}
			}

			// Space is checked for the box's inventory check value rather than the product count.
			// Only a true result goes on to OnClickBuyItem, where BuyItem runs its own checks.
			bool inventoryFailed = UIPopupShortcut.CheckGearInventory(data.InventoyCheckValue, true, () => {
				MonoSingleton<UIPopupManager>.instance.ClosePopup();
				UIPopupShortcut.ShowNotEnoughResource(true, () => {
					MonoSingleton<UIPopupManager>.instance.ClosePopup();
					OnScrollToCategory(ShopCategory.CASH);
				});
			});

			if(inventoryFailed)
				OnClickBuyItem();
		});
		
	}
	
	private void SetBoxProductData(BoxProductData data) {
		BoxData boxData = BoxTable.Instance.GetBoxData(data.boxID);
		if(null == boxData)	{ return; }
		// When the box is missing, productBoxID keeps its earlier value.
		productBoxID = boxData.BoxID;
	}

	public void OnClickOddsInfo()
	{
		BoxProductData data = ShopPurchaseTable.Instance.GetPurchaseData(id) as BoxProductData;
		if(null == data) { return; }

		UIPopupShortcut.ShowOddsPopup(data.BoxOdds);
	}
}
