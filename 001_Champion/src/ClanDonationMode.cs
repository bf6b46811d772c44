/*
 * Game mode for clan donation that runs only the base entry logic.
 */
using UnityEngine;

public class ClanDonationMode : GameMode
{
    public ClanDonationMode()
        : base(GameType.ClanDonationMode) {
    }

    public override void OnEnterMode() {
        base.OnEnterMode();
    }
}
