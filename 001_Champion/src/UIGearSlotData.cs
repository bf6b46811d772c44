/*
 * Serializable set of widgets for one gear slot. Init hides the icon texture and then, when item
 * data is given, shows the icon, sets the rarity background and fills the main option type label.
 * Icon textures are shared through a per-panel cache keyed by icon name, so each icon is loaded
 * from resources once per panel. On MainPanel the icon stays hidden while a popup other than
 * GearSelectCataloguePopup is open.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Evdebex.StringTable;
using Evdebex.GameItem;
using Evdebex.Xml;


[Serializable]
public class UIGearSlotData
{
    [SerializeField] private UITexture _slot;
    [SerializeField] private UIGearListItemBackground _background;
    [SerializeField] private UILabel _typeLabel;

    public UIGearListItemBackground background { get { return _background; } }
    public UILabel typeLabel { get { return _typeLabel; } }

    /// <summary>
    /// Item data가 없는 벡글러브의 경우에는 아무것도 하지 않는다.
    /// slot을 가지고 있지 않은 벡글러브의 경우에는 background, mainOptionType만 설정한다.
    /// </summary>
    public void Init(GearItemData itemData, GearItem item)
    {
        // Hiding first means a null itemData leaves the slot blank instead of keeping an earlier
        // icon.
        InitObject();

        if(null != itemData)
        {
            SetSlot(itemData);
            _background.SetBackground((Rarity)itemData.rarity);
            SetMainOptionType(itemData);
        }

        if (null == item && null != itemData)
            item = MonoSingleton<GameItemManager>.instance.GetGearItem(itemData.itemID);
    }

    public void InitObject()
    {
        if(null != _slot)
            _slot.cachedGameObject.SetActive(false);
    }

    private void SetMainOptionType(GearItemData itemData)
    {
        if (null == _typeLabel)
            return;

        _typeLabel.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(itemData.mainOptionTypeString);
    }

    private void SetSlot(GearItemData itemData)
    {
        if (null == _slot)
        {
            return;
        }

        // An empty icon name returns early, so the slot stays hidden from InitObject.
        if (string.IsNullOrEmpty(itemData.iconName))
        {
            return;
        }

        // On MainPanel with no popup open the icon is shown. With an open popup it is shown only
        // for the catalogue popup.
        if (MonoSingleton<GameManager>.instance.sceneManager.sceneData.panelName.Equals("MainPanel"))
        {
            if(null != MonoSingleton<UIPopupManager>.instance.CurPopup)
            {
                if(MonoSingleton<UIPopupManager>.instance.CurPopup.name.Equals("GearSelectCataloguePopup") == false)
                    return;
            }
        }

        _slot.cachedGameObject.SetActive(true);
        // A cache hit is reused directly. A miss loads the icon with GetResourceIcon and stores it
        // under the current panel name and icon name for later slots.
        var cachedTexture = UILayerTextureCache.GetTextureCache(MonoSingleton<GameManager>.instance.sceneManager.sceneData.panelName, itemData.iconName);
        if (null != cachedTexture)
        {
            _slot.mainTexture = cachedTexture;
            return;
        }

        cachedTexture = itemData.GetResourceIcon();
        UILayerTextureCache.AddTextureCache(MonoSingleton<GameManager>.instance.sceneManager.sceneData.panelName, itemData.iconName, cachedTexture);
        _slot.mainTexture = cachedTexture;
    }
}
