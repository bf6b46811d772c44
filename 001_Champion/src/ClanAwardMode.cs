/*
 * Clan league award screen mode: it shows both the player and the enemy, allows pausing, shows no
 * toast on entry, and runs the base entry logic before Initialization.
 */
using UnityEngine;
using Evdebex;
using Evdebex.Clan;
using Evdebex.GameCustomData;

public class ClanAwardMode : GameMode
{
	public ClanAwardMode() :base(GameType.ClanLeagueAwardMode)
	{
	}

	public override bool isShowEnemy {
		get { return true; }
	}

	public override bool isShowPlayer {
		get { return true; }
	}

	public override bool pausable {
		get { return true; }
	}

	public override bool showToastOnEnterMode {
		get { return false; }
	}

	public override void OnEnterMode ()
	{
		base.OnEnterMode();
		Initialization();
	}
}
