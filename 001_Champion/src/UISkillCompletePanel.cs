/*
 * Skill result panel. It reads the skill id and ability index from static properties set before
 * entry, then looks up the table data and the player's owned skill. It hands the skill to the
 * current SkillCompleteMode for animation setup. It fills labels with the skill level and the
 * chosen ability's value at its previous and current levels. A PlayMaker FSM drives playback
 * through the "play" event, and the effect callbacks create effects on the player, one variant
 * attached to a transform found by name.
 */
using UnityEngine;
using Evdebex;
using Evdebex.Xml;
using Evdebex.Skill;
using Evdebex.StringTable;
using Evdebex.Common;
using Champion.UI;


[System.Obsolete("스킬 훈련 플로우 변경으로 사용하지 않는것 같습니다.")]
public class UISkillCompletePanel : UIPanelActivity
{
	public UITexture iconSkill;
	public UILabelHelper _skill_name;
	public UILabel _skill_level;

	public UISprite _attri_icon;
	public UILabelHelper _attri_name;
	public UILabelHelper _attri_level;

	public UILabel _detail_value;

	/// <summary>
	/// These are static so callers can set them before the panel is entered; the values carry over
	/// between openings.
	/// </summary>
	private static int _selectSkill_Id = 0;
	public static int SelectSkill_ID { get { return _selectSkill_Id; } set { _selectSkill_Id = value; } }

	private static int _selectAbility_Index = 0;
	public static int SelectAbility_Index { get { return _selectAbility_Index; } set { _selectAbility_Index = value; } }

	private SkillCompleteMode _curMode = null;
	private SkillItemData _skillData = null;
	private BaseSkillItem _skillItem = null;


	public PlayMakerFSM _makerFSM = null;
	public GameObject _panelObject = null;

	public override void OnEnter()
	{
		base.OnEnter();

		_panelObject.SetActive(false);

		// The as-cast gives null when the active mode is another type, and AnimationSetting then
		// does nothing.
		_curMode = MonoSingleton<GameModeManager>.instance.curGameMode as SkillCompleteMode;

		_skillData = SkillTable.Instance.Get(SelectSkill_ID);
		_skillItem = PCDataManager.instance.GetSkill(SelectSkill_ID);

		AnimationSetting();
		UIDataSetting();

		GameManager.player.Idle();
	}

	public void StartSkillComplete()
	{
		if (_makerFSM == null)
		{
			return;
		}

		_makerFSM.SendEvent("play");
	}

	private void AnimationSetting()
	{
		if(_curMode == null)
		{
			return;
		}

		_curMode.SkillDataSetting(this, SelectSkill_ID);
	}

	private void UIDataSetting()
	{
		if (_skillData == null || _skillItem == null)
		{
			return;
		}

		// Maps the ability index to an ability id, then uses the owned level of that ability to
		// fetch its data for that level.
		var abilityId = SkillTable.Instance.GetAbilityID_byIdx(SelectSkill_ID, SelectAbility_Index);

		var abilityLv = _skillItem.GetAbilityLevel(abilityId);
		var abilityItemData = SkillTable.Instance.GetSkillAbilityItemData(abilityId, abilityLv);

		if (abilityItemData == null)
		{
			return;
		}

		// The previous level stops at 0. Level 3 compares against level 2, while levels 1 and 0
		// both compare against level 0.
		var preAbilityLv = (abilityLv - 1) > 0 ? abilityLv - 1 : 0;
		var preAbilityItemData = SkillTable.Instance.GetSkillAbilityItemData(abilityId, preAbilityLv);

		if(preAbilityItemData == null)
		{
			return;
		}

		var skillItem = PCDataManager.instance.GetSkill(SelectSkill_ID);
		var skillItemData = SkillTable.Instance.Get(SelectSkill_ID);

		int skillLv = skillItem.GetSkillTotalLevel();
		int skillMaxLv = skillItemData.MaxLevel;

		// The format string is chosen per ability type and takes the previous and new values as
		// its two arguments.
		var valueFormat = StringTable.Instance.GetItem(string.Format("Scene_SkillComplete_LvUp_Result_{0}", abilityItemData.AbilityType));

		if (iconSkill != null)
		{
			iconSkill.Set(_skillData);
		}

		_skill_name.DoRefresh(StringTable.Instance.GetItem(_skillData.Name));

		// Uses >=, so any level at or above the maximum shows the max string.
		if (skillLv >= skillMaxLv)
		{
			_skill_level.text = StringTable.Instance.GetItem("Scene_SkillComplete_SkillLv_Max");
		}
		else
		{
			_skill_level.text = StringTable.Instance.Format("Scene_SkillComplete_SkillLv", _skillItem.GetDisplaySkillLevel());
		}

		_attri_icon.spriteName = abilityItemData.Ability_ImgName;
		_attri_name.DoRefresh(StringTable.Instance.GetItem(abilityItemData.Ability_Title));
		_attri_level.DoRefresh(abilityLv, SkillTable.Instance.GetAbilityMaxLevel(abilityItemData.Ability_ID));

		// 궁극기 상태 예외처리
		if (preAbilityItemData.AbilityType == SkillAbilityType.SKILL_BUFF && abilityItemData.AbilityType == SkillAbilityType.SKILL_BUFF)
		{
			// When both levels are buff type, the values come from buff ability lists. These are
			// built from temporary SkillItems whose three ability levels are all set to the
			// previous or the new level, and only the first entry of each list is shown. If the
			// buff lookup fails or either list is empty, _detail_value keeps its earlier text.
			BuffItemData buffItemData = null;
			if (SkillExtension.TryGetBuffItemData(ref buffItemData, _skillItem, _skillData, abilityItemData) == true)
			{
				var preAbilityList = SkillExtension.GetBuffAbilityList(new SkillItem() { Skill_ID = _skillItem.Skill_ID, AbilityLevel_1 = preAbilityLv, AbilityLevel_2 = preAbilityLv, AbilityLevel_3 = preAbilityLv }, _skillData, buffItemData);
				var nextAbilityList = SkillExtension.GetBuffAbilityList(new SkillItem() { Skill_ID = _skillItem.Skill_ID, AbilityLevel_1 = abilityLv, AbilityLevel_2 = abilityLv, AbilityLevel_3 = abilityLv }, _skillData, buffItemData);

				if (preAbilityList != null && preAbilityList.Count > 0 && nextAbilityList != null && nextAbilityList.Count > 0)
				{
					_detail_value.text = string.Format(
						valueFormat,
						preAbilityList[0].GetAbilityValue(),
						nextAbilityList[0].GetAbilityValue());
				}
			}
		}
		else
		{
			_detail_value.text = string.Format(
				valueFormat,
				preAbilityItemData.GetAbilityValue(),
				abilityItemData.GetAbilityValue());
		}
	}

	public void OnButtonClick()
	{
		// Closing goes through the input manager's back handling.
		MonoSingleton<InputManager>.instance.OnBack();
	}

	public void OnEffectPlay(GameObject gameObj)
	{
		if (gameObj == null)
		{
			return;
		}

		EffectObject eft = EffectObject.Create(GameManager.player.cachedGameObject, gameObj.name);

		if (eft == null)
		{
			return;
		}

		eft.Play();
	}

	public void OnSubEffectPlay(GameObject gameObj)
	{
		if (gameObj == null)
		{
			return;
		}

		EffectObject eft = EffectObject.Create(GameManager.player.cachedGameObject, gameObj.name);

		if (eft == null)
		{
			return;
		}

		// The sub effect is parented to a transform looked up by name on the player, with its
		// position and rotation reset, so it follows that transform. If the transform is not
		// found, Play is skipped.
		var objTrans = GameManager.player.FindTransform("Bip001");

		if (objTrans == null)
		{
			return;
		}

		eft.transform.parent = objTrans;
		eft.transform.localPosition = new Vector3(0, 0, 0);
		eft.transform.localRotation = Quaternion.identity;

		eft.Play();
	}
}
