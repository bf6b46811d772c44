/*
 * Pausable outfit mode that runs Initialization after the base entry and puts the player in the
 * shop idle animation.
 */
using UnityEngine;
using Evdebex.Xml;

public class OutfitMode : GameMode
{
	public OutfitMode() : base(GameType.OutfitMode)
	{
	}

	public override bool pausable { get { return true; } }

	public override void OnEnterMode()
	{
		base.OnEnterMode();

		Initialization();

		GameManager.player.Idle("Shop_Idle");
	}

	public override void OnLeaveMode()
	{
		base.OnLeaveMode();
	}
}
