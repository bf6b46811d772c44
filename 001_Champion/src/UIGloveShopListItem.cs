/*
 * A list cell that can show a glove from the item table, an owned glove, an inventory-expansion
 * button with a price, or an empty placeholder. Each init variant switches which root object is
 * visible, fills the shared glove slot view, and sets the sort-friendly object name. Clicks go
 * first to the onClick delegate, or otherwise to the target panel by Unity message. For owned
 * gloves it also creates, updates or destroys an equip-mark child that shows which gear slot holds
 * the glove.
 */
using System;
using DG.Tweening;
using TelteRex;
using UnityEngine;

public class UIGloveShopListItem : MonoBehaviour
{
	public Evdebex.GameItem.GearItem currentGearItem => curGlove;

	public Evdebex.GameItem.GearItemData currentGearItemData => dicGearItem;

	[SerializeField] private UITexture icon;
	[SerializeField] private UIGloveOverlayMark overlay;
	[SerializeField] private GameObject selectmark;

	[SerializeField] private UIGloveSlotData _uiGloveData;
	[SerializeField] private UISprite _gloveTypeSprite;

	[SerializeField] private GameObject _gloveRoot;
	[SerializeField] private GameObject _dummyRoot;
	[SerializeField] private GameObject _inventroyRoot;
	[SerializeField] private UILabel _inventoryPrice;

	/// <summary>
	/// Set by the table-data init and initDictionary; the owned-glove init leaves it untouched.
	/// </summary>
	private Evdebex.GameItem.GearItemData dicGearItem;
	/// <summary>
	/// Set only by the owned-glove init and replaced by OnRefreshGearItem; the expansion and dummy
	/// setups clear it.
	/// </summary>
	private Evdebex.GameItem.GearItem curGlove;

	/// <summary>
	/// Fallback receiver of the OnListItemClick message when onClick is null; also checked by
	/// RefreshEquipMark for a detail popup.
	/// </summary>
	private GameObject targetPanelObject;
	private GameObject AchiCompleteEffect;

	private bool isPurchased = false;

	private GameObject lockImage;

	public static string GetNameFromItem(Evdebex.GameItem.GearItem item)
	{
		Evdebex.GameItem.GearItemData itemdata = Evdebex.GameItem.GameItemTable.Instance.GetItemData(item.id) as Evdebex.GameItem.GearItemData;
		if (itemdata != null)
		{
			// Subtracting from 100 puts higher values first when names are compared as strings,
			// for values 1 to 99. For example, rarity 3, level 7 and id 1234 give "97_93_1234".
			return $"{(100 - itemdata.rarity):00}_{(100 - item.level):00}_{item.id}";
		}
		else
		{
			return $"{(100 - item.level):00}_{item.id}";
		}
	}

	public static string GetNameFromItem(Evdebex.GameItem.GearItemData itemData)
	{
		// Adds instead of subtracts and has no zero padding, so rarity 3 and itemID 55 give
		// "103_55".
		return $"{(100 + itemData.rarity)}_{itemData.itemID}";
	}

	public Evdebex.GameItem.GearItem Item { get { return curGlove; } }

	public void init(Evdebex.GameItem.GearItemData item, GameObject target, bool isShowNotOwn)
	{
		ShowRoot(_gloveRoot);

		dicGearItem = item;
		targetPanelObject = target;

		name = GetNameFromItem(item);

		CreatePresentBox();

		overlay.Init(null);

		InitGloveData(item, null);

		if (isShowNotOwn)
		{
			InitOwnitem(item.itemID);
		}

		SetSelectMark(false);
		_gloveTypeSprite.SetMainOptionTypeSprite(item.mainOptionType);
	}

	public void init(Evdebex.GameItem.GearItem item, GameObject target, bool isShowNotOwn)
	{
		var itemData = Evdebex.GameItem.GameItemTable.Instance.GetItemData(item.id) as Evdebex.GameItem.GearItemData;
		// Returns before any state changes, so a cell whose id has no gear data keeps its earlier
		// contents.
		if (itemData == null)
			return;

		ShowRoot(_gloveRoot);

		curGlove = item;
		targetPanelObject = target;

		name = GetNameFromItem(item);

		overlay.Init(item);

		InitGloveData(itemData, item);

		if (isShowNotOwn)
		{
			InitOwnitem(item.id);
		}

		SetSelectMark(false);

		RefreshEquipMark();
		_gloveTypeSprite.SetMainOptionTypeSprite(itemData.mainOptionType);
	}

	public System.Action<UIGloveShopListItem> onClick;

	public void init(Evdebex.GameItem.GearItem item, GameObject target, System.Action<UIGloveShopListItem> click_listener)
	{
		init(item, target, true);

		onClick = click_listener;
	}

	public void initForInventoryExpansion(int price, Action<UIGloveShopListItem> click_listener)
	{
		name = "Expansion";

		onClick = click_listener;
		curGlove = null;

		// Hides the glove root and the equip mark, leaving only the price button visible.
		ShowRoot(_inventroyRoot);

		_inventoryPrice.text = price.ToString();

		targetPanelObject = null;
	}

	public void initForDummySlot()
	{
		name = "GloveShopListItem(Clone)";

		onClick = null;
		curGlove = null;

		ShowRoot(_dummyRoot);

		targetPanelObject = null;
	}

	/// <summary>
	/// Activates only the root equal to showObj and deactivates the rest, skipping unassigned
	/// roots. The equip mark follows the glove root, so it stays hidden in expansion and dummy
	/// modes.
	/// </summary>
	void ShowRoot(GameObject showObj)
	{
			if (_dummyRoot != null)
			{
				_dummyRoot.SetActive(_dummyRoot == showObj);
			}

			if (_gloveRoot != null)
			{
				_gloveRoot.SetActive(_gloveRoot == showObj);
			}

			if (_markInstance != null)
			{
				_markInstance.gameObject.SetActive(_gloveRoot == showObj);
			}

			if (_inventroyRoot != null)
			{
				_inventroyRoot.SetActive(_inventroyRoot == showObj);
			}
	}

	private void InitGloveData(Evdebex.GameItem.GearItemData itemData, Evdebex.GameItem.GearItem item)
	{
		if (_uiGloveData != null)
		{
			_uiGloveData.Init(itemData, item, true, true);
		}
	}

	private void InitGloveData(Evdebex.GameItem.GearItemData itemData)
	{
		if (_uiGloveData == null)
			return;

		_uiGloveData.Init(itemData, null, false, false);
	}

	UIRecyclingDragScrollView _dragScrollView;
	public void SetDragScrollView()
	{
		// The component is added at most once; a later call reuses the cached or existing one.
		if (_dragScrollView != null)
			return;

			_dragScrollView = gameObject.GetComponent<UIRecyclingDragScrollView>();
			if (_dragScrollView == null)
			_dragScrollView = gameObject.AddComponent<UIRecyclingDragScrollView>();
	}

	public void initDictionary(Evdebex.GameItem.GearItemData item, GameObject target)
	{
		dicGearItem = item;
		targetPanelObject = target;

		name = GetNameFromItem(item);

		overlay.Init(null);

		InitGloveData(item);
		InitPurchased(item.itemID);

		// ShowRoot is not called here, so the glove root and equip mark keep whatever active state
		// they already had.
		if (_dummyRoot != null)
		{
			_dummyRoot.SetActive(false);
		}

		if (_inventroyRoot != null)
		{
			_inventroyRoot.SetActive(false);
		}

		SetSelectMark(false);
		_gloveTypeSprite.SetMainOptionTypeSprite(item.mainOptionType);
	}

	private void InitOwnitem(int itemID)
	{
		if (_uiGloveData != null || itemID <= 0)
		{
			_uiGloveData.SetOwn(itemID);
		}
	}

	private void InitPurchased(int itemID)
	{
		if (_uiGloveData != null || itemID <= 0)
		{
			_uiGloveData.SetPurchased(itemID);
		}
	}

	public void SetSelectMark(bool active)
	{
		if (selectmark != null)
		{
			selectmark.SetActive(active);
		}
	}

	/// <summary>
	/// Call When User Click This ListItem
	/// </summary>
	private void OnItemClick()
	{
		if (overlay != null)
		{
			overlay.ClickItem();
		}

		// A delegate takes priority. The panel message is sent only when no delegate is set, and
		// DontRequireReceiver stops Unity from logging an error if nothing handles it.
		if (onClick != null)
		{
			onClick(this);
		}
		else if (targetPanelObject != null)
		{
			targetPanelObject.SendMessage("OnListItemClick", gameObject, SendMessageOptions.DontRequireReceiver);
		}

		if (AchiCompleteEffect != null)
		{
			// The achievement effect is destroyed on the first click after it is assigned.
			Destroy(AchiCompleteEffect);
		}
	}

	private void CreatePresentBox()
	{
		// Shows the real icon only for an owned glove or one with no achievement; otherwise the
		// icon is left as it was.
		if (MaldivesInventory.IsOwnItem(dicGearItem.itemID) || dicGearItem.achievementID == -1)
		{
			LockImageReset();
			return;
		}
	}

	private void LockImageReset()
	{
		icon.cachedGameObject.SetActive(true);
		icon.mainTexture = dicGearItem.GetResourceIcon();
		
		if (lockImage != null)
		{
			lockImage.SetActive(false);
		}
	}


	public void OnRefreshGearItem(Evdebex.GameItem.GearItem newItem)
	{
		if (newItem == null || curGlove == null)
			return;

		// Matches on serial number, so an update for a different glove is ignored.
		if (newItem.sn != curGlove.sn)
			return;

		curGlove = newItem;
	}

	private UIGloveEquipMark _markInstance = null;

	public void RefreshEquipMark()
	{
		// The non-short-circuit | always runs both checks, including the clan defense lookup.
		var hasEquipped = GameItemManager.instance.IsEquip(curGlove) | ClanManager.instance.IsEquippedClanDefenseGlove(curGlove.sn);
		if (!hasEquipped)
		{
			if (_markInstance != null)
			{
				GameObjectUtils.SafeDestroy(_markInstance.gameObject);
				_markInstance = null;
			}
			return;
		}

		// detail popup에서는 무기 창에서 탈착시 장착마크가 사라져보이도록 한다.
		if (targetPanelObject != null)
		{
			var popup = targetPanelObject.GetComponent<UIGloveDetailPopup>();
			// A detail popup showing a glove with serial -1 drops the mark, so the mark disappears
			// when the glove is taken off.
			if (popup != null && curGlove.sn == -1)
			{
				if (_markInstance != null)
				{
					GameObjectUtils.SafeDestroy(_markInstance.gameObject);
					_markInstance = null;
				}
				return;
			}
		}

		var slotItem = GameItemManager.instance.GetGearSlotItemFromSn(curGlove.sn);
		// A glove with no slot entry is marked as slot 0.
		var slotIndex = slotItem == null ? (byte)0 : slotItem.SlotIdx;

		if (_markInstance == null)
		{
			_markInstance = CreateEquipMark();
		}
		_markInstance.Init(slotIndex, curGlove.sn);
	}

	/// <summary>
	/// 메인글러브인지 서브글러브인지 강제적으로 표시한다.
	/// </summary>
	public void SetEquipMark(bool mainGlove)
	{
		if (_markInstance == null)
		{
			_markInstance = CreateEquipMark();
		}
		// Slot 0 means main glove and 1 means sub glove; -1 is passed as the serial when no glove
		// is set.
		_markInstance.Init(mainGlove ? (byte)0 : (byte) 1, curGlove != null ? curGlove.sn : -1);
	}

	private UIGloveEquipMark CreateEquipMark()
	{
		var prefabPath = MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.UIITEM, "GloveEquipMark");
		return GameObjectUtils.AttatchObject<UIGloveEquipMark>(transform, prefabPath);
	}

	public void SetForceLimit(int limitCount, bool isOn)
	{
		if(_uiGloveData != null)
			_uiGloveData.SetForceLimit(limitCount,isOn);
	}
}
