/*
 * Shows the costumes of one category in a recycling scroll list, and lets the player preview, buy
 * and equip them. On enable it waits until GameItemManager finishes any pending costume refresh,
 * then rebuilds the list from catalog data plus owned inventory, filters and sorts it, and updates
 * the owned/total count. Clicking a row stores the item in curCostumeItem, applies it to the
 * player and fills the detail popup. The purchase and equip paths send requests to GameItemManager
 * and pass the parameterless RefreshCostuemObject as the completion callback, so the list is
 * rebuilt from curState after each request.
 */
using Champion.UI;
using Evdebex.GameItem;
using Evdebex.Rewards;
using Evdebex.StringTable;
using TelteRex;
using TelteRex.Util;
using Evdebex.Shop;
using Evdebex.Xml;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIAvatarDecoItemListPanel : MonoBehaviour
{
	private enum btnState
	{
		OnlyBtn,
		NotOnlyBtn
	}

	[SerializeField]
	private UILabel collectStatus;
	[SerializeField]
	private GameObject scrollList;
	[SerializeField]
	private UIRecyclingScrollView scrollview;
	[SerializeField]
	private UIPurchaseCostume detailPopup;
	[SerializeField]
	private GameObject target;
	[SerializeField]
	private Champion.UI.UINotificationIcon[] newIcons;
	[SerializeField]
	private UIToggle toggle;
	private List<CostumeItemData> costumeItemList = new List<CostumeItemData>();
	private CostumeType curState;
	private CostumeItemData curCostumeItem;
	public string _purchaseAudioID;

	private CostumeType _currentMain;

	/// <summary>
	/// Backed directly by the toggle's value, so the filter always reflects what the toggle shows.
	/// </summary>
	private bool hideLockedCostume
	{
		get
		{
			return this.toggle.value;
		}
		set
		{
			this.toggle.value = value;
		}
	}

	/// <summary>
	/// Set-only and null-guarded, so it can be called whether or not a detail popup is wired.
	/// </summary>
	private bool showDetailPopup
	{
		set
		{
			if (this.detailPopup != null)
			{
				this.detailPopup.Show(value);
			}
		}
	}

	private void Awake()
	{
		// Registers OnToggle so that flipping the toggle rebuilds the list with the new filter.
		EventDelegate.Add(this.toggle.onChange, new EventDelegate.Callback(this.OnToggle));
	}

	public void OnEnable()
	{
		base.StartCoroutine("InitCostumes");
		this.showDetailPopup = false;
	}

	public void OnDisable()
	{
		// Checked against available so that disabling the panel does not call into a manager that
		// is not available.
		if (MonoSingleton<GameItemManager>.available)
		{
			MonoSingleton<GameItemManager>.instance.ApplyMyEquipCostume();
		}
		this.showDetailPopup = false;
	}

	private IEnumerator InitCostumes()
	{
		// A refresh is requested only when one is pending. The loop then polls once per frame, and
		// the list is built only after the flag clears.
		if (MonoSingleton<GameItemManager>.instance.needRefreshCostume)
		{
			MonoSingleton<GameItemManager>.instance.RequestRefreshCostume();
		}
		while (MonoSingleton<GameItemManager>.instance.needRefreshCostume)
		{
			yield return null;
		}
		this.InitCostuemShop();
		yield break;
	}

	private void InitCostuemShop()
	{
		// curState is set here so that OnBtnAction's same-category check matches the category
		// first shown.
		this.curState = this._currentMain;
		this.RefreshCostuemObject(this._currentMain);
	}

	private void RefreshCostuemObject(CostumeType _type)
	{
		List<CostumeItemData> costumeItemDataByType = MonoSingleton<GameItemManager>.instance.GetCostumeItemDataByType(_type);
		// A null list from the manager leaves the scroll view and count label as they were.
		if (costumeItemDataByType == null)
		{
			return;
		}
		List<GameItem> costumes = MaldivesInventory.GetItems(GameItemCategory.COSTUME);
		CostumeItemData itemData;
		// Adds each owned costume of this category whose itemID is not already in the list, so
		// owned items show even without catalog data. Entries whose item data is not a
		// CostumeItemData are skipped.
		if (costumes != null)
		{
			int i = 0;
			while (i < costumes.Count)
			{
				if (costumes[i] != null)
				{
					itemData = (GameItemTable.Instance.GetItemData(costumes[i].id) as CostumeItemData);
					if (itemData.costumeType == _type)
					{
						CostumeItemData costumeItemData = costumeItemDataByType.Find((CostumeItemData o) => o.itemID == costumes[i].id);
						if (costumeItemData == null)
						{
							costumeItemDataByType.Add(itemData);
						}
					}
				}
				i++;
			}
		}
		// The filter applies only to FACE, Costuem and Suits. Items with dependencyID 0 are kept,
		// as are those matching the manager's depenencyId. For example, with depenencyId 3, items
		// depending on 0, 3 and 5 leave only the first two.
		if (this.hideLockedCostume)
		{
			if (_type == CostumeType.FACE || _type == CostumeType.Costuem || _type == CostumeType.Suits)
			{
				int depenencyId = MonoSingleton<GameItemManager>.instance.depenencyId;
				costumeItemDataByType.RemoveAll((CostumeItemData item) => item.dependencyID != 0 && item.dependencyID != depenencyId);
			}
		}
		costumeItemDataByType.Sort(new Comparison<CostumeItemData>(this.CostumeSort));
		this.costumeItemList = costumeItemDataByType;
		this.scrollview.movement = UIRecyclingScrollView.Movement.Vertical;
		this.scrollview.Initialization(this.costumeItemList.Count, new UIRecyclingScrollView.OnChangeIndexCallback(this.OnScrolling));
		int count = this.costumeItemList.Count;
		int ownedCount = 0;
		// Counts how many listed items are owned. For example, 4 owned out of 12 gives the two
		// formatted parts joined as "owned / total".
		for (int j = 0; j < count; j++)
		{
			if (MaldivesInventory.IsOwnItem(this.costumeItemList[j].itemID))
			{
				ownedCount++;
			}
		}
		if (this.collectStatus != null)
		{
			this.collectStatus.text = string.Format("{0} / {1}", BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Costum_CostumeRate", new object[]
			{
				ownedCount
			}), BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Costum_CostumeRate_Max", new object[]
			{
				count
			}));
		}
		this.scrollview.ResetPosition();
	}

	/// <summary>
	/// Called by the scroll view whenever a recycled row is bound to an index in costumeItemList.
	/// Rows whose item is not equipped get no equipped or hidden marking here.
	/// </summary>
	private void OnScrolling(UIRecyclingListItem item, int index)
	{
		if (item == null || item.target == null)
		{
			return;
		}
		CostumeListItem costumeListItem = item.GetComponent<CostumeListItem>();
		if (costumeListItem == null)
		{
			return;
		}
		// The click callback is RefreshInfomations, which makes the row the current selection.
		costumeListItem.Init(this.costumeItemList[index], new Action<CostumeListItem, bool>(this.RefreshInfomations), true);
		bool isEquipped = MonoSingleton<GameItemManager>.instance.IsEquipCostume(costumeListItem.Item.itemID);
		if (MonoSingleton<GameItemManager>.available && isEquipped)
		{
			bool isHidden = MonoSingleton<GameItemManager>.instance.IsHideCostume(costumeListItem.Item.itemID);
			// An equipped costume that is also hidden is marked as hidden rather than as equipped.
			if (isHidden)
			{
				costumeListItem.SetHided(isHidden);
			}
			else
			{
				costumeListItem.SetEquiped(isEquipped);
			}
		}
	}

	/// <summary>
	/// Orders first by the product table's ranking, then by ascending arrayPriority, then by
	/// ascending itemID. For example, with equal ranking and equal priority 5, ids 1002 and 1001
	/// sort as 1001 then 1002.
	/// </summary>
	private int CostumeSort(CostumeItemData a, CostumeItemData b)
	{
		int rankingOrder = BaseTable<int, CostumeProductData, CostumeProductContainer, CostumeProductTable>.Instance.CostumeSort(a.itemID, b.itemID);
		if (rankingOrder != 0)
		{
			return rankingOrder;
		}
		if (a.arrayPriority == b.arrayPriority)
		{
			return a.itemID.CompareTo(b.itemID);
		}
		return a.arrayPriority.CompareTo(b.arrayPriority);
	}

	public void OnBtnAction(CostumeType Type)
	{
		// Tapping the category already shown does nothing, so the selection and scroll position
		// are kept.
		if (this.curState == Type)
		{
			return;
		}
		this.showDetailPopup = false;
		this.ChangeScreenTypes(Type);
	}

	/// <summary>
	/// Reached when no owned copy exists. The popup is shown for the current item instead of
	/// equipping it.
	/// </summary>
	private void PostCanNotEquip()
	{
		if (this.detailPopup != null)
		{
			this.detailPopup.Show(true);
			this.detailPopup.Init(base.gameObject, this.curCostumeItem);
		}
	}

	private void DoEquip()
	{
		if (this.curCostumeItem == null)
		{
			return;
		}
		if (MonoSingleton<GameItemManager>.instance.GetCostumeItemsInMyList(this.curCostumeItem.itemID).Count > 0)
		{
			// A FaceStyle item is equipped as a set: the manager's determine-face data plus this
			// item, all in one equip-all request.
			if (this.curCostumeItem.costumeType == CostumeType.FaceStyle)
			{
				InventoryItem inventoryItem = MaldivesInventory.Find(this.curCostumeItem.itemID) as InventoryItem;
				List<CostumeItemData> detemineFaceData = MonoSingleton<GameItemManager>.instance.GetDetermineFaceData();
				detemineFaceData.Add(this.curCostumeItem);
				this.CurItemsEquip(detemineFaceData, inventoryItem);
			}
			else
			{
				this.CurItemEquip();
			}
			return;
		}
		this.PostCanNotEquip();
	}

	private void DoSetItemEquip(List<CostumeItemData> SetItemList)
	{
		if (this.curCostumeItem == null)
		{
			return;
		}
		// Needs at least one owned copy. The first copy is what CurItemsEquip marks with the
		// new-key value.
		if (MonoSingleton<GameItemManager>.instance.GetCostumeItemsInMyList(this.curCostumeItem.itemID).Count <= 0)
		{
			this.PostCanNotEquip();
			return;
		}
		List<InventoryItem> costumeItemsInMyList = MonoSingleton<GameItemManager>.instance.GetCostumeItemsInMyList(this.curCostumeItem.itemID);
		if (costumeItemsInMyList.Count <= 0)
		{
			return;
		}
		this.CurItemsEquip(SetItemList, costumeItemsInMyList[0]);
	}

	private void ChangeScreenTypes(CostumeType _cType)
	{
		this.curCostumeItem = null;
		// curState must be set before the rebuild below, because the parameterless
		// RefreshCostuemObject reads it.
		this.curState = _cType;
		this.RefreshShowToggle();
		this.RefreshCostuemObject();
		MonoSingleton<GameItemManager>.instance.ApplyMyEquipCostume();
	}

	private void RefreshShowToggle()
	{
		if (this.toggle == null)
		{
			return;
		}
		// The toggle is visible only for Costuem, Suits and FACE, the same categories the hide
		// filter in RefreshCostuemObject acts on.
		switch (this.curState)
		{
		case CostumeType.Costuem:
		case CostumeType.Suits:
		case CostumeType.FACE:
			this.toggle.gameObject.SetActive(true);
			return;
		}
		this.toggle.gameObject.SetActive(false);
	}

	private void ResettingBeltOutLine()
	{
		string partsName = GameManager.player.GetPartsName(CostumeType.BELT);
	}

	private void RefreshInfomations(CostumeListItem script, bool bShowDetail = false)
	{
		CostumeItemData item = script.Item;
		string nameID = item.nameID;
		// Sets curCostumeItem to the clicked row's item, which is then previewed on the player.
		// The popup is always re-initialized but is only shown when bShowDetail is true.
		this.ReleaseSelectOutLine(item);
		UIManager.instance.Notify("RefreshNewIcon");
		MonoSingleton<GameItemManager>.instance.ApplyCostume(GameManager.player, this.curCostumeItem);
		if (this.detailPopup != null)
		{
			if (bShowDetail)
			{
				this.detailPopup.Show(true);
			}
			this.detailPopup.Init(base.gameObject, this.curCostumeItem);
		}
	}

	private void ReleaseSelectOutLine(CostumeItemData _item)
	{
		// Searches only the rows the recycling view currently holds. curCostumeItem becomes null
		// if no row holds this itemID.
		foreach (UIRecyclingListItem current in this.scrollview.Items)
		{
			CostumeListItem costumeListItem = current.GetComponent<CostumeListItem>();
			if (costumeListItem != null && costumeListItem.Item.itemID == _item.itemID)
			{
				this.curCostumeItem = costumeListItem.Item;
				return;
			}
		}
		this.curCostumeItem = null;
	}

	private void TryPurchase()
	{
		ShopData purchaseData = GameItemManager.GetPurchaseData(this.curCostumeItem);
		if (purchaseData == null)
		{
			return;
		}
		// Price type "C" goes through the hard-currency check, and the buy request is sent only
		// from its callback. TryPurchase itself is passed as the retry action.
		if (purchaseData.priceType == "C")
		{
			ResourceShortage.CheckHardCurrency(purchaseData.priceAmount, delegate
			{
				MonoSingleton<GameItemManager>.instance.RequestBuyCostumeItem(purchaseData.productID, new GameItemManager.PurchaseCallback(this.PurchaseComplete), new UIPopupActivity.OnClickAction(this.TryPurchase));
			});
		}
		else
		{
			int giftReceitItemID = BaseTable<int, ConsumeItemData, ConsumeItemContainer, ConsumeItemTable>.Instance.GetGiftReceitItemID();
			// If the price is paid with gift-receipt items and too few are owned, a popup is shown
			// and no request is sent. For example, a price of 3 with 2 owned shows the popup.
			if (purchaseData.priceItemId == giftReceitItemID && MaldivesInventory.GetItemCount(giftReceitItemID) < purchaseData.priceAmount)
			{
				string title = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Common_Popup_Title_CostumeTicketLag");
				string desc = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Common_Popup_Desc_CostumeTicketLag");
				UIPopupUtil.ShowCommonPopup(title, desc);
			}
			else
			{
				MonoSingleton<GameItemManager>.instance.RequestBuyCostumeItem(purchaseData.productID, new GameItemManager.PurchaseCallback(this.PurchaseComplete), new UIPopupActivity.OnClickAction(this.TryPurchase));
			}
		}
	}

	private void ConfirmationPurchase()
	{
		ShopData purchaseData = GameItemManager.GetPurchaseData(this.curCostumeItem);
		if (purchaseData == null)
		{
			return;
		}
		// Sends the buy request with no currency or ticket checks, and passes itself as the retry
		// action.
		MonoSingleton<GameItemManager>.instance.RequestBuyCostumeItem(purchaseData.productID, new GameItemManager.PurchaseCallback(this.PurchaseComplete), new UIPopupActivity.OnClickAction(this.ConfirmationPurchase));
	}

	private void PurchaseComplete()
	{
		this.StartAnimation();
		// Auto-equip is skipped when an equipped FaceStyle item has an itemID other than the
		// bought item's dependencyID.
		bool otherFaceStyleEquipped = false;
		foreach (InventoryItem current in MonoSingleton<GameItemManager>.instance.equipCostumeList)
		{
			CostumeItemData costumeItemData = GameItemTable.Instance.GetItemData(current.id) as CostumeItemData;
			if (costumeItemData.costumeType == CostumeType.FaceStyle && costumeItemData.itemID != this.curCostumeItem.dependencyID)
			{
				otherFaceStyleEquipped = true;
				break;
			}
		}
		if (!otherFaceStyleEquipped)
		{
			if (this.curCostumeItem.costumeType == CostumeType.FaceStyle)
			{
				InventoryItem inventoryItem = MaldivesInventory.Find(this.curCostumeItem.itemID) as InventoryItem;
				List<CostumeItemData> detemineFaceData = MonoSingleton<GameItemManager>.instance.GetDetermineFaceData();
				detemineFaceData.Add(this.curCostumeItem);
				this.CurItemsEquip(detemineFaceData, inventoryItem);
			}
			else
			{
				this.CurItemEquip();
			}
		}
		this.RefreshCostuemObject();
		this.showDetailPopup = true;
		// The toast shows the bought item as one reward of type "I" with amount 0.
		RewardItem item = new RewardItem("I", this.curCostumeItem.itemID, 0);
		ToastCommonRewardIcon toastCommonRewardIcon = ToastCommonRewardIcon.Create(new List<RewardItem>
		{
			item
		});
		toastCommonRewardIcon.SetText(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_GoodsPurchaseGuide_PurchaseCompletedDes"));
		toastCommonRewardIcon.ShowCommonRewardIcon();
	}

	private void CurItemsEquip(List<CostumeItemData> SetItemList, InventoryItem curItem)
	{
		// First pairs each equipped item with every set item of the same costume type. The list is
		// only changed afterwards, in a separate loop, so it is not modified while being
		// enumerated.
		List<KeyValuePair<InventoryItem, CostumeItemData>> changItemList = new List<KeyValuePair<InventoryItem, CostumeItemData>>();
		List<KeyValuePair<long, short>> equipList = new List<KeyValuePair<long, short>>();
		using (List<InventoryItem>.Enumerator enumerator = MonoSingleton<GameItemManager>.instance.equipCostumeList.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				InventoryItem _invenItem = enumerator.Current;
				CostumeItemData itemData = GameItemTable.Instance.GetItemData(_invenItem.id) as CostumeItemData;
				SetItemList.ForEach(delegate(CostumeItemData setItem)
				{
					if (setItem.costumeType == itemData.costumeType)
					{
						changItemList.Add(new KeyValuePair<InventoryItem, CostumeItemData>(_invenItem, setItem));
					}
				});
			}
		}
		// Each equipped item is swapped for the owned copy of its paired set item. For example,
		// equipped FACE A paired with owned FACE B removes A and appends B. A pair whose set item
		// is not in inventory is left as it was.
		foreach (KeyValuePair<InventoryItem, CostumeItemData> current in changItemList)
		{
			InventoryItem inventoryItem = MaldivesInventory.Find(current.Value.itemID) as InventoryItem;
			if (inventoryItem != null)
			{
				MonoSingleton<GameItemManager>.instance.equipCostumeList.Remove(current.Key);
				MonoSingleton<GameItemManager>.instance.equipCostumeList.Add(inventoryItem);
			}
		}
		// Sends every equipped item as a (serial number, costume type) pair, not only the changed
		// ones.
		foreach (InventoryItem equipped in MonoSingleton<GameItemManager>.instance.equipCostumeList)
		{
			CostumeItemData costumeItemData = GameItemTable.Instance.GetItemData(equipped.id) as CostumeItemData;
			KeyValuePair<long, short> item = new KeyValuePair<long, short>(equipped.sn, (short)costumeItemData.costumeType);
			equipList.Add(item);
		}
		MonoSingleton<GameItemManager>.instance.RequestItemEquipAll(equipList, new GameItemManager.PurchaseCallback(this.RefreshCostuemObject));
		string newKey = string.Format(MonoSingleton<GameItemManager>.instance._costumeNewKey, curItem.id, curItem.sn);
		// Stores 2 under this item's new-key string, built from its id and serial number.
		CommonUtil.SetInt(newKey, 2);
	}

	private void CurItemEquip()
	{
		// Equips the first owned copy by serial number under the item's costume type, and marks
		// that copy's new key with 2 in the same way as CurItemsEquip.
		List<InventoryItem> costumeItemsInMyList = MonoSingleton<GameItemManager>.instance.GetCostumeItemsInMyList(this.curCostumeItem.itemID);
		if (costumeItemsInMyList.Count <= 0)
		{
			return;
		}
		MonoSingleton<GameItemManager>.instance.RequestItemEquip(costumeItemsInMyList[0].sn, (short)this.curCostumeItem.costumeType, new GameItemManager.PurchaseCallback(this.RefreshCostuemObject));
		string newKey = string.Format(MonoSingleton<GameItemManager>.instance._costumeNewKey, costumeItemsInMyList[0].id, costumeItemsInMyList[0].sn);
		CommonUtil.SetInt(newKey, 2);
	}

	private void StartAnimation()
	{
		// Random.Range with ints excludes the upper bound, so the index always lies within
		// SuccessAnimationNames.
		string aniName = MonoSingleton<Constants>.instance.SuccessAnimationNames[UnityEngine.Random.Range(0, MonoSingleton<Constants>.instance.SuccessAnimationNames.Length)];
		float animLength = 0f;
		GameManager.player.Idle(aniName);
		AudioController.Play(this._purchaseAudioID);
		AnimationState animationState = GameManager.player.GetComponent<Animation>()[GameManager.player.curAnimName];
		// Without an animation state for the current clip, the idle reset happens at once.
		// Otherwise it is scheduled by name after the clip's length.
		if (animationState == null)
		{
			this.InvokeStopResetAnimation();
			return;
		}
		animLength = animationState.length;
		base.Invoke("InvokeStopResetAnimation", animLength);
	}

	private void InvokeStopResetAnimation()
	{
		GameManager.player.Idle("Shop_Idle");
	}

	/// <summary>
	/// Rebuilds the current category, re-initializes the popup if an item is selected, refreshes
	/// the notification icons and recalculates the character's stats.
	/// </summary>
	public void RefreshCostuemObject()
	{
		this.RefreshCostuemObject(this.curState);
		if (this.curCostumeItem != null && this.detailPopup != null)
		{
			this.detailPopup.Init(base.gameObject, this.curCostumeItem);
		}
		this.RefreshNewIcons();
		MonoSingleton<PCDataManager>.instance.RefreshStat(MonoSingleton<HealthClubManager>.instance.GetCurCharStat());
	}

	public void SetNewIcons(Champion.UI.UINotificationIcon[] icons)
	{
		this.newIcons = icons;
	}

	private void RefreshNewIcons()
	{
		// A null or empty icon array is skipped. Otherwise each icon is refreshed in order.
		if (this.newIcons == null || this.newIcons.Length == 0)
		{
			return;
		}
		for (int i = 0; i < this.newIcons.Length; i++)
		{
			this.newIcons[i].Refresh();
		}
	}

	public void OnToggle()
	{
		this.RefreshCostuemObject();
	}
}
