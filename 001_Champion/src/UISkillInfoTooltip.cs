/*
 * Fills a skill tooltip from table data: an optional icon, a formatted skill name and a toggled
 * exercise-guide label.
 */
using Champion.UI;
using Evdebex.Skill;
using UnityEngine;

public class UISkillInfoTooltip : MonoBehaviour {
  [SerializeField]
  protected UITexture iconSkill;
  [SerializeField]
  protected UILabel skillNameLabel;
  [SerializeField]
  protected UILabel skillExercisesLabel;
  [SerializeField]
  protected UILabel skillLevelInfoLabel;
  [SerializeField]
  protected UILabel[] skillAbilityLabels = new UILabel[5];

  public void SetSkillData(SkillItem skillItem, SkillItemData skillItemData) {
    // Null data leaves the tooltip as it was.
    if(null == skillItemData)
      return;
    // Only the icon is null-checked; the labels must be assigned.
    if(null != iconSkill) iconSkill.Set(skillItemData);

    // The skill's Name is a string-table key, resolved first and then wrapped in the name format.
    skillNameLabel.text = Evdebex.StringTable.StringTable.Instance.Format("Popup_NomalSkillGuide_SkillName", Evdebex.StringTable.StringTable.Instance.GetItem(skillItemData.Name));

    if (skillItemData.Skill_Type != SkillType.PRODUCE || skillItemData.Skill_Type != SkillType.AVAILABLE) {
      skillExercisesLabel.gameObject.SetActive(true);
      skillExercisesLabel.text = Evdebex.StringTable.StringTable.Instance.GetItem("Scene_SkillPractice_ToolTipBox_PerfectExecuteGuide");
    } else {
      skillExercisesLabel.gameObject.SetActive(false);
    }
  }
}
