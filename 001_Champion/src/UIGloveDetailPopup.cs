/*
 * Detail popup for a glove, built from the intent values IS_PLAYER, ITEM and ITEM_DATA. When there
 * is an owned item, it fills level, experience score, main option and sub options from that item,
 * and looks up the table data if ITEM_DATA is absent. When there is no item, SetDefaultGloveInfo
 * shows table defaults instead. The OK button asks the popup manager to close a popup.
 */
using UnityEngine;
using System.Collections.Generic;
using Evdebex.GameItem;
using Evdebex.Xml;
using Evdebex.StringTable;
using Evdebex.Constants;
using Evdebex.Common;

public class UIGloveDetailPopup : UIPopupActivity
{
	[SerializeField] private UIGloveShopListItem gloveUI;
	[SerializeField] private UILabelHelper popupTitle;
	[SerializeField] private UILabel curlevel;
	[SerializeField] private UILabel maxlevel;
	[SerializeField] private UILabelHelper gloveType;
	[SerializeField] protected UILabelHelper gloveName;
	[SerializeField] private UIScoringNaturalNumber scoring;
	[SerializeField] private UILabelHelper okButtonText;
	[SerializeField] private UIGearOptionContainer _MainOption;
	[SerializeField] private GameObject _SubOptionObject;
	[SerializeField] private UIGearOptionContainer[] _SubOptions;

	private GearItemData gearData;
	private GearItem gloveItem;

	protected string txtCurLevel
	{
		get { return curlevel != null ? curlevel.text : string.Empty; }
		set { if (curlevel != null) { curlevel.text = value; } }
	}

	protected string txtMaxLevel
	{
		get { return maxlevel != null ? maxlevel.text : string.Empty; }
		set { if (maxlevel != null) { maxlevel.text = value; } }
	}

	public override void OnCreate(Intent it)
	{
		// The bool unboxing needs IS_PLAYER to hold a bool, and a null value there throws.
		bool isPlayer = (bool)it["IS_PLAYER"];
		gloveItem = (GearItem)it["ITEM"];
		gearData = (GearItemData)it["ITEM_DATA"];

		if (gloveItem == null)
		{
			// Without an item, ITEM_DATA must be non-null, because the default path dereferences
			// it when it walks the option groups.
			SetDefaultGloveInfo(it);
			return;
		}

		if (gloveItem != null && gearData == null)
		{
			gearData = GameItemTable.Instance.GetItemData(gloveItem.id) as GearItemData;
		}

		if (gloveItem == null && gearData == null)
		{
			return;
		}

		bool isEnableCustomize = isPlayer ? TelteRex.MaldivesInventory.IsOwnItem(gearData.itemID) : true;

		SetGloveInfo();
		SetMainOption();
		SetSubOptions();
	}

	public override void OnClose()
	{
	}

	public void SetGloveInfo()
	{
		if (gearData == null)
			return;

		long exp = 0;
		// A data-only glove has no experience, so exp stays 0 when it is passed to the scoring
		// display.
		long leftMostExp = (long)ConstantTable.Instance.Get(ConstantsType.GLOVE_LEFTMOST_EXP);

		if (gloveItem == null) 
		{
			gloveUI.init(gearData, this.gameObject, true);
		} 
		else
		{
			exp = gloveItem.Exp;
			gloveUI.init(gloveItem, this.gameObject, true);
		}

		if (scoring != null)
			scoring.Init(exp, 0, leftMostExp);

		// Level Label
		int curLevel = (gloveItem != null) ? gloveItem.level : 1;
		int maxLevel = CommonLogicFunc.GetGearCurMaxUpgradeLevel(gloveItem);

		txtCurLevel = StringTable.Instance.Format("Popup_GlovesUpgrade_NowLevel", curLevel);
		txtMaxLevel = StringTable.Instance.Format("Popup_GlovesUpgrade_MaxLevel", maxLevel);

		popupTitle.DoRefresh(new object[] { StringTable.Instance.GetItem(gearData.nameID) });
		gloveType.DoRefresh(new object[] { StringTable.Instance.GetItem(gearData.mainOptionTypeString) });

		if (gloveName != null)
		{
			string comName = StringTable.Instance.GetItem(gearData.nameID);
			gloveName.SetTextWithId("Popup_GlovesUpgrade_GlovesName_Color", new object[] { comName });
		}
	}

	void SetDefaultGloveInfo(Intent it)
	{
		if (gloveItem != null)
		{
			return;
		}

		// GearOptions
		SetMainOption();
		SetGloveInfo();

		int index = 0;
		// Starts at index 1, so it skips the first option group, and takes only the first value
		// each remaining group's dictionary enumerates. With four groups, _SubOptions slots 0 to 2
		// are filled, so the array needs at least one entry fewer than the group count.
		for (int i = 1; i < gearData.OptionGroupIDs.Count; ++i)
		{
			Dictionary<int, GearOption> gearOptionDic = Evdebex.GameItem.GearOptionTable.Instance.GetOptionGroup(gearData.OptionGroupIDs[i]);
			foreach (var option in gearOptionDic.Values)
			{
				_SubOptions[index++].Set(option);
				break;
			}
		}
	}

	protected void SetMainOption()
	{
		if (_MainOption == null)
			return;

		if (gloveItem == null && gearData == null)
			return;

		GearOption mainOption = null;
		GearOptionGroupType type = GearOptionGroupType.MAIN;

		int level = 0;
		int value = 0;

		if (gloveItem == null)
		{
			mainOption = GearOptionTable.FindOption(gearData, type);
			// The level is an option level index, and index 1 is the default used for a glove
			// without an item.
			level = 1;	// Index
		}
		else
		{
			mainOption = GearOptionTable.FindOption(gloveItem, type);
			level = gloveItem.GetOptionLevelIndex(mainOption);
		}

		if (mainOption == null)
			return;

		value = mainOption.GetValueFromLevelIndex(level);
		_MainOption.Set(mainOption, value);
	}

	protected void SetSubOptions()
	{
		// Sub options are filled only for an owned item, but the container is shown in both cases.
		if (gloveItem != null && gearData != null)
		{
			GameItemManager.instance.SetSubGearOption(gloveItem, gearData, _SubOptions);
		}

		if (_SubOptionObject != null)
			_SubOptionObject.SetActive(true);
	}

	protected void HideSubOptions()
	{
		if (_SubOptionObject == null)
			return;

		_SubOptionObject.SetActive(false);
	}

	public void OnOkClick()
	{
		MonoSingleton<UIPopupManager>.instance.ClosePopup();
	}
}
