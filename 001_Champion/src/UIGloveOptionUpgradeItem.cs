/*
 * An option row for upgrade previews that compares the current level value with a previous one.
 * For skill options it keeps the text drawn by SetSkill(option, value). When the entry at value in
 * the ability list is a gear upgrade damage ability, it replaces the value label with the current
 * damage and its difference from the entry at prev. For other options it appends an upgrade suffix
 * to the value text.
 */
using System;
using UnityEngine;
using Evdebex;
using Evdebex.GameItem;
using Evdebex.Skill;
using Evdebex.Stat;
using Evdebex.StringTable;
using Evdebex.Xml;

public class UIGloveOptionUpgradeItem : UIGearOptionItem
{
    [SerializeField]
    protected string _MegaPunchDamageStringId = "Popup_GlovesInfo_MegaPunch_AddValue";

    protected override void SetSkill(GearOption option, int value, int prev)
    {
        int param = 0;
        // A Param that is not an integer, or that has no skill data, leaves the row untouched.
        if (int.TryParse(option.Param, out param) == false)
            return;

        SkillItemData skillData = MonoSingleton<SkillManager>.instance.GetSkillItemData(param);
        if (skillData == null)
            return;
        SetSkill(option, value);
        const string ColorStringID = "Popup_SkillInfo_SkillAbility_Color";

        var abilityData = skillData.GetAbilityData(1);
        // value and prev index the first ability list. Out-of-range indexes leave the plain
        // skill text set by SetSkill(option, value).
        if (abilityData == null || value >= abilityData.Count)
            return;
        var abilityCur = abilityData[value];
        if (abilityCur.AbilityType != SkillAbilityType.GEAR_UPGRADE_DAMAGE || prev >= abilityData.Count)
            return;

        var abilityPrev = abilityData[prev];

        float valueCur = abilityCur.GetAbilityValue();
        // For example, a current value of 120 and a previous value of 100 give a difference of 20,
        // and both numbers fill the format. A difference of 0 keeps the earlier value text.
        float valueDiff = valueCur - abilityPrev.GetAbilityValue();
        if (valueDiff == 0)
            return;

        string valueString = BaseTable<Evdebex.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.Format(_MegaPunchDamageStringId, valueCur, valueDiff);
        SetOptionValue(valueString, ColorStringID);
    }

    protected override void SetNormal(GearOption option, int value, int prev)
    {
        if (option == null)
            return;

        // The base single-value setup runs first. The value label is then replaced with the value
        // text plus any suffix returned for the stat, value and prev.
        SetNormal(option, value);

        string colorStringID = GearOptionTable.GetRarityColorStringID(option.Rarity);
        string optionValue = GearOptionTable.GetOptionValueString(option.Type, option.Param, value);
        string temp = MonoSingleton<GameItemManager>.instance.GetGloveUpgradeValue((StatType)option.paramInt.Value, value, prev);
        if (string.IsNullOrEmpty(temp) == false)
        {
            optionValue = string.Format("{0}{1}", optionValue, temp);
        }
        SetOptionValue(optionValue, colorStringID);
    }
}
