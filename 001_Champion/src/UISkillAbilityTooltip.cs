/*
 * A single shared tooltip for a skill item. OnTooltipStart loads the prefab under the target when
 * no active instance exists and draws its panel above the nearest parent panel. It then fills in
 * the name and level text and up to three ability rows. OnTooltipEnd deactivates the instance,
 * which triggers OnDisable and so destroys it. OnDestroy then clears the static instance and panel
 * references, so the next start builds a fresh tooltip.
 */
using System.Collections.Generic;
using UnityEngine;
using Champion;
using Evdebex.Skill;
using Evdebex.StringTable;
using Evdebex.Xml;

public class UISkillAbilityTooltip : MonoBehaviour
{
	[SerializeField]
	private UILabel skillName = null;
	[SerializeField]
	private UIWidget _tooltip = null;
	[SerializeField]
	private List<UISkillOption> options = null;

	private static UISkillAbilityTooltip _instance = null;
	private static UIPanel _panelCache = null;
	private static UIPanel _parentPanel = null;

	[SerializeField]
	private string colorCode = "FFFFFF";

	public static void OnTooltipStart(GameObject Target, Evdebex.Skill.BaseSkillItem item, Evdebex.Skill.SkillItemData itemData, UIWidget.Pivot pivot)
	{
		if (Target == null || item == null || itemData == null)
		{
			return;
		}

		// An inactive instance is treated as gone, because disabling it already queued its
		// destruction.
		if (_instance == null || !_instance.gameObject.activeInHierarchy)
		{
			var obj = (GameObject)Resources.Load("Prefabs/UI/UIItems/UISkillAbilityToolTip");

			_parentPanel = NGUITools.FindInParents<UIPanel>(Target);
			_instance = GameObjectUtils.AttatchObject<UISkillAbilityTooltip>(Target.transform, obj);
			_panelCache = _instance.GetComponent<UIPanel>();
		}

		if (_instance == null)
		{
			return;
		}

		// Only when the target has a parent panel is the tooltip moved under it, with a depth 10
		// above that panel so it draws over it.
		if (_parentPanel != null)
		{
			_instance.transform.parent = Target.transform;
			_panelCache.depth = _parentPanel.depth + 10;
		}

		_instance.SetUIData(item, itemData, pivot);
		_instance.SetUIOption(item, itemData);
	}

	private void SetUIData(Evdebex.Skill.BaseSkillItem item, SkillItemData itemData, UIWidget.Pivot pivot)
	{
		var skillName = StringTableExtension.GetSkillName(StringTable.Instance, item.Skill_ID);

		// The max-level string is used only when the total level equals MaxLevel exactly.
		if (item.GetSkillTotalLevel() == itemData.MaxLevel)
		{
			_instance.skillName.text = StringTable.Instance.Format("Scene_MatchReady_ToolTip_Skill_MaxLv", skillName);
		}
		else
		{
			_instance.skillName.text = StringTable.Instance.Format("Scene_MatchReady_ToolTip_Skill_Lv", item.GetDisplaySkillLevel(), skillName);
		}

		// Moves the tooltip to the position NGUI computes for this widget, after the label text is
		// set.
		_instance._tooltip.transform.position = NGUIMath.GetTooltipPosition(_instance._tooltip);
	}

	public void SetUIOption(Evdebex.Skill.BaseSkillItem item, SkillItemData itemData)
	{
		if (item == null || itemData == null)
		{
			return;
		}

		if (_instance.options == null || _instance.options.Count == 0)
		{
			return;
		}

		// Each row pairs one ability list with the item's level for that ability; the level is
		// used directly as an index into the list.
		SetOption(0, item, itemData, itemData.Ability_01, item.AbilityLevel_1);
		SetOption(1, item, itemData, itemData.Ability_02, item.AbilityLevel_2);
		SetOption(2, item, itemData, itemData.Ability_03, item.AbilityLevel_3);
	}

	private void SetOption(int optionIdx, BaseSkillItem skill, SkillItemData data, List<SkillAbilityItemData> list, int level)
	{
		if (options == null || optionIdx >= options.Count)
		{
			return;
		}

		var option = options[optionIdx];

		SkillAbilityItemData abilityData = null;
		// For example, level 2 in a three-entry list picks the third entry, while level 3 hides
		// the row.
		if (list != null && list.Count > 0 && level < list.Count)
		{
			abilityData = list[level];
		}

		var isActive = (data != null && abilityData != null);
		option.SetActive(isActive);

		if (isActive == false)
		{
			return;
		}

		option.SetColorCode(colorCode);
		option.SetOption(data, list[level]);
	}

	public static void OnTooltipEnd()
	{
		if (_instance != null)
		{
			_instance.gameObject.SetActive(false);
		}
	}

	public void OnDestroy()
	{
		// Only the registered instance clears the statics, so destroying any other copy leaves the
		// live tooltip in place.
		if (_instance != null && _instance != this)
			return;

		_instance = null;
		_panelCache = null;
	}

	private void OnDisable()
	{
		GameObject.Destroy(gameObject);
	}
}
