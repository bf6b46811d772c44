/*
 * Shows the gear slots and lets the player pick one as the target when equipping. List entry i
 * maps to game slot index i+2 when _gloveSlot is set and to i+5 otherwise. RefreshSlot binds each
 * entry to the item in that slot and locks slots 3 to 6 by player level. OnEquipMode stores a
 * listener and lights outlines on the candidate slots. The next click on an outlined slot hands it
 * to the listener and clears the listener, while other clicks apply or open the gear. While a
 * listener is set, OnRefresh does nothing, so a pending selection keeps its outlines.
 */
using System;
using System.Collections.Generic;
using Evdebex;
using Evdebex.Constants;
using Evdebex.GameItem;
using Evdebex.Xml;
using TelteRex;
using UnityEngine;

public class UIGearSlot : MonoBehaviour
{
	public Action<UIGloveSlotItem> onEquipSlotListener
	{
		get
		{
			return this._onEquipSlotListener;
		}
		set
		{
			this._onEquipSlotListener = value;
		}
	}

	private void OnEnable()
	{
		this.OnRefresh();
	}

	private bool IsClanMode
	{
		get
		{
			return MonoSingleton<GameManager>.instance.curGameMode.ModeId == GameType.ClanDefenseGloveMode;
		}
	}

	[MaldivesService(eMaldivesService.OnRefresh)]
	public void OnRefresh()
	{
		if (this._onEquipSlotListener != null)
		{
			return;
		}
		this.ResetSlotOutlines();
		this.RefreshSlot();
	}

	public void RefreshSlot()
	{
		for (int i = 0; i < this.gloveSlotList.Count; i++)
		{
			if (!(this.gloveSlotList[i] == null))
			{
				int slotIndex = 0;
				// For example, entry 0 maps to slot 2 in the glove layout and to slot 5 otherwise,
				// and entry 1 maps to slot 3 or slot 6.
				if (this._gloveSlot)
				{
					slotIndex = i + 2;
				}
				else
				{
					slotIndex = i + 5;
				}
				GearItem gearItemFromSlotIdx = MonoSingleton<GameItemManager>.instance.GetGearItemFromSlotIdx((byte)slotIndex);
				this.gloveSlotList[i].Init(gearItemFromSlotIdx, slotIndex, new Action<UIGloveSlotItem>(this.OnGearSlotClick));
				this.SlotUnlockCheck(this.gloveSlotList[i]);
			}
		}
	}

	private void SlotUnlockCheck(UIGloveSlotItem slot)
	{
		if (slot == null)
		{
			return;
		}
		// Unlock levels are stored as doubles in the constant table and truncated to int here.
		int gear4SlotUnlockLevel = (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.CT_GEAR_4_SLOT_UNLOCK_LV];
		int gear5SlotUnlockLevel = (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.CT_GEAR_5_SLOT_UNLOCK_LV];
		int gear6SlotUnlockLevel = (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.CT_GEAR_6_SLOT_UNLOCK_LV];
		int gear7SlotUnlockLevel = (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.CT_GEAR_7_SLOT_UNLOCK_LV];
		int level = MonoSingleton<PCDataManager>.instance.level;
		bool isLocked = false;
		int levelLimit = 0;
		// Only slot indices 3 to 6 are gated, and any other index falls through unlocked. For
		// example, if the 4-slot constant were 25 and the player level 20, slot 3 would be locked
		// with limit 25.
		switch (slot.slotIndex)
		{
		case 3:
			isLocked = level < gear4SlotUnlockLevel;
			levelLimit = gear4SlotUnlockLevel;
			break;
		case 4:
			isLocked = level < gear5SlotUnlockLevel;
			levelLimit = gear5SlotUnlockLevel;
			break;
		case 5:
			isLocked = level < gear6SlotUnlockLevel;
			levelLimit = gear6SlotUnlockLevel;
			break;
		case 6:
			isLocked = level < gear7SlotUnlockLevel;
			levelLimit = gear7SlotUnlockLevel;
			break;
		}
		if (isLocked)
		{
			slot.LockSlot(levelLimit);
		}
		else
		{
			slot.UnLockSlot();
		}
	}

	public void ResetSlotOutlines()
	{
		this.ShowSlotOutline(false);
	}

	/// <summary>
	/// Locked slots are never outlined, even when show is true.
	/// </summary>
	private void ShowSlotOutline(bool show)
	{
		for (int i = 0; i < this.gloveSlotList.Count; i++)
		{
			UIGloveSlotItem slotItem = this.gloveSlotList[i];
			if (slotItem != null)
			{
				bool active = show && !slotItem.isLock;
				slotItem.SetActiveGlowOutline(active);
			}
		}
	}

	/// <summary>
	/// ATTACK selects list entry 0 and every other option type selects entry 1. In the non-glove
	/// layout these entries are slots 5 and 6.
	/// </summary>
	private void ShowGearSlotOutline(MainOptionType type)
	{
		int index = (type != MainOptionType.ATTACK) ? 1 : 0;
		UIGloveSlotItem slotItem = this.gloveSlotList[index];
		if (slotItem == null)
		{
			return;
		}
		bool active = !slotItem.isLock;
		slotItem.SetActiveGlowOutline(active);
	}

	/// <summary>
	/// Subtracting 2 inverts the glove-layout mapping, for example slot 4 becomes entry 2.
	/// </summary>
	private void ShowGearSlotOutline(byte slotIndex)
	{
		int index = slotIndex - 2;
		UIGloveSlotItem slotItem = this.gloveSlotList[index];
		if (slotItem == null)
		{
			return;
		}
		bool active = !slotItem.isLock;
		slotItem.SetActiveGlowOutline(active);
	}

	/// <summary>
	/// For a glove with a same-slot item, only that slot is outlined. For a glove without one,
	/// every unlocked slot is outlined. Non-glove gear outlines the slot matching its main option
	/// type.
	/// </summary>
	public void OnEquipMode(bool glove, GearItemData data, GearSlotItem sameSlot, Action<UIGloveSlotItem> onEquipSlotListener)
	{
		this._onEquipSlotListener = onEquipSlotListener;
		if (glove)
		{
			if (sameSlot != null)
			{
				this.ShowGearSlotOutline(sameSlot.SlotIdx);
			}
			else
			{
				this.ShowSlotOutline(true);
			}
		}
		else
		{
			this.ShowGearSlotOutline(data.mainOptionType);
		}
	}

	public void OnSlotMode()
	{
		this.ResetSlotOutlines();
	}

	/// <summary>
	/// A click on an outlined entry is passed to the listener once, and then the listener is
	/// cleared. Otherwise an empty slot is ignored. In glove mode an occupied slot applies its
	/// glove to the player before opening the left view, while the other mode only opens the view,
	/// with slot 5 mapping to entry 0.
	/// </summary>
	private void OnGearSlotClick(UIGloveSlotItem selected)
	{
		GearManagementMode gearManagementMode = (GearManagementMode)MonoSingleton<GameModeManager>.instance.curGameMode;
		if (gearManagementMode.menuMode == eMenuMode.GLOVE_MODE)
		{
			int index = selected.slotIndex - 2;
			if (this.gloveSlotList[index].isOnSelectGlowOutline)
			{
				this._onEquipSlotListener(selected);
				this._onEquipSlotListener = null;
				return;
			}
			if (selected.slotGlove == null)
			{
				return;
			}
			MonoSingleton<GameItemManager>.instance.ApplyGlove(GameManager.player, selected.slotGlove);
			this._rootPanel.LeftView.Open(selected.slotGlove.sn);
		}
		else
		{
			int index = (selected.slotIndex != 5) ? 1 : 0;
			if (this.gloveSlotList[index].isOnSelectGlowOutline)
			{
				this._onEquipSlotListener(selected);
				this._onEquipSlotListener = null;
				return;
			}
			if (selected.slotGlove == null)
			{
				return;
			}
			this._rootPanel.LeftView.Open(selected.slotGlove.sn);
		}
	}

	/// <summary>
	/// Forwards the set-gear state to every non-null entry.
	/// </summary>
	public void OnEquipSetGear(bool activated)
	{
		if (this.gloveSlotList == null)
		{
			return;
		}
		foreach (UIGloveSlotItem slotItem in this.gloveSlotList)
		{
			if (slotItem != null)
			{
				slotItem.OnEquipSetGear(activated);
			}
		}
	}

	[SerializeField]
	private UIGearManagementPanel _rootPanel;

	/// <summary>
	/// Non-null while an equip selection is pending. This also makes OnRefresh skip its refresh.
	/// </summary>
	private Action<UIGloveSlotItem> _onEquipSlotListener;

	[SerializeField]
	private bool _gloveSlot = true;

	[SerializeField]
	private List<UIGloveSlotItem> gloveSlotList = new List<UIGloveSlotItem>();
}
