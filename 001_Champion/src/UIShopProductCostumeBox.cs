/*
 * Shop slot for a costume box product. It looks up the CostumeBoxProductData for the slot id,
 * caches the linked box id in productBoxID, and fills labels, icon, background and price from the
 * box and product rows. Init stores the box id before calling the base Init, and RefreshSlotUI
 * repeats that lookup and redraws. Clicking the box opens a reward-box popup whose confirm
 * callback checks gift-receipt count or currency, then gear inventory space, and only then calls
 * OnClickBuyItem.
 */
using TelteRex;
using UnityEngine;
using Champion.UI;
using Evdebex;
using Evdebex.GameItem;
using Evdebex.Box;
using Evdebex.Shop;
using Evdebex.Xml;
using Evdebex.StringTable;

public class UIShopProductCostumeBox : UIShopProductBase
{
    [SerializeField]
    UILabelHelper itemName;
    [SerializeField]
    UILabelHelper itemTextGrade;
    [SerializeField]
    UILabel subDesc;
    [SerializeField]
    UILabel notice;
    [SerializeField]
    GameObject noticeObject;
    [SerializeField]
    UISprite bg;

	#region message

	/// <summary>
	/// Box id from BoxTable for the current product, set by SetBoxProductData and read by
	/// OnClickRewardBox. It keeps its previous value (0 before any set) when the box row is
	/// missing.
	/// </summary>
	int productBoxID;
	#endregion message

	protected override bool Init(int id, ShopCategory category)
    {
		// Returns false without calling base Init when the id is not a costume box product.
		CostumeBoxProductData data = ShopPurchaseTable.Instance.GetPurchaseData(id) as CostumeBoxProductData;
		if(data == null)
		{
			return false;
		}
		
		SetBoxProductData(data);

        bool result = base.Init(id, category);

		productInfo.SetProductInfo(data);

		return result;
    }

	protected override void RefreshSlotUI()
	{
		CostumeBoxProductData data = ShopPurchaseTable.Instance.GetPurchaseData(id) as CostumeBoxProductData;
		if(data != null)
		{
			productInfo.SetProductInfo(data);
			SetBoxProductData(data);
			SetRewardBoxUI(data);
			// When the price item is the gift receipt consumable, this replaces the price that
			// SetRewardBoxUI just set with a "GiftReceit" price for the same amount.
			if(data.priceItemId == BaseTable<int, ConsumeItemData, ConsumeItemContainer, ConsumeItemTable>.Instance.GetGiftReceitItemID())
			{
				SetPrice("GiftReceit", data.priceAmount);
			}
		}
	}

	void SetRewardBoxUI(CostumeBoxProductData data)
	{
		var boxData = BoxTable.Instance.GetBoxData(data.boxID);
		if(boxData == null)
		{
			return;
		}

		SetLabel(itemTextGrade , boxData.BoxTier);
		SetLabel(itemName, data.name);
		SetLabel(subDesc, data.subDesc);
		SetNotice(notice, noticeObject, data.notice);
		SetBackGround(bg, data.bg);

		if(itemTexture != null && boxData != null)
		{
			itemTexture.SetTexture(data.icon);
		}
		SetPrice(data);
	}

	public void OnClickRewardBox()
	{
		var boxData = BoxTable.Instance.GetBoxData(productBoxID);
		if(boxData == null)
		{
			return;
		}

        UIPopupShortcut.ShowRewardBoxPopup(StringTable.Instance.GetItem(boxData.BoxName),
			false, 0, 
			boxData,
			() =>
			{
				// Gift-receipt products compare the held count of that item against the price.
				// Other products go through CheckMoney with the exchange popup turned off.
				if(productInfo.IsGiftReceit())
				{
					if(MaldivesInventory.GetItemCount(BaseTable<int, ConsumeItemData, ConsumeItemContainer, ConsumeItemTable>.Instance.GetGiftReceitItemID()) < productInfo.price)
					{
						string title = StringTable.Instance.GetItem("Common_Popup_Title_CostumeTicketLag");
						string message = StringTable.Instance.GetItem("Common_Popup_Desc_CostumeTicketLag");
						UIPopupUtil.ShowCommonPopup(title, message);
						return;
					}
				}
				else
				{
					if(!UIPopupShortcut.CheckMoney((long)productInfo.price, productInfo.IsCash(), exchangePopup: false) )
					{
						// The not-enough popup's action scrolls to CASH for cash prices and to
						// Jjyang otherwise.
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
				}

				// The gear space check uses the box's InventoyCheckValue. Its fallback closes the
				// current popup and shows a cash not-enough popup that scrolls to CASH. Buying
				// proceeds only when the check returns true.
				bool result = UIPopupShortcut.CheckGearInventory(boxData.InventoyCheckValue, 
				true, 
				()=>
				{
					MonoSingleton<UIPopupManager>.instance.ClosePopup();
					UIPopupShortcut.ShowNotEnoughResource(true, ()=>
					{
						MonoSingleton<UIPopupManager>.instance.ClosePopup();
						OnScrollToCategory(ShopCategory.CASH);
					});
					return;
				}
				);

				if(result)
				{
					OnClickBuyItem();
				}
			});
	}

	void SetBoxProductData(CostumeBoxProductData data)
	{
		var boxData = BoxTable.Instance.GetBoxData(data.boxID);
		if(boxData == null)
		{
			return;
		}
		productBoxID = boxData.BoxID;
	}

	public void OnClickOddsInfo()
	{
		var data = ShopPurchaseTable.Instance.GetPurchaseData(id) as CostumeBoxProductData;
		if(data == null)
		{
			return;
		}

        UIPopupShortcut.ShowOddsPopup(data.BoxOdds);
	}
}
