/*
 * Clan profile mode that hides the player and, unlike the exhibition or member modes, runs
 * base.OnEnterMode before Initialization.
 */
using UnityEngine;
using Evdebex;

public class ClanProfileMode : GameMode
{
	public ClanProfileMode() : base(GameType.ClanProfileMode)
	{
	}

	public override bool isShowPlayer { get { return false; } }

	public override void OnEnterMode()
	{
		base.OnEnterMode();

		Initialization();
	}

	public override void OnLeaveMode()
	{
		base.OnLeaveMode();
	}
}
