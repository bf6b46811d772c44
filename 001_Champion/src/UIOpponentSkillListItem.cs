/*
 * Shows one skill icon and its level, and opens a skill tooltip on press. Init looks up the
 * skill's table data by id. When a skill is given, it shows the level label: the MAX text at max
 * level, otherwise the formatted display level. It then passes the data to the icon. The pivot
 * given to Init is stored for the tooltip; OpponentPreviewSkill passes Left for other opponents
 * and Right for the player.
 */
using System.Collections.Generic;
using Champion.UI;
using Evdebex.Skill;
using Evdebex.StringTable;
using UnityEngine;

public class UIOpponentSkillListItem : MonoBehaviour
{
    [SerializeField] private UITexture iconSkill;
    [SerializeField] private UILabel _skill_level;

    private UIWidget.Pivot _pivotType;
    private BaseSkillItem _skillItem;
    private SkillItemData _skillItemData;

    public void Init(BaseSkillItem skillItem, UIWidget.Pivot pivot = UIWidget.Pivot.Center)
    {
        var visible = (skillItem != null);
        // A null skill clears the stored data, and the icon is then set with null.
        _skillItemData = skillItem != null ? Evdebex.Xml.BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.Get(skillItem.Skill_ID) : null;
        _skillItem = skillItem;
        _pivotType = pivot;
        if (_skill_level != null)
        {
            _skill_level.gameObject.SetActive(visible);
            if (visible)
            {
                if (skillItem.IsMaxLevel)
                {
                    _skill_level.text = Evdebex.Xml.BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_Skill_SkillIcon_Lv_MAX");
                }
                else
                {
                    _skill_level.text = Evdebex.Xml.BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Skill_SkillIcon_Lv", SkillExtension.GetDisplaySkillLevel(skillItem));
                }
            }
        }

        if (iconSkill != null)
        {
            iconSkill.Set(_skillItemData);
        }
    }

    public void OnSkillPress()
    {
        // Press does nothing until Init has received a skill whose table data was found.
        if(this.gameObject == null || this._skillItem == null || this._skillItemData == null)
        {
            return;
        }

        UISkillAbilityTooltip.OnTooltipStart(this.gameObject, this._skillItem, this._skillItemData, this._pivotType);
    }

    public void OnSkillRelease()
    {
        // Release always ends the tooltip, even when the press did not open one.
        UISkillAbilityTooltip.OnTooltipEnd();
    }
}
