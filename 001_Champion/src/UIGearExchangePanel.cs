/*
 * Exchanges the target gear, taken from the game context's TARGET_GEAR, for a chosen material
 * gear. RefreshMaterialGearsData filters the inventory into _materialGears, and OnScrolling binds
 * its entries to recycled rows. OnListItemClick stores the clicked gear in curMaterial and shows
 * its price and a notice. OnExchangeClick sends the request, and ExchangeResult shows the result
 * popup. It then makes the result gear the new target and rebuilds the candidate list from it.
 * curItem, curItemData and curMaterial are the state these steps share.
 */
using UnityEngine;
using System.Collections.Generic;
using Evdebex;
using Evdebex.GameItem;
using System;
using Evdebex.Xml;
using Evdebex.StringTable;
using Evdebex.Common;
using Evdebex.Constants;
using Champion.UI;
using TelteRex;

public class UIGearExchangePanel : UIPanelActivity
{
    GearItem curMaterial;
    GearItemData curItemData;
    GearItem _curItem;
    /// <summary>
    /// Setting a gear also caches its table data in curItemData. Setting null leaves curItemData at
    /// its previous value.
    /// </summary>
    private GearItem curItem
    {
        get { return _curItem; }
        set
        {
            _curItem = value;
            if (value != null)
                curItemData = GameItemTable.Instance.GetItemData(value.id) as GearItemData;
        }
    }

    [SerializeField]
    protected UIGearListItem _exchangeTarget;
    [SerializeField]
    protected UIGearListItem _exchangeMaterial;
    [SerializeField]
    protected UIGearListItem _defaultMaterial;
    [SerializeField]
    protected UIScoringNaturalNumber _exchangePrice;
    [SerializeField]
    protected TCImageButton _tryBtn;

    [SerializeField]
    private UIRecyclingScrollView _scrollview;
    List<GearItem> _materialGears;


    [SerializeField]
    GameObject _notMaterialNotice;

    [SerializeField]
    UILabel _notice;

    public override void OnEnter()
    {
        base.OnEnter();

        Intent it = GameManager.instance.GetContext();
        if (it != null)
        {
            if (it.Contains("TARGET_GEAR"))
            {
                curItem = it.GetValue<GearItem>("TARGET_GEAR");
            }
        }
        // Every entry starts with no material chosen, the try button disabled, a price of 0 and
        // the guide text.
        _exchangeTarget.init(curItem, gameObject, false, 1);
        _tryBtn.isEnabled = false;
        curMaterial = null;
        _exchangeMaterial.gameObject.SetActive(false);
        _notice.text = StringTable.Instance.GetItem("Scene_GlovesConvert_ConvertGuide");
        RefreshGold(0);

        RefreshMaterialGearsData();
    }

    public void OnExchangeClick()
    {
        if (curMaterial == null)
            return;

        // The method registers itself as the reconfirm callback before the check runs. If
        // CheckGearExchange returns false, the click ends without sending a request.
        GameItemManager.instance.onExchangeReconfirm = this.OnExchangeClick;
        if (!GameItemManager.instance.CheckGearExchange(this.curItem.sn, this.curMaterial.sn))
            return;

        // If either gear's sn matches the main glove's sn, the request is only sent after the
        // player confirms the guide popup.
        var isSafetyGlove = GameItemManager.instance.GetMainGlove().sn == curMaterial.sn 
            || GameItemManager.instance.GetMainGlove().sn == curItem.sn;
        if (isSafetyGlove)
        {
            UIPopupUtil.ShowCommonPopup(
            StringTable.Instance.GetItem("Popup_EquipmentGlovesGuide_Title"),
            StringTable.Instance.GetItem("Popup_EquipmentGlovesGuide_Des"),
            true,
            ()=> {
                GameItemManager.instance.RequestGearExchange(this.curItem.sn, this.curMaterial.sn, ExchangeResult);
            });
            return;
        }
        GameItemManager.instance.RequestGearExchange(this.curItem.sn, this.curMaterial.sn, ExchangeResult);
    }
    void ExchangeResult(Intent it)
    {
        if (it == null)
            return;
        // The reply must carry all three of EQUIP, RESULT and ITEM. If any is missing, the panel
        // does nothing, no popup is shown and the current selection is kept.
        if (!it.Contains("EQUIP") || !it.Contains("RESULT") || !it.Contains("ITEM"))
            return;


        bool equip = (bool)it["EQUIP"];
        bool result = (bool)it["RESULT"];
        GearItem resultGear = it["ITEM"] as GearItem;

        // When EQUIP is true, the gear whose id comes from the SafetyItemId constant is requested
        // into the glove slot, if the player holds one.
        if(equip ==true)
        {

            int safetyItemId = (int)Evdebex.Xml.BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.SafetyItemId];
            GearItem safetyItem = GameItemManager.instance.GetGearItem(safetyItemId);
            if (safetyItem != null)
                GameItemManager.instance.RequestItemEquip(safetyItem.sn, (short)ItemSlotType.Glove, null);

        }

        Intent popupResult = new Intent();
        // MAIN_GLOVE is set to curItem and SUB_GLOVE to curMaterial.
        popupResult["MAIN_GLOVE"] = curItem;
        popupResult["SUB_GLOVE"] = curMaterial;
        popupResult["RESULT_GEAR"] = resultGear;
        popupResult["EQUIP"] = equip;
        UIPopupUtil.ShowPopup("ExchangeResultPopup", popupResult);
        // The result gear becomes the new target, which changes which gears pass the rarity and
        // same-sn checks in the rebuild below.
        curItem = resultGear;
        _tryBtn.isEnabled = false;
        curMaterial = null;
        RefreshMaterialGearsData();

    }

    /// <summary>
    /// Reuses the same list instance on later calls, clearing it instead of allocating a new one.
    /// </summary>
    void RefreshMaterialGearsData()
    {
        if(_materialGears !=null)
        {
            _materialGears.Clear();
        }
        else
        {

            _materialGears = new List<GearItem>();
        }

        var gears = MaldivesInventory.GetItems(GameItemCategory.GEAR);

        GearItemData GearData = null;
        GearManagementMode parent = (GearManagementMode)MonoSingleton<GameModeManager>.instance.FindModeByType(GameType.GearManagementMode);
        for (int i=0;i<gears.Count;i++)
        {
            if (gears[i] == null)
                continue;

            var item = (GearItem)gears[i];
            if (CheckCreatePossible(item) == false)
                continue;


            GearData =  GameItemManager.instance.GetGearItemDataFromSn(item.sn);

            // Only gears of the parent mode's type are kept: armor in ARMOR_MODE, gloves in
            // GLOVE_MODE. Any other menu mode leaves the list empty.
            if (parent.menuMode == eMenuMode.ARMOR_MODE)
            {
                if (GearData.gearItemType == GearItemType.ARMOR)
                    _materialGears.Add(item);
            }
            else if (parent.menuMode == eMenuMode.GLOVE_MODE)
            {
                if (GearData.gearItemType == GearItemType.GLOVE)
                    _materialGears.Add(item);
            }
        }

        _materialGears.Sort(GameItemManager.Sort);

        // The scroll view is re-initialized with the new count, and the no-material notice is
        // shown exactly when that count is 0.
        _scrollview.Initialization(_materialGears.Count, OnScrolling);
        _notMaterialNotice.SetActive((_materialGears.Count > 0) ? false : true);
    }

    /// <summary>
    /// A gear can be a material only if it passes every rule below. It must differ from the target
    /// by sn and not be marked NotMaterial. It must have gear data of the same rarity as the
    /// target. Its DisableExchange flag must be clear, and it must be neither in a gear slot nor
    /// the main glove.
    /// </summary>
    bool CheckCreatePossible(GearItem item)
    {
        if (item == null)
            return false;

        if (curItem == null)
            return false;

        if (item.sn == curItem.sn)
            return false;

        if (item.NotMaterial == true)
            return false;

        GearItemData data = GameItemTable.Instance.GetItemData(item.id) as GearItemData;
        if (data == null)
            return false;


        if (curItemData == null)
            return false;
        if (data.rarity != curItemData.rarity)
            return false;


        // This tests one bit, so a gear whose disableMaterial includes DisableExchange among other
        // flags is still rejected.
        if ((data.disableMaterial & DisableMaterial.DisableExchange) == DisableMaterial.DisableExchange)
            return false;

        if(GameItemManager.instance.GetGearSlotItemFromSn(item.sn) != null)
            return false;

        if (GameItemManager.instance.GetMainGlove().sn == item.sn)
            return false;

        return true;
    }
    void OnScrolling(UIRecyclingListItem item, int index)
    {
        if (item == null || item.target == null)
            return;


        var listItem = item.target.GetComponent<UIGearListItem>();

        if (listItem == null)
            return;


        GearItem gear = GetGearItem(index);
        if (gear == null)
            return;

        listItem.init(gear, gameObject, true, 1);
        // Recycled rows can be bound many times, so the drag component is added only once per row
        // object.
        if (listItem.gameObject.GetComponent<UIRecyclingDragScrollView>() == null)
        {
            listItem.gameObject.AddComponent<UIRecyclingDragScrollView>();
        }
    }

    GearItem GetGearItem(int index)
    {
        if (_materialGears == null || index < 0 || index >= _materialGears.Count)
            return null;


        return _materialGears[index];
    }

    public void OnListItemClick(GameObject clickObject)
    {
        var listItem = clickObject.GetComponent<UIGearListItem>();
        if (listItem == null)
            return;

        curMaterial = listItem.Item;
        // The try button is enabled as soon as a list item is clicked. The price and notice below
        // are only updated when both gears have gear data.
        _tryBtn.isEnabled = true;

        _exchangeMaterial.gameObject.SetActive((curMaterial == null) ? false : true);

        var current = GameItemTable.Instance.GetItemData(curItem.id) as GearItemData;
        var target = GameItemTable.Instance.GetItemData(curMaterial.id) as GearItemData;
        if (current == null || target == null)
            return;


        int price = CommonLogicFunc.CalcGearCombinePrice(curItem, curMaterial);

        RefreshGold(price);
        _exchangeMaterial.init(curMaterial, gameObject, false, 1);
        // Notice cases are checked in this order. A same-brand gear with a different main option
        // type therefore gets BrandSame, while one matching both gets TypeBrandSame.
        if(current.itemID == target.itemID)
        {
            _notice.text = StringTable.Instance.GetItem("Scene_EqiupTrade_ExchangeResult_Desc_ItemSame");
        }
        else if(current.mainOptionType == target.mainOptionType && current.brandtype == target.brandtype)
        {
            _notice.text = StringTable.Instance.GetItem("Scene_EqiupTrade_ExchangeResult_Desc_TypeBrandSame");
        }
        else if (current.brandtype == target.brandtype)
        {
            _notice.text = StringTable.Instance.GetItem("Scene_EqiupTrade_ExchangeResult_Desc_BrandSame");
        }
        else if (current.mainOptionType == target.mainOptionType)
        {
            _notice.text = StringTable.Instance.GetItem("Scene_EqiupTrade_ExchangeResult_Desc_TypeSame");
        }
        else
        {
            _notice.text = StringTable.Instance.GetItem("Scene_EqiupTrade_ExchangeResult_Desc_UnSame");
        }
    }

    void RefreshGold(int gold)
    {
        if (_exchangePrice == null)
            return;
        _exchangePrice.Play(gold, 0.5f);
    }
}
