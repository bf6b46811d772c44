/*
 * Clan exhibition mode that hides the player; entry runs only Initialization, skipping
 * base.OnEnterMode, and leaving uses the base behaviour.
 */
using UnityEngine;
using Evdebex;

public class ClanExhibitionMode : GameMode
{
	public ClanExhibitionMode() : base(GameType.ClanExhibitionMode)
	{
	}

	public override bool isShowPlayer {
		get { return false; }
	}

	public override void OnEnterMode() {
		Initialization ();
	}

	public override void OnLeaveMode() {
		base.OnLeaveMode ();
	}
}
