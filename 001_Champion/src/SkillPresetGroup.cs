/*
 * A radio-button group for skill presets that takes its selection from curSelected.PresetIdx. When
 * a preset result is applied, each button's check flag is recomputed against that index, and then
 * the change callback fires.
 */
using System;
using Evdebex;
using Evdebex.Skill;
using UnityEngine;

/// <summary>
/// 스킬 프리셋 그룹 처리
/// </summary>
public class SkillPresetGroup : RadioButtonGroup
{        
	private SkillPresetData curSelected = null;      
	
	protected override void Init()
	{
		base.Init();

		for (int i = 0; i < cachedRadioButtons.Count; ++i)
		{
			cachedRadioButtons[i].check    = cachedRadioButtons[i].check;   
		}
	}

	public override void Select(int id)
	{
	}
	
	/// <summary>
	/// 프리셋 선택, UI에 어떻게 보여줄지 결정하여 RadioButtons.check 값 결정
	/// </summary>
	private void SelectPresetResult()
	{
		// curSelected starts null, so it must be assigned before this runs or the dereference
		// throws.
		currentID = (int)curSelected.PresetIdx;

		for (int i = 0; i < cachedRadioButtons.Count; i++)
		{
			cachedRadioButtons[i].check = currentID == cachedRadioButtons[i].ID;
		}

		// The callback runs only after every check flag has been updated, so listeners see the
		// final selection.
		OnChangedCallback.Execute();
	}

	[Obsolete("스킬 프리셋은 모두 오픈되어 구매할 필요가 없습니다.")]
	void ProcSkillPresetUnLock()
	{
    }

	[Obsolete("스킬 프리셋은 모두 오픈되어 구매할 필요가 없습니다.")]
	private void TryPurchasePreset()
	{
	}

	[Obsolete("스킬 프리셋은 모두 오픈되어 구매할 필요가 없습니다.")]
	private void TryPurchaseAbsensePreset()
	{
	}
}
