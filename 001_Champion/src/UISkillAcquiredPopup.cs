/*
 * Shows a newly acquired skill: the icon comes from the skill table entry for SKILL_ID, while the
 * name and description are strings taken directly from the intent.
 */
using UnityEngine;

using Champion.UI;
using Evdebex.Xml;
using Evdebex.Skill;

public class UISkillAcquiredPopup : UIPopupActivity
{
	[SerializeField] private UITexture iconSkill;

	[SerializeField] private UILabelHelper _skillName;
	[SerializeField] private UILabelHelper _skillDesc;

	public override void OnCreate(Intent it)
	{
		SkillItemData skillItemData = null;

		// Without SKILL_ID the data stays null and is still handed to the icon.
		if(it.Contains("SKILL_ID"))
			skillItemData = SkillTable.Instance.Get((int)it["SKILL_ID"]);
			
		if (iconSkill != null)
		{
			iconSkill.Set(skillItemData);
		}

		if (_skillName != null)
		{
			_skillName.DoRefresh((string)it["SKILL_NAME"]);
		}

		if (_skillDesc != null)
		{
			_skillDesc.DoRefresh((string)it["SKILL_DESC"]);
		}
	}

	public override void OnClose() { }
}
