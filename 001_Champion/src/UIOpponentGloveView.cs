/*
 * Shows the details of one opponent glove. Init takes the gear item and its data. When only the
 * item is given, it looks the data up by item id. Once data exists, it activates the view and
 * fills the name, type, experience bar, level, options and list item. Without an item, the level
 * shows 1 against the constants' limit-break term and experience shows 0, so table data alone can
 * still be displayed. The stored data also feeds the acquisition-path popup.
 */
using System.Collections.Generic;
using Evdebex.StringTable;
using UnityEngine;

/// <summary>
/// 상대방 글러브 정보 뷰 (52번 뷰)
/// </summary>
public class UIOpponentGloveView : MonoBehaviour
{
    [SerializeField] UIGloveShopListItem _listItem;
    [SerializeField] UIGearOptionContainer[] _options;
    [SerializeField] UILabel _gloveName;
    [SerializeField] UILabel _gloveType;
    [SerializeField] UILabelHelper _gloveLevel;
    [SerializeField] UIScoringNaturalNumber scoringExp;
    private Evdebex.GameItem.GearItem _item;
    private Evdebex.GameItem.GearItemData _itemData;

    public void Init(Evdebex.GameItem.GearItem item, Evdebex.GameItem.GearItemData itemData, bool mainGlove)
    {
        _item = item;
        _itemData = itemData;
        // The as-cast yields null when the table entry is not gear data, and that ends Init early.
        if (itemData == null && item != null)
            _itemData = itemData = Evdebex.GameItem.GameItemTable.Instance.GetItemData(item.id) as Evdebex.GameItem.GearItemData;

        // The view stays in its current active state when the item data is missing.
        if (itemData == null)
            return;

        gameObject.SetActive(true);

        InitGlove(mainGlove);
    }

    private void InitGlove(bool mainGlove)
    {
        if (_gloveName != null)
        {
            // The localized glove name is inserted into a separate colored name format.
            _gloveName.text = Evdebex.Xml.BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_GlovesInfo_GlovesName_Color", Evdebex.Xml.BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(_itemData.nameID));
        }
        if (_gloveType != null)
        {
            _gloveType.text = Evdebex.Xml.BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(_itemData.mainOptionTypeString);
        }
        if (scoringExp != null)
        {
            // The maximum comes from the constants table as a double and is truncated to long for
            // the bar.
            var maxExp = (long)Evdebex.Xml.BaseTable<Evdebex.Constants.ConstantsType, double, Evdebex.Constants.ConstantContainer, Evdebex.Constants.ConstantTable>.Items[Evdebex.Constants.ConstantsType.CTYPE_GREAR_MAX_LIMITBREAK_EXP];
            // Once the item reaches its current maximum upgrade level, the bar is drawn full at
            // maxExp instead of using the stored Exp. Example: level 10 with a max of 10 shows
            // maxExp; level 9 shows Exp. With no item the bar shows 0.
            var exp = _item == null ? 0 : _item.level >= Evdebex.Common.CommonLogicFunc.GetGearCurMaxUpgradeLevel(_item) ? maxExp : _item.Exp;
            scoringExp.Init(exp, 0, maxExp);
        }

        if(this._item == null)
        {
            // With no item, the label shows level 1 against the limit-break term from constants.
            _gloveLevel.DoRefresh(1, MonoSingleton<Constants>.instance.gloveLimitBreakTerm);
        }
        else
        {
            _gloveLevel.DoRefresh(_item.level, Evdebex.Common.CommonLogicFunc.GetGearCurMaxUpgradeLevel(_item));
        }

        if (_options != null)
        {
            _options.OptionUISetting(_item);
        }

        if (_listItem != null)
        {
            _listItem.init(_item, gameObject, true);
            // mainGlove decides whether the list item shows the equipped mark.
            _listItem.SetEquipMark(mainGlove);
        }
    }

    public void OnEquipInfoClick()
    {
        // The popup needs item data, so clicks before Init has found any data do nothing.
        if (_itemData == null)
            return;

        UIPopupUtil.ShowCommonPopup(
            Evdebex.Xml.BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_GlovesGainPath_Title"),
            Evdebex.Xml.BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(_itemData.acquisitionPath)
            );
    }

    public void OnClose()
    {
        // Only hides the view; the stored item and data stay until the next Init.
        this.gameObject.SetActive(false);
    }
}
