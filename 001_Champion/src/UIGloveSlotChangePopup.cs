/*
 * Compares the previous and new glove for one slot before a swap. Both slot views and the equip
 * mark are initialised with SLOT_IDX from the intent. The content label names the new glove's main
 * option through the string table. The OK and cancel handlers come from the intent.
 */
using System.Collections.Generic;
using Evdebex.GameItem;
using Evdebex.Xml;
using UnityEngine;
using StringTable = Evdebex.StringTable;

public class UIGloveSlotChangePopup : UIPopupActivity
{
	[SerializeField]
	private UILabel _content;

	[SerializeField]
	private UIGloveSlotItem _prevGlove;

	[SerializeField]
	private UIGloveSlotItem _curGlove;

	[SerializeField]
	private UIGloveEquipMark _equipMark;

	public override void OnCreate(Intent it)
	{
		SetOnOK(it);
		SetOnCancel(it);
		GearItem prevGlove = (GearItem)it["PREV_GLOVE"];
		GearItem curGlove = (GearItem)it["CUR_GLOVE"];
		int slotIdx = (int)it["SLOT_IDX"];
		_prevGlove.Init(prevGlove, slotIdx, null);
		_curGlove.Init(curGlove, slotIdx, null);
		_equipMark.Init(slotIdx);
		GearItemData gear = GameItemTable.Instance.GetGear(curGlove.id);
		// The option name is looked up first and then inserted into the
		// Popup_EquivalentMainOptionGlove_Desc format.
		_content.text = BaseTable<StringTable.LangId, Dictionary<string, string>, StringTable.StringContainer, StringTable.StringTable>.Instance.Format("Popup_EquivalentMainOptionGlove_Desc", BaseTable<StringTable.LangId, Dictionary<string, string>, StringTable.StringContainer, StringTable.StringTable>.Instance.GetItem(gear.mainOptionTypeString));
	}

	public override void OnClose()
	{
	}
}
