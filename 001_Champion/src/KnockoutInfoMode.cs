/*
 * Backs up the user profile before entering, and restores it after leaving.
 */
using Evdebex;
using TelteRex;
using UnityEngine;

public class KnockoutInfoMode : GameMode
{
    public KnockoutInfoMode() : base(GameType.KnockoutInfoMode)
    {
    }

    public override void OnEnterMode()
    {
        ReplayService.BackUpUserProfile();
        base.OnEnterMode();
    }

    public override void OnLeaveMode()
    {
        base.OnLeaveMode();
        ReplayService.RestoreUserProfile();
    }
}
