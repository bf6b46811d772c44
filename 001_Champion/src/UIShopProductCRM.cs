/*
 * Drives a CRM product slot, drawn either as a CRM offer or as a CRM event slot depending on the
 * category. Its sold-out state comes from the condition info for the id, and the same check
 * records the CRM type that refreshes and buy clicks depend on. A refresh fills the texts, price,
 * discount badge, merged package sub items and the remaining purchase count. UpdateTime counts
 * down to the expiry and marks the slot sold out once it passes.
 */
using System;
using System.Linq;
using UnityEngine;
using Evdebex.Xml;
using Evdebex.Shop;
using Evdebex.Rewards;
using Champion.UI;
using Champion.Game;
using TelteRex;
using TelteRex.Util;
using Pelvedex.Store.Logic;
using System.Collections.Generic;

public class UIShopProductCRM : UIShopProductBase {

	public delegate void OnClickAction(int packageID);

	[SerializeField] private UILocalizeTexture localizeTexture;
	[SerializeField] private UILabelHelper itemName;
	[SerializeField] private UILabelHelper itemDesc;
	[SerializeField] private UILabel noticeLabel;
	[SerializeField] private GameObject noticeObject;
	[SerializeField] private UILabelHelper remainTime;
	[SerializeField] private UICRMSlot crmSlot;
	[SerializeField] private GameObject _objAddCount;
	[SerializeField] private GameObject _objDiscount;
	[SerializeField] private UILabelHelper _labelDiscountValue;
	[SerializeField] private UILabelHelper _labelAddCount;
	[SerializeField] private GameObject _objInfoBtn;
	[SerializeField] private UIGridAdvanced itemGrid;

	private CRMCategory crmType;

	public bool isSoldOut { get { return _isSoldOut; } }

	public DateTime expiredTime;

	public override int slotWidth {
		get {

			UITexture resultTexture = null;

			if(null != crmSlot) {
				// The width comes from the first UITexture under the CRM slot, and without one the
				// base size applies.
				resultTexture = crmSlot.GetComponentInChildren<UITexture>();
			}

			if(null != resultTexture) {
				return resultTexture.width;
			}

			return base.slotWidth;
		}
	}

	/// <summary>
	/// Besides returning the answer, this stores the product's CRM type. ShowSoldOut calls it for
	/// each CRM event product and then for this slot's id, so crmType ends as this slot's type
	/// whenever its data and condition info exist.
	/// </summary>
	protected override bool IsSoldOut(int id) {
		CRMProductData data = ShopPurchaseTable.Instance.GetPurchaseData(id) as CRMProductData;
		CRMConditionInfo info = ShopService.GetCRMConditionInfo(id);
		if(info != null && data != null) {
			crmType = data.CRMType;
			return info.buy;
		}

		return base.IsSoldOut(id);
	}

	protected override void RefreshSlotUI() {
		CRMProductData data = ShopPurchaseTable.Instance.GetPurchaseData(id) as CRMProductData;
		CRMConditionInfo info = ShopService.GetCRMConditionInfo(id);
		
		
		if(data != null && info != null) {
			productInfo.SetProductInfo(data);
			expiredTime = info.expired_date;
			
			if(type == ShopCategory.CRM) {
				//서브아이템이 있는 경우.
				if(crmType == CRMCategory.SubItem) {
					SetCRMSubItem(data);
				}
				SetCRMUI(data);
			} 

			else if(type == ShopCategory.CRMEVENT) {
				SetCRMEventUI(data);
			}
		}
		
		if(data == null || info == null)
			return;

		// With AddSaleCount 3 and a buy count of 1, the label receives 2 and 3. A count of 1 or
		// less, or a review server, hides the counter.
		bool isShowAddCount = !GameService.IsReviewServer && data.AddSaleCount > 1;
		if(null != _objAddCount)
			_objAddCount.SetActive(isShowAddCount);
		
		if(null != _labelAddCount && isShowAddCount) {
			int purchasedCount = 0;
			var crmInfo = MonoSingleton<PCDataManager>.instance.GetCrmInfo(info.crm_id);
			if(crmInfo != null) {
				purchasedCount = crmInfo.buy_count;
			}
			_labelAddCount.DoRefresh(data.AddSaleCount - purchasedCount, data.AddSaleCount);
		}
		
		
		_objInfoBtn.SetActive( !string.IsNullOrEmpty(data.CRMSubDesc) );
	}
	
	private void SetCRMUI(CRMProductData crmData) {
		//데이터 설정
		localizeTexture.Set(crmData.Image);
		SetLabel(itemName, crmData.Name);
		SetLabel(itemDesc, crmData.CRMDesc);
		SetNotice(noticeLabel, noticeObject, crmData.Notice);
		SetPrice(crmData);
		SetDiscountBadge(crmData);
		// This is called after expiredTime was set from the condition info, so the time label
		// starts from the current expiry.
		UpdateTime();
	}
	
	private void SetDiscountBadge(CRMProductData data) {
		
		if(null == _objDiscount || null == data)
			return;
		
		_objDiscount.SetActive(data.DiscountItem);
		if(data.DiscountItem)
			_labelDiscountValue.DoRefresh(data.DiscountRate);
		
	}

	private bool isInit;
	private void SetCRMSubItem(CRMProductData crmData) {
		// isInit makes the sub items build only once per slot, so later refreshes do not add
		// duplicates. A missing prefab leaves isInit false, and the next refresh tries again.
		if (isInit) return;

		if (null == itemGrid) itemGrid = GetComponentInChildren<UIGridAdvanced>();

		GameObject prefabGo = ResourceManager.Load<GameObject>("Prefabs/UI/UIItems/ShopProductCRM_SubItem");
		if (null == prefabGo) return;

		
		var items = Evdebex.Xml.BaseTable<int, List<RewardItem>, RewardContainer, RewardTable>.Instance.GetPackageItem(Convert.ToInt32(crmData.PackageID));

		//리스트의 아이템을 돌며 중복되는 것이 있을 경우 앞에 아이템에 더해줌.
		List<RewardItem> _itemList = new List<RewardItem>();

		foreach(var item in items) {
			if(_itemList.Any(t => t.TYPE == item.TYPE && t.ID == item.ID)) {
				var data = _itemList.First(t => t.TYPE == item.TYPE && t.ID == item.ID);
				data.VALUE += item.VALUE;
			} else {
				_itemList.Add(new RewardItem() {
					VALUE = item.VALUE,
					TYPE = item.TYPE,
					ID = item.ID,
				});
			}
		}

		foreach(var item in _itemList) {

			// One sub item is instantiated under the grid for each entry in the merged list, and
			// the grid is repositioned once after all of them are added.
			UIShopProductCRMSubItem subItem = Instantiate(prefabGo, itemGrid.transform).GetComponent<UIShopProductCRMSubItem>();
			if (null == subItem) continue;

			subItem.SetUI(item);
		}
		itemGrid.Reposition();

		isInit = true;
	}
	
	private void SetCRMEventUI(CRMProductData crmData) {
		//item setting
		crmSlot.SetSlot(crmData);
		
		//price setting
		SetPrice(crmData);
	}
	
	override public void OnClickBuyItem() {
		if(_isSoldOut)
			return;
		
		// Select-type offers open a package selection popup whose choice goes to
		// OnClickCRMPopupBuy, while other types use the base buy flow with its balance and
		// inventory checks.
		if(crmType == CRMCategory.Select) {
			UIPopupUtil.ShowCRMSlotPopup(id, OnClickCRMPopupBuy);
		}else {
			base.OnClickBuyItem();
		}
	}

	public void OnClickCRMPopupBuy(int packageID) {
		// This sends the request straight away with the chosen package id, without BuyItem's
		// balance and inventory checks.
		ShopService.RequestPurchaseShopProduct(id, OnProductBuyResult, packageID);
	}
	
	override public void UpdateTime() {
		if(null != remainTime) {
			// Once the slot is sold out, the label keeps whatever it last showed, including the
			// closed text set below.
			if(_isSoldOut) {
				return;
			}

			if(CommonUtil.IsExpired(expiredTime) == false) {
				remainTime.DoRefresh(CommonUtil.GetRemainTime(expiredTime).ToString(2));
			} else {
				//expired됨.
				SoldOut(true);
				SetLabel(remainTime, "Scene_Shop_RotationProduct_Close");
			}
		}
		
	}
	
	public void OnOpenCrmInfoPopup() {
		CRMProductData data = ShopPurchaseTable.Instance.GetPurchaseData(id) as CRMProductData;
		CRMProductData crmData = CRMProductTable.Instance.GetCRMData(id);
		Pelvedex.Store.Logic.ProductInfo product = GameManagerComponent<MaldivesPurchase>.instance.GetProductInfo(data.productID);
		string price = string.Empty;
		if(product != null) {
			price = product.price;
		} else {
			price = data.priceAmount.ToString();
		}

		UIPopupShortcut.ShowInfoCRM(crmData.ProductName, crmData.CRMSubDesc, price, OnClickBuyItem);
	}
}
