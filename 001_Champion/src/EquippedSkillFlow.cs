/*
 * An FSM-driven tutorial step that picks the player's first offence skill and routes the flow by
 * that skill's control type. OnEnter binds the FSM variables, walks the player's skill items in
 * list order and stores the first item whose table data is Offence, copying its name and id into
 * the FSM. OnSelectedSkill reads the data stored there, so it depends on OnEnter having run first.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using Evdebex.StringTable;
using Evdebex.Xml;
using Evdebex.Skill;

public class EquippedSkillFlow : TutorialBase
{
	private BaseSkillItem selectedSkillItem;
	private SkillItemData selectedSkillItemData;
	private FsmString selectedSkillName;	
	private FsmInt selectedSkillId;	

	public override void OnEnter() 
	{
		if (null != _fsm)
		{
	     selectedSkillId = _fsm.FsmVariables.GetFsmInt("selectedSkillId");			
		 selectedSkillName = _fsm.FsmVariables.GetFsmString("selectedSkillName");
		}

		System.Collections.Generic.List<BaseSkillItem> skillItemList = GameManager.player.GetAllSkillItem();
		if (null != skillItemList && skillItemList.Count > 0)
		{
			// Null items and skills whose table data is missing or not Offence are skipped; the
			// break keeps the first match, so a later offence skill is never chosen.
			foreach (BaseSkillItem skillItem in skillItemList)
			{
				if (null == skillItem)
					continue;

				SkillItemData skillItemData = SkillTable.Instance.GetSkillItemData(skillItem.Skill_ID);				
				if (null != skillItemData && skillItemData.Skill_Type == SkillType.Offence)
				{
					selectedSkillItem = skillItem;
					selectedSkillItemData = skillItemData;
					
					// FSM Value
					selectedSkillName.Value = selectedSkillItemData.Name;
					selectedSkillId.Value = skillItem.Skill_ID;
					break;
				}
			}
		}
	}

	public void OnSelectedSkill()
	{
		// Control types other than JAB, HOOK and UPPERCUT send no event, and the FSM stays in its
		// current state.
		switch(selectedSkillItemData.Control)
		{
		case SkillControlType.JAB:
			SendEvent("JAB SKILL");
			break;

		case SkillControlType.HOOK:
			SendEvent("HOOK SKILL");
			break;

		case SkillControlType.UPPERCUT:
			SendEvent("UPPERCUT SKILL");
			break;
		}
	}
}
