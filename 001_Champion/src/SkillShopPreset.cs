/*
 * Wraps a preset radio-button group, exposing its current id (nullable) and forwarding forced
 * selections to it.
 */
using UnityEngine;

using System;

using TelteRex;
using Evdebex;
using Evdebex.GameItem;

[Obsolete("스킬 프리셋은 당분간 구매하지 않습니다.")]
public class SkillShopPreset : MonoBehaviour
{
	[SerializeField]
	private SkillPresetGroup radioButtonGroup;

	[SerializeField]
	private UIGrid grid;

	public int? curId
	{
		get
		{
		    return radioButtonGroup.currentID;
		}
	}

	public void ForceSelect(int presetIdx)
	{
		radioButtonGroup.Select(presetIdx);
	}
}
