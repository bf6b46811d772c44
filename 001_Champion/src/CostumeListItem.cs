/*
 * Drives one entry of a costume list. Init clears all four overlay marks, stores the item data and
 * click callback, and passes the data to the costume view. When overlays are requested, it then
 * works out the lock, new-notification and wrong-size marks from GameItemManager state. Each mark
 * is built from a prefab under the container the first time it must be shown, and is only toggled
 * after that. Clicks go to the stored callback along with this list item.
 */
using Champion.UI;
using Evdebex.GameItem;
using System;
using UnityEngine;

public class CostumeListItem : MonoBehaviour
{
    [SerializeField] private UICostumeItem costumeUI;
    [SerializeField] private UINotificationIcon newIcon;
    [SerializeField] private Transform container;

    /// <summary>
    /// All four marks start null and are created by their Set method on first need, so a null mark
    /// means it has never been shown.
    /// </summary>
    private GameObject lockMark, equipMark, hidedMark, wrongMark;

    CostumeItemData _itemData;
    public CostumeItemData Item { get { return this._itemData; } }

    private Action<CostumeListItem, bool> _onClick;

    private void Awake()
    {
        // Marks are parented under the container, or under this object's own transform when the
        // inspector leaves it empty.
        if (container == null)
        {
            container = transform;
        }
    }

    public void Init(CostumeItemData itemData, Action<CostumeListItem, bool> onClick, bool isOverlay = true)
    {
        // Marks are cleared before the null check, so a reused entry shows no stale overlays even
        // for null data; a null item keeps the previous item data and callback.
        SetHided(false);
        SetLocked(false);
        SetEquiped(false);
        SetWrong(false);

        if (itemData == null)
            return;

        _itemData = itemData;
        _onClick = onClick;

        if (costumeUI != null)
        {
            costumeUI.Set(itemData);
        }

        // With isOverlay false, only the costume view is updated and every mark stays cleared.
        if (isOverlay)
        {
            RefreshOverLayIcon();
            SettingNewOverlayIcon();
            RefreshWrongSizeIcon();
        }
    }

    void SettingNewOverlayIcon()
    {
        if (_itemData == null || newIcon == null) return;

        // The new-notification icon is shown only for costumes that are not equipped; for equipped
        // ones it is hidden and formatting is skipped.
        bool isEquip = MonoSingleton<GameItemManager>.instance.IsEquipCostume(_itemData.itemID);
        newIcon.gameObject.SetActive(!isEquip);

        if (isEquip)
            return;
        
        newIcon.Format(_itemData.costumeType, _itemData.itemID);
        newIcon.Refresh();
    }

    /// <summary>
    /// Needs _itemData set by Init. Only athleisure tops, athleisure bottoms and robes can be
    /// flagged, and only when their dependencyID is nonzero and differs from the manager's current
    /// one. For example, dependencyID 3 against a current 5 shows the wrong mark, while
    /// dependencyID 0 never does.
    /// </summary>
    public void RefreshWrongSizeIcon()
    {
        if (_itemData.costumeType == CostumeType.AthleisureTop ||
            _itemData.costumeType == CostumeType.AthleisureBottom ||
            _itemData.costumeType == CostumeType.Robe)
        {
            if (_itemData.dependencyID != 0 && MonoSingleton<GameItemManager>.instance.depenencyId != _itemData.dependencyID)
            {
                SetWrong(true);
                return;
            }
        }

        SetWrong(false);
    }

    bool IsDefaultItem(CostumeItemData item)
    {
        // A type default counts when one exists (-1 means none), except for gloves. Otherwise the
        // face-dependency entry for the item's dependencyID may list this item for its costume
        // type.
        int defaultId = GameItemManager.GetDefaultCostumeID(item.costumeType);
        if (item.costumeType != CostumeType.GLOVES && defaultId != -1 && item.itemID == defaultId)
            return true;

        FaceDependencyData info = Evdebex.Xml.BaseTable<int, CostumeItemData, CostumeItemContainer, CostumeItemTable>.Instance.GetFaceDependencyInfo(item.dependencyID);
        if (info != null)
        {
            int? id = info[item.costumeType];
            if (id != null && id.Value == item.itemID)
                return true;
        }

        return false;
    }

    void RefreshOverLayIcon()
    {
        // Unowned costumes get the lock mark.
        var _own = MonoSingleton<GameItemManager>.instance.IsOwnCostume(_itemData.itemID);
        SetLocked(!_own);
    }

    public void OnItemClick()
    {
        if (_onClick != null)
        {
            // This handler always passes true as the flag.
            _onClick(this, true);
        }
    }

    public void SetLocked(bool locked)
    {
        // All four Set methods work the same way: an existing mark is toggled, and a missing one
        // is created only when it must be shown, so hiding never builds an object.
        if (lockMark != null)
        {
            lockMark.SetActive(locked);
        }
        else if (locked)
        {
            lockMark = GameObjectUtils.AttatchObject(container, MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.UIITEM, "costumeLockMark"));
            lockMark.SetActive(locked);
        }
    }

    public void SetEquiped(bool equiped)
    {
        if (equipMark != null)
        {
            equipMark.SetActive(equiped);
        }
        else if (equiped)
        {
            equipMark = GameObjectUtils.AttatchObject(container, MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.UIITEM, "costumeEquipMark"));
            equipMark.SetActive(equiped);
        }
    }

    public void SetHided(bool hided)
    {
        if (hidedMark != null)
        {
            hidedMark.SetActive(hided);
        }
        else if (hided)
        {
            hidedMark = GameObjectUtils.AttatchObject(container, MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.UIITEM, "costumeHideMark"));
            hidedMark.SetActive(hided);
        }
    }

    public void SetWrong(bool wrong)
    {
        if (wrongMark != null)
        {
            wrongMark.SetActive(wrong);
        }
        else if (wrong)
        {
            wrongMark = GameObjectUtils.AttatchObject(container, MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.UIITEM, "costumeWrongMark"));
            wrongMark.SetActive(wrong);
        }
    }
}
