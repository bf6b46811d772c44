/*
 * Game mode for clan management whose entry adds nothing to the base.
 */
using UnityEngine;
using TelteRex;

public class ClanManagementMode : GameMode
{
    public ClanManagementMode()
        : base(GameType.ClanManagementMode) {
    }

    public override void OnEnterMode() {
        base.OnEnterMode();
    }
}
