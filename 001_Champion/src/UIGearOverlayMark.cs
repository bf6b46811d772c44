/*
 * Draws the marks over a gear icon: level with a max tag, a new-item notification, an experience
 * bonus, a lock and a changed-gear mark. Init stores the item and then runs each refresh step, and
 * every step reads _gearItem. A null item returns before anything is stored, leaving the overlay
 * unchanged. Each step skips its part when the object it needs is not assigned.
 */
using UnityEngine;
using Evdebex.GameItem;
using Champion.UI;
using Evdebex.Common;
using Evdebex.StringTable;
using System.Collections.Generic;
using Evdebex.Xml;

public class UIGearOverlayMark : MonoBehaviour
{
	[SerializeField]
	private UINotificationIcon iconNew;

	[SerializeField]
	private GameObject _lockMark = null;

    [SerializeField]
    private GameObject _changeGearMark = null;

    [SerializeField]
	private GameObject _normalLevelGroup = null;

	[SerializeField]
	private GameObject _sponsorLevelGroup = null;

    [SerializeField]
    private GameObject _normalMax = null;

    [SerializeField]
    private GameObject _sponsorMax = null;

    [SerializeField]
	private UILabelHelper _normalLevel;

	[SerializeField]
	private UILabelHelper _sponsorLevel;

	[SerializeField]
	private GameObject _expMark;

	[SerializeField]
	private UILabelHelper _expLabel = null;

	private GearItem _gearItem;

	/// <summary>
	/// addRate is an experience multiplier where 1 means no bonus; passing true for isSlotGlove
	/// skips the new-item icon setup.
	/// </summary>
	public void Init(GearItem item, decimal addRate = 1m, bool isSlotGlove = false)
	{
		if (item == null)
			return;

		_gearItem = item;

		RefreshLevel();
		if(false == isSlotGlove)
			InitNewIcon();
		RefreshExpMark(addRate);
		RefreshLockMark();
        RefreshIconChangeMark();
    }

	public void ClickItem()
	{
		if (iconNew != null)
		{
			iconNew.OnClick();
		}
	}

	private void RefreshLevel()
	{
		if (_normalLevelGroup != null && _sponsorLevelGroup != null)
		{
			// A brand level above zero shows the sponsor group instead of the normal one.
			var isSponsor = _gearItem.BrandLevel > 0;
			_sponsorLevelGroup.SetActive(isSponsor);
			_normalLevelGroup.SetActive(!isSponsor);

            // Max means the level is at or above the current cap from CommonLogicFunc; both max
            // marks and both level labels are updated with realLevel, whichever group is visible.
            var isMaxUpgradeCurRank = CommonLogicFunc.GetGearCurMaxUpgradeLevel(_gearItem) <= _gearItem.level;

            _normalMax.SetActive(isMaxUpgradeCurRank);
            _sponsorMax.SetActive(isMaxUpgradeCurRank);

			_normalLevel.DoRefresh(_gearItem.realLevel);
			_sponsorLevel.DoRefresh(_gearItem.realLevel);
		}
	}

	private void RefreshExpMark(decimal addRate)
	{
		if(_expMark == null)
		{
			return;
		}

		// Only a rate above 1 shows the mark; the label shows it as a rounded percentage, e.g. 1.5
		// becomes 150 and 1.234 becomes 123.
		if (addRate > 1)
		{
			_expMark.SetActive(true);
			if (_expLabel != null)
			{
				_expLabel.DoRefresh(decimal.Round(addRate * 100));
			}
		}
		else
		{
			_expMark.SetActive(false);
		}
	}

	/// <summary>
	/// Accepts a newer copy of the same item, matched by sn; any other item is ignored.
	/// </summary>
	private void RefreshLockMark(GearItem item)
	{
		if (item == null)
			return;

		if (_gearItem.sn != item.sn)
			return;

		_gearItem = item;

		RefreshLockMark();
	}

	private void RefreshLockMark()
	{
		if (_lockMark == null)
			return;

		_lockMark.SetActive(_gearItem.NotMaterial);
	}

    private void RefreshIconChangeMark()
    {
        if (_changeGearMark == null)
            return;

        // Any ChangedId other than 0 shows the changed-gear mark.
        _changeGearMark.SetActive((_gearItem.ChangedId == 0) ? false : true);
    }

    private void InitNewIcon()
	{
		if (iconNew == null)
			return;

		// Only items whose table category is GEAR and that have gear data get a notification,
		// keyed by gear type, main option type and the item's sn.
		var itemData = GameItemTable.Instance.GetItemData(_gearItem.id);

		if (itemData.category != GameItemCategory.GEAR)
			return;

		var gearItemData = Evdebex.Xml.BaseTable<int, GearItemData, GearItemContainer, GearItemTable>.Instance.Get(_gearItem.id);

		if (gearItemData == null)
			return;

        iconNew.Format(gearItemData.gearItemType, gearItemData.mainOptionType, _gearItem.sn);

		iconNew.Refresh();
    }

    private string GetGearLevelString(int level)
	{
		return string.Format(BaseTable<LangId, Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem("Icon_Equip_Lv"), level);
	}
}
