/*
 * Fills a glove skill panel's description with the skill's name and opens the skill info popup
 * when the buy button is clicked. OnEnterPanel reads SKILL_ID and TARGET_PANEL from the intent.
 * The label is written only when SkillManager has data for that id, so an unknown id leaves the
 * label as it was.
 */
using Evdebex;
using Evdebex.Skill;
using Evdebex.StringTable;
using UnityEngine;

public class UIGloveSkillPurchasePanel : UITabPanel
{
    [SerializeField] private UILabel _gloveSkillDesc;
    private SkillItemData gloveSkillItem = null;
    private GameObject targetPanel = null;

    protected override void OnEnterPanel(Intent intent)
    {
        var skillId = (int)intent["SKILL_ID"];
        targetPanel = (GameObject)intent["TARGET_PANEL"];

        gloveSkillItem = MonoSingleton<SkillManager>.instance.GetSkillItemData(skillId);

        if (gloveSkillItem != null)
        {
            _gloveSkillDesc.text = StringTable.Instance.Format("Popup_SkillInfo_GlovesSkillConditon_Desc_Learn", StringTable.Instance.GetSkillName(skillId));
        }
    }

    protected override void OnLeavePanel()
    {

    }

    protected override void OnClose()
    {

    }

    public void OnPurchaseClick()
    {
        var intent = new Intent();
        // The popup gets only this mode key; the skill id and target panel read on entry are not
        // passed on.
        intent["SKILL_POPUP_TYPE"] = "GLOVE_SKILL_PURCHASE";
        UIPopupUtil.ShowPopup("SkillInfoPopup", intent, true);
    }
}
