/*
 * Shows one of the player's gear options as a checkable row in the option change panel, with its
 * name, description, rarity icon and the value at the gear's current level. gearOption is public
 * and must be set from outside before Init, which reads it for every label. The check state is
 * kept only in which of the two check objects is active, and checkOn reads it back from the
 * hierarchy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Evdebex.Xml;
using Evdebex.StringTable;
using Evdebex.GameItem;
using Champion.Common;
using Evdebex.Common;
using Evdebex.Stat;

public class UIGearOptionMyItem : MonoBehaviour
{
    [SerializeField]
    private GameObject _checkOn = null;
    [SerializeField]
    private GameObject _checkOff = null;
    [SerializeField]
    private UILabel _name;
    [SerializeField]
    private UILabel _optionValue;
    [SerializeField]
    private UISprite _rariry;
    [SerializeField]
    private UILabel _desc;

    public GearOption gearOption;
    private UIGearOptionChangePanel _rootPanel;

    /// <summary>
    /// activeInHierarchy is also false when the row itself is inactive, so a hidden row reads as
    /// unchecked.
    /// </summary>
    public bool checkOn
    {
        get { return _checkOn.activeInHierarchy; }
    }

    /// <summary>
    /// first only turns the check on; with false the current check state is left as it is.
    /// </summary>
    public void Init(GearItem item, UIGearOptionChangePanel panel, bool first)
    {
        if (first)
        {
            SetCheck(true);
        }

        _name.text = string.Format(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_EqiupTrade_BonusOption_Desc"), GearOptionTable.GetOptionName(gearOption.Type, gearOption.Param));
        if (_desc != null)
        {
            _desc.text = string.Format(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_EqiupTrade_UniqueOption_Desc"), Evdebex.Xml.BaseTable<LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem(gearOption.StringID));
        }
        _rariry.spriteName = GearOptionTable.GetRarityIconName(gearOption.Rarity);

        var valueFormatId = "Scene_EqiupTrade_BonusOption_Value";
        // The value is the one for the item's current level, looked up through
        // GetValueFromLevelIndex.
        var optionValue = GearOptionTable.GetOptionValueString(gearOption.Type, gearOption.Param, gearOption.GetValueFromLevelIndex(item.level));
        SetOptionValue(optionValue, valueFormatId);

        _rootPanel = panel;
    }

    protected void SetOptionValue(string text, string formatStringId = null)
    {
        SetText(_optionValue, text, formatStringId);
    }

    /// <summary>
    /// A non-empty format id wraps text in that localized format; otherwise text is shown as is.
    /// </summary>
    protected void SetText(UILabel label, string text, string formatStringId)
    {
        if (label == null)
            return;

        if (string.IsNullOrEmpty(formatStringId))
        {
            label.text = text;
        }
        else
        {
            label.text = BaseTable<LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.Format(formatStringId, text);
        }
    }

    /// <summary>
    /// The two objects are always set opposite, so exactly one of them shows.
    /// </summary>
    public void SetCheck(bool checkOn)
    {
        _checkOn.SetActive(checkOn);
        _checkOff.SetActive(!checkOn);
    }

    /// <summary>
    /// Flips the state based on what is visible right now.
    /// </summary>
    public void OnClickCheckBox()
    {
        SetCheck(!checkOn);
    }
}
