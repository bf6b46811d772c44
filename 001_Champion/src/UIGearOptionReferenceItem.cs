/*
 * Shows a reference row for one option group: the rarity icons its options can have and, when
 * gearOption is set, that option's name and description. optionGroupID and gearOption are public
 * and are read by Init, so they must be set first. Init resets every rarity sprite, collects the
 * group's distinct rarities, sorts them from highest to lowest and fills the sprites in that
 * order.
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

public class UIGearOptionReferenceItem : MonoBehaviour
{
    [SerializeField]
    private UILabel _name;
    [SerializeField]
    private UISprite[] _rariry;
    [SerializeField]
    private UILabel _desc;

    public int optionGroupID;
    public GearOption gearOption;
    private UIGearOptionChangePanel _rootPanel;

    public void Init(UIGearOptionChangePanel panel)
    {
        _rootPanel = panel;

        for (var i = 0; i < _rariry.Length; i++) {
            // Reset first so slots beyond the group's rarity count keep the default sprite.
            _rariry[i].spriteName = "None"; //default
        }

        var options = BaseTable<int, GearOption, GearOptionContainer, Evdebex.GameItem.GearOptionTable>.Instance.GetOptionGroup(optionGroupID);
        var rarities = new List<int>();
        foreach (var option in options.Values)
        {
            // Each rarity is kept once, however many options share it.
            if (rarities.Contains(option.Rarity) == false)
            {
                rarities.Add(option.Rarity);
            }
        }
        // The comparator is reversed, e.g. rarities 1, 3, 2 become 3, 2, 1, so the first sprite
        // gets the highest rarity.
        rarities.Sort((int a, int b) => {
            if (a < b) return 1;
            if (a > b) return -1;
            return 0;
        });
        for (var i = 0; i < rarities.Count; i++) {
            if (_rariry [i] != null)
                _rariry [i].spriteName = GearOptionTable.GetRarityIconName(rarities[i]);
        } 

        // Name and description are written only when both the description label and gearOption
        // exist.
        if (_desc != null && gearOption != null)
        {
            _name.text = string.Format(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_EqiupTrade_UniqueOption_Reference"), GearOptionTable.GetOptionName(gearOption.Type, gearOption.Param));
            _desc.text = string.Format(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_EqiupTrade_UniqueOption_Reference_Desc"), Evdebex.Xml.BaseTable<LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem(gearOption.StringID));
        }
    }
}
