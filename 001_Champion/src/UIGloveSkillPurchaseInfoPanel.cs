/*
 * Tab panel that, on entry, reads a skill id from the intent and shows the localized
 * learn-condition text with that skill's name inserted.
 */
#region

using System.Collections.Generic;
using Evdebex.Skill;
using Evdebex.StringTable;
using Evdebex.Xml;
using UnityEngine;

#endregion

public class UIGloveSkillPurchaseInfoPanel : UITabPanel
{
    [SerializeField] private UILabel purchaseDesc;

    private SkillItemData skillData;

    protected override void OnEnterPanel(Intent intent)
    {
        // The unboxing cast requires the intent to hold an int under SKILL_ID; any other boxed
        // type throws.
        var skillId = (int) intent["SKILL_ID"];

        purchaseDesc.text =
            BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format(
                "Popup_SkillInfo_GlovesSkillConditon_Desc_Learn",
                BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetSkillName(skillId));
    }

    protected override void OnLeavePanel()
    {
    }

    protected override void OnClose()
    {
    }
}
