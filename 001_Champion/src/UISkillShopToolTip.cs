/*
 * Shows or hides a skill tooltip and remembers which skill it shows. The upgrade icon is shown for
 * a SkillItem that is upgrading or already upgraded, and hidden for a ClanSkillItem. Other skill
 * kinds leave the icon as it was.
 */
using UnityEngine;

using Champion.UI;

using Evdebex.Skill;
using Evdebex.Clan;
using Evdebex.StringTable;
using Evdebex.Xml;



public class UISkillShopToolTip : MonoBehaviour
{
    [SerializeField]
    GameObject upgradeIcon = null;


    int presetIdx = 0;
    public BaseSkillItem TooltipSkill { get; private set; }

    public void Show(BaseSkillItem skill, int preset)
    {
        TooltipSkill = skill;
        presetIdx = preset;
        // A null skill hides the tooltip but is still stored, so TooltipSkill then reads null.
        gameObject.SetActive(skill != null);

        if (skill == null)
            return;

        if (skill is SkillItem)
        {
            var skillItem = skill as SkillItem;
            upgradeIcon.SetActive(skillItem.UpgradeStatus == SkillUpgradeStatus.Upgrading || skillItem.UpgradeStatus == SkillUpgradeStatus.Upgraded);
        }
        else if(skill is ClanSkillItem)
        {
            upgradeIcon.SetActive(false);
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void Refresh()
    {
        if (!gameObject.activeSelf)
            return;

    }
}
