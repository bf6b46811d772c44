/*
 * Applies the player's equipped glove when the panel is exited.
 */
using UnityEngine;

public class UIGloveShopMainPanel : UIPanelActivity
{
	public override void OnEnter()
	{
		base.OnEnter();
	}

	public override void OnExit()
	{
		MonoSingleton<GameItemManager>.instance.ApplyMyEquipGlove();

		base.OnExit();
	}

	public override void Refresh()
	{

	}
}
