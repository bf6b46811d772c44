/*
 * Base behaviour for one shop product slot. A static factory loads a prefab by category name,
 * attaches it under a parent and runs the virtual Init, destroying the slot when Init fails.
 * Subclasses override IsSoldOut, RefreshSlotUI, GetProductCount and IsGearItem, and the base calls
 * them during Init, the buy flow and the purchase result. A buy click checks the gift-receipt or
 * currency balance and the gear inventory before it sends the request. A successful result
 * reapplies the sold-out state and refreshes the slot.
 */
using System;
using Champion.UI;
using Evdebex.Xml;
using TelteRex;
using Consts = TelteRex.Consts;
using TelteRex.Util;
using Evdebex.Shop;
using Champion.Game;
using UnityEngine;
using Evdebex.Box;
using Evdebex.GameItem;
using Evdebex.StringTable;
using Pelvedex.Store.Logic;
using System.Collections.Generic;

public class UIShopProductBase : MonoBehaviour {

	[SerializeField] private ShopCategory slotType;
	[SerializeField] protected UITexture itemTexture;
	[SerializeField] private GameObject soldOut;
	[SerializeField] private UIPriceItem priceItem;
	[SerializeField] private UICustomButton itemButton;
	[SerializeField] private UIWidget sizeWidget;
	
	public struct ProductInfo {
		public int					price;
		public string				priceType;
		public int					priceItemId;

		public void SetProductInfo(ShopBaseData data) {
			price = data.priceAmount;
			priceType = data.priceType;
			priceItemId = data.priceItemId;
		}
		
		public bool IsCash() {
			if(string.IsNullOrEmpty(priceType))
				return false;

			if (priceType.Equals("C"))
				return true;
			
			return false;
		}
		
		/// <summary>
		/// True when the price item is the gift receipt item from the consume item table, which
		/// makes BuyItem compare the receipt count in the inventory instead of the currency
		/// balance.
		/// </summary>
		public bool IsGiftReceit() {
			return priceItemId == Evdebex.Xml.BaseTable<int, ConsumeItemData, ConsumeItemContainer, ConsumeItemTable>.Instance.GetGiftReceitItemID();
		}
	}
	
	protected ProductInfo		productInfo;
	private UIShopPanel.OnScrollToCategory onScrollToCategory;
	protected int						id;
	protected bool						_isSoldOut;
	protected ShopProductData			shopProductData;
	
	public virtual int slotWidth {
		get {
			if(null != sizeWidget)
				return sizeWidget.width;
			else if(null != itemTexture)
				return itemTexture.width;
			return 0;
		}
	}
	public virtual int slotheight {
		get {
			if(null != sizeWidget) {
				return sizeWidget.height;
			} else if(null != itemTexture) {
				return itemTexture.height;
			}
			return 0;
		}
	}

	public ShopCategory type { get; protected set; }

	//public method
	public static UIShopProductBase CreateSlot(GameObject parent, int productID, ShopCategory shopCategory) {
		// For example, ShopCategory.CASH loads the prefab named "ShopProductCASH", and a category
		// with no such prefab yields null.
		var prefabPath = string.Format("ShopProduct{0}", shopCategory.ToString());
		GameObject prefabGo = ResourceManager.LoadPrefab(MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.UIITEM, prefabPath));
		if(null == prefabGo) return null;
		GameObject productSlotGo = GameObjectUtils.AttatchObject(parent.transform, prefabGo);
		
		var productBase = productSlotGo.GetComponent<UIShopProductBase>();
		
		// If the prefab has no UIShopProductBase component, or Init rejects the product, the
		// instance is destroyed so no empty slot stays under the parent.
		if(null == productBase || productBase.Init(productID, shopCategory) == false) {
			NGUITools.Destroy(productSlotGo);
			return null;
		}
		
		return productBase;
	}

	public static UIShopProductBase CreateSlot(GameObject parent, ShopProductData productData, ShopCategory shopCategory) {
		var productSlot = CreateSlot(parent, productData.productId, shopCategory);

		if (null != productSlot) {
			// This is assigned after Init has run, so Init and the sold-out check it makes cannot
			// read shopProductData.
			productSlot.shopProductData = productData;
		}

		return productSlot;
	}
	
	//private method
	protected virtual bool Init(int id, ShopCategory category) {
		bool exist = false;
		type = category;
		this.id = id;

		// This resets the price data to defaults, so subclasses that call base.Init set
		// productInfo afterwards, as the box slot does.
		productInfo = new ProductInfo();

		// Enable is false only for a free cash product that is already sold out, which makes
		// CreateSlot drop the slot.
		exist = Enable();

		//지울 데이터라면 아웃
		if(exist) {
			ShowSoldOut();
		}
		
		return exist;
		
	}

	public void SetOnScrollToCategory(UIShopPanel.OnScrollToCategory onScrollToCategory) {
		this.onScrollToCategory = onScrollToCategory;
	}

	private bool Enable() {
		bool disable = false;

		disable = IsSoldOut(id);

		//free product(캐시) 품절 처리
		if(type == ShopCategory.FreeCash && disable) {
			return false;
		}

		return true;
	}
	
	protected void BuyItem(bool rotationPackage = false) {
		int buyCount = GetProductCount(rotationPackage);

		bool exists = Evdebex.Xml.BaseTable<int, InAppPurchaseData, InAppPurchaseContainer, InAppPurchaseTable>.Instance.Exists(id);
		// Products listed in the in-app purchase table skip the balance checks below, while other
		// products are checked against gift receipts or currency.
		if(!exists)
		{
			if(productInfo.IsGiftReceit())
			{
				// With a price of 3 and 2 receipts in the inventory, 2 < 3 shows the shortage
				// popup and no request is sent.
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
					// The popup callback scrolls to the cash category for cash prices and to the
					// item category otherwise, through the delegate set by SetOnScrollToCategory.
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
		}

		if(IsGearItem()) {
			// A false result stops the purchase. The callback closes the current popup and opens
			// the not-enough popup that points to the cash category.
			bool inventoryFailed = UIPopupShortcut.CheckGearInventory(buyCount, true, () => {
				MonoSingleton<UIPopupManager>.instance.ClosePopup();
				UIPopupShortcut.ShowNotEnoughResource(true, () => {
					OnScrollToCategory(ShopCategory.CASH);
				});
			});

            if (inventoryFailed == false)
                return;
		}

		// The third argument is 0 here, while the CRM select popup passes its chosen package id in
		// that place. The result comes back through OnProductBuyResult.
		ShopService.RequestPurchaseShopProduct(id, OnProductBuyResult, 0, buyCount);

	}

    virtual protected bool IsGearItem() { return false; }

    protected void OnScrollToCategory(ShopCategory category) {
		if(null != onScrollToCategory)
			onScrollToCategory(category);
	}

	virtual protected int GetProductCount(bool rotationPackage = false) {
		return 1;
	}

	protected void OnProductBuyResult(MaldivesResult result, DateTime expiredDateTime, List<RotationProductData> rotation = null) {
		if(result.isSuccess) {
			// The first-purchase flag is cleared before the sibling cash slots refresh, so each of
			// them reads it as false and can hide its first-purchase notice.
			if(type == ShopCategory.CASH && MonoSingleton<PCDataManager>.instance.IsFirstPurchase) {
				MonoSingleton<PCDataManager>.instance.IsFirstPurchase = false;
				Transform parent = transform.parent;
				for(int i=0; i<parent.childCount; i++) {
					UIShopProductCash cash = parent.GetChild(i).GetComponent<UIShopProductCash>();
					if(cash != null) {
						cash.RefreshSlotUI();
					}
				}
			}
			RefreshSlotUI(rotation);
		} else if(!result.Equals(Consts.ClientErrorResultCode.InAppPurchaseCancel)) {
			UIPopupShortcut.CreateServerRequestFailed(result);
		}
	}

	/// <summary>
	/// This redraws the slot contents only and does not recompute the sold-out overlay, unlike the
	/// path after a purchase.
	/// </summary>
	public void Refresh() {
		RefreshSlotUI();
	}

	private void RefreshSlotUI(List<RotationProductData> listData) {
		//리오픈시에 캐시인 상품이 있으면 업데이트 해줌..
		ShowSoldOut();
		RefreshSlotUI();
	}

	private void ShowSoldOut() {
		bool soldOut = false;
		bool isCRM = false;

		// For CRM event slots, the flag is set when every entry in the CRM event data reports sold
		// out, which includes an empty list since 0 equals 0. Every category other than None and
		// FirstPurchase sets the flag directly.
		if(type == ShopCategory.CRMEVENT) {
			int soldOutCount = 0;
			var category = MonoSingleton<PCDataManager>.instance.crmEventData;
			foreach(var crmData in category) {
				if(IsSoldOut(crmData.productID))
					soldOutCount++;
			}
			if(soldOutCount == category.Count) {
				soldOut = true;
			}
		}else if(type != ShopCategory.None && type != ShopCategory.FirstPurchase) {
			soldOut = true;
		}

		// The result of IsSoldOut for this slot's own id is what SoldOut shows on the overlay and
		// button, and the flag above goes into its second parameter.
		isCRM = IsSoldOut(id);//crm크리티컬을 먼저체크
		SoldOut(isCRM, soldOut);
	}

	protected virtual bool IsSoldOut(int id) {
		return false;
	}

	virtual protected void RefreshSlotUI() {

	}

	/// <summary>
	/// The state is stored in _isSoldOut, which the CRM slot reads to block buying and to stop its
	/// countdown.
	/// </summary>
	public void SoldOut(bool soldOut, bool preparing = true) {
		ShowSoldOut(soldOut);
		_isSoldOut = soldOut;
	}

	protected void ShowSoldOut(bool visible) {
		NGUITools.SetActive(soldOut, visible);

		if(null != itemButton)
			itemButton.isEnabled = !visible;
	}

	virtual public void OnClickBuyItem() {
		BuyItem();
	}

	virtual public void UpdateTime() {

	}
	
	protected void SetLabel(UILabelHelper label, string strID) {
		string strValue = string.Empty;
		// A key missing from the string table becomes an empty string, so SetLabelText hides the
		// label rather than showing anything.
		if(StringTable.Instance.IsExist(strID)) {
			strValue = StringTable.Instance.GetItem(strID);
		}
		SetLabelText(label, strValue);
	}

	protected void SetLabel(UILabel label, string strID) {
		string strValue = string.Empty;
		if(StringTable.Instance.IsExist(strID)) {
			strValue = StringTable.Instance.GetItem(strID);
		}
		SetLabelText(label, strValue);
	}

	/// <summary>
	/// 텍스트를 보여줄 때 문자열이 비어 있으면 오브젝트를 숨김
	/// </summary>
	/// <param name="label"></param>
	/// <param name="str"></param>
	protected void SetLabelText(UILabelHelper label, string str) {
		if(null == label) return;

		bool isVisible = !string.IsNullOrEmpty(str);
		label.gameObject.SetActive(isVisible);

		if(false == isVisible) return;
		
		label.DoRefresh(str);
	}
	
	/// <summary>
	/// 텍스트를 보여줄 때 문자열이 비어 있으면 오브젝트를 숨김
	/// </summary>
	/// <param name="label"></param>
	/// <param name="str"></param>
	protected void SetLabelText(UILabel label, string str) {
		if(null == label) return;
		
		bool isVisible = !string.IsNullOrEmpty(str);
		label.gameObject.SetActive(isVisible);
		
		if(false == isVisible) return;
		
		label.text = str;
	}

	protected void SetPrice(IPurchasable data) {
		// A price string from the purchase component is shown as is, and without one the table's
		// price type and amount are used.
		Pelvedex.Store.Logic.ProductInfo product = GameManagerComponent<MaldivesPurchase>.instance.GetProductInfo(data.productID);
		if(product != null) {
			SetPrice(product.price);
		}else {
			SetPrice(data.priceType, data.priceAmount);
		}
	}

	private void SetPrice(string price) {
		if(null != priceItem) {
			priceItem.SetPrice(price);
		}
	}

	protected void SetPrice(string priceType, int price) {
		if(null != priceItem) {
			priceItem.SetPrice(priceType, price);
		}
	}

	protected void SetNotice(UILabel noticeLabel, GameObject noticeObject, string notice) {
		if(string.IsNullOrEmpty(notice)) {
			if(noticeObject != null) 
				noticeObject.SetActive(false);

			return;
		}

		string noticeStr = StringTable.Instance.GetItem(notice);
		if(noticeObject != null) noticeObject.SetActive(true);
		if(noticeLabel != null) noticeLabel.text = noticeStr;
	}

	protected void SetBackGround(UIGearListItemBackground bg, Rarity grade) {
		if(null == bg)
			return;

		bg.SetBackground(grade);
	}
	
	protected void SetBackGround(UISprite bg, string bgName) {
		if(null == bg || string.IsNullOrEmpty(bgName))
			return;
		
		bg.spriteName = bgName;
	}
}
