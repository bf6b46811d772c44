/*
 * Sets the glove upgrade button's text from the IS_MAX_LEVEL flag in the entering intent and
 * routes its click. At max level the click opens the glove shop; otherwise it opens the skill info
 * popup in upgrade mode.
 */
using Evdebex;
using Evdebex.Skill;
using Evdebex.StringTable;
using UnityEngine;

public class UIGloveSkillUpgradePanel : UITabPanel
{
    [SerializeField] private UILabel _upgradeText;

    /// <summary>
    /// Kept from OnEnterPanel so OnUpgradeClick routes by the same flag the label was drawn with;
    /// it stays false until a panel has been entered.
    /// </summary>
    private bool isMaxLv = false;
    protected override void OnEnterPanel(Intent intent)
    {
        isMaxLv = (bool)intent["IS_MAX_LEVEL"];
        if (_upgradeText != null)
        {
            _upgradeText.text = isMaxLv ? StringTable.Instance.GetItem("Popup_SkillInfo_Button_GlovesUpgrade_MAX") : StringTable.Instance.GetItem("Popup_SkillInfo_Button_GlovesUpgrade");
        }
    }

    protected override void OnLeavePanel()
    {

    }

    protected override void OnClose()
    {

    }

    public void OnUpgradeClick()
    {
        if (isMaxLv)
        {
            UIPanelManager.ShowGloveShopPanel(0);
        }
        else
        {
            Intent intent = new Intent();
            intent["SKILL_POPUP_TYPE"] = "GLOVE_SKILL_UPGRADE";
            UIPopupUtil.ShowPopup("SkillInfoPopup", intent, true);
        }
    }
}
