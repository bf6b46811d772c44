/*
 * Relays a rarity choice by passing this button's toggle and its configured rarity to the caller's
 * callback, and exposes the toggle's value for reading and setting.
 */
using Evdebex.GameItem;
using UnityEngine;

public class UIGearRaritySelectButton : MonoBehaviour
{
	public delegate void OnToggleSelectRarity(UIToggle toggle, Rarity rarity);

	[SerializeField]
	private UIToggle toggle = null;

	[SerializeField]
	private Rarity rarity;

	public void ToggleSelectRarity(OnToggleSelectRarity callback)
	{
		if (callback != null)
		{
			callback(toggle, rarity);
		}
	}

	public void SetToggle(bool value)
	{
		toggle.value = value;
	}

	public bool GetToggle()
	{
		return toggle.value;
	}
}
