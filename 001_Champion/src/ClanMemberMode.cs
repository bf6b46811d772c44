/*
 * Clan member mode that hides the player; on entry it initializes and then clears ClanManager's
 * restorePanelName, so a panel name stored earlier does not carry into this mode.
 */
using UnityEngine;
using Evdebex;
using Evdebex.Clan;
using UnityEngine.EventSystems;

public class ClanMemberMode : GameMode
{
	public ClanMemberMode() : base(GameType.ClanMemberMode)
	{
	}

	public override bool isShowPlayer {
		get { return false; }
	}

	public override void OnEnterMode() {
		Initialization ();
        MonoSingleton<ClanManager>.instance.restorePanelName = null;

	}

	public override void OnLeaveMode() {
		base.OnLeaveMode ();
	}
}
