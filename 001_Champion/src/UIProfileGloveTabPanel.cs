/*
 * Shows a profile's glove slots and the details of the selected slot. OnEnterPanel reads Parcel
 * flags, fills slots 1 onward with the Parcel's sub gloves, sets the title, and selects slot 0
 * when a main glove is held. Each slot gets OnGloveSlotClick as its callback, which records the
 * index and redraws the name, level and options, or a locked or empty message for a slot without a
 * glove.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Evdebex;
using Evdebex.GameItem;
using Evdebex.Common;
using Loca = Evdebex.StringTable.StringTable;

public class UIProfileGloveTabPanel : UITabActivity
{
	[SerializeField]
	private UILabel _gloveTitle;
	[SerializeField]
	private GameObject _goGloveShopBtn;
	[SerializeField]
	private UILabel _gloveName;
	[SerializeField]
	private UILabel _gloveLevel;
	[SerializeField]
	private UIGearOptionContainer _mainOption;
	[SerializeField]
	private GameObject _subOptionObject;
	[SerializeField]
	private GameObject _gloveInfoObj;
	[SerializeField]
	private UILabel _selectedSlotDesc;
	[SerializeField]
	private UIGearOptionContainer[] _subOptions;


	[SerializeField]
	private List<UIGloveSlotItem> _gloveSlotItemList = new List<UIGloveSlotItem>();
	
	GearItem equipGlove;
	List<GearItem> subGloves;

	/// <summary>
	/// Last clicked slot; -1 means none since the panel was entered.
	/// </summary>
	int selectedSlotIndex = -1;

	short level;

	int myEquipGloveCount;

	bool isClanMode = false;


	public override void OnEnterPanel()
	{
		selectedSlotIndex = -1;

		if(Parcel.Contains("IS_MY_PROFILE"))
		{
			_goGloveShopBtn.SetActive( (bool)Parcel ["IS_MY_PROFILE"]);
		}

		if (Parcel.Contains("IS_CLAN_MODE")) {
			isClanMode = (bool)Parcel["IS_CLAN_MODE"];
		}

		OnRefreshGloveSlot();
		OnRefreshGloveTitle();

		if (equipGlove != null) {
			// Needs at least one entry in the slot list, or this indexing throws.
			_gloveSlotItemList [0].OnSlotClick();
		}
	}

	public override void OnLeavePanel()
	{
			
	}

	public override void OnClose()
	{

	}

	void OnRefreshGloveInfo(int slotIdx)
	{
		GearItem glove = null;

		// Slot 0 is the main glove and slots 1 and 2 are subGloves[0] and [1]; any other index, or
		// a sub slot past the list's end, leaves glove null.
		if(slotIdx == 0)
		{
			glove = equipGlove;
		}
		else if(slotIdx == 1 || slotIdx == 2) {
			if(subGloves != null && subGloves.Count > slotIdx - 1)
			{
				glove = subGloves[slotIdx - 1];
			}
		}

		_gloveName.cachedGameObject.SetActive( glove != null);
		_gloveLevel.cachedGameObject.SetActive( glove != null);
		_mainOption.gameObject.SetActive(glove != null);
		_gloveInfoObj.SetActive(glove != null);
		_subOptionObject.SetActive(glove != null);
		_selectedSlotDesc.cachedGameObject.SetActive ( glove == null);

		// The slot's lock state picks the message; an index past the slot list leaves the old
		// text.
		if(glove == null)
		{
			if (_gloveSlotItemList.Count > slotIdx) {
				if (_gloveSlotItemList [slotIdx].isLock) {
					_selectedSlotDesc.text = Loca.Instance.GetItem ("Scene_Profile_GlovesTap_Select_LockedSlot");
				} else {
					_selectedSlotDesc.text = Loca.Instance.GetItem ("Scene_Profile_GlovesTap_Select_NoneEquipSlot");	
				}
			}
			return;
		}

		GearItemData gloveItemData = GameItemTable.Instance.GetItemData (glove.id) as GearItemData;
		// Returns after the detail objects were already made visible above.
		if(gloveItemData == null)
			return;

		_gloveName.text = Loca.Instance.Format("Scene_Profile_GlovesTap_SelectGlovesName_Color", Loca.Instance.GetItem(gloveItemData.nameID));
		_gloveLevel.text = Loca.Instance.Format("Scene_Profile_GlovesTap_SelectGlovesLv_Color", (int)glove.level, CommonLogicFunc.GetGearCurMaxUpgradeLevel(glove));

		SetMainOption( glove, gloveItemData);
		SetSubOptions( glove, gloveItemData);
	}

	void SetMainOption(GearItem gloveItem, GearItemData gloveItemData)
	{
		if (_mainOption == null)	return;

		GearOption mainOption = null;
		GearOptionGroupType optionGroupType = GearOptionGroupType.MAIN;
		int levelIdx = 0;
		int value = 0;

		// With no owned item, the option comes from the item data at level index 1; otherwise the
		// glove's own level index is used.
		if (gloveItem == null) {
			mainOption = GearOptionTable.FindOption (gloveItemData, optionGroupType);
			levelIdx = 1;
		} else {
			mainOption = GearOptionTable.FindOption(gloveItem, optionGroupType);
			levelIdx = gloveItem.GetOptionLevelIndex(mainOption);
		}

		if (mainOption == null) return;

		value = mainOption.GetValueFromLevelIndex(levelIdx);
		
		_mainOption.Set (mainOption, value);
	}

	void SetSubOptions(GearItem gloveItem, GearItemData gloveItemData)
	{
		if(gloveItem != null && gloveItemData != null)
		{
			MonoSingleton<GameItemManager>.instance.SetSubGearOption(gloveItem, gloveItemData, _subOptions);
		}

		// Shown even when the sub-option fill above was skipped.
		if (_subOptionObject != null)
			_subOptionObject.SetActive(true);
	}

	void OnRefreshGloveSlot()
	{
		// Counts only sub gloves; if the key is absent, subGloves keeps any earlier list while the
		// count stays 0.
		myEquipGloveCount = 0;

		if( Parcel.Contains("SUB_GLOVES"))
		{
			subGloves = (List<GearItem>)Parcel ["SUB_GLOVES"];
			myEquipGloveCount += subGloves.Count;
		}
		// Starts at 1, leaving the main glove slot at index 0 untouched; filled slots are unlocked
		// and empty ones get null.
		for (int i = 1; i < _gloveSlotItemList.Count; ++i)
		{
			_gloveSlotItemList[i].isShowLockedPopup = false;

			if(subGloves != null && subGloves.Count > i - 1)
			{
				_gloveSlotItemList[i].Init(subGloves[i-1], i, OnGloveSlotClick);
				_gloveSlotItemList[i].UnLockSlot();
			}
			else {
				_gloveSlotItemList[i].Init(null, i, OnGloveSlotClick);
			}		
		}
	}

	void OnGloveSlotClick(UIGloveSlotItem selected)
	{
		selectedSlotIndex = selected.SlotIndex;
		OnRefreshGloveInfo(selected.SlotIndex);
	}

	void OnRefreshGloveTitle()
	{
		if (isClanMode) {
			_gloveTitle.text = Loca.Instance.GetItem ("Clan_DefencePage_DefenceGloves_Desc");
		} else {
			// Two sub gloves with a defaultSubGloveSlotCount of 2 format as 2 and 3.
			_gloveTitle.text = Loca.Instance.Format("Scene_Profile_GlovesTap_EquipGlovesGuide", myEquipGloveCount, GameItemManager.defaultSubGloveSlotCount +1);
		}
	}

	public void OnGoGloveShopClick()
	{
		GameManager.instance.ChangeGameMode(GameType.ShowGloveShop);
	}
}
