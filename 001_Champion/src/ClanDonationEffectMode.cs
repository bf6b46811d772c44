/*
 * Game mode for the clan donation effect; entering runs only the base entry.
 */
using UnityEngine;

public class ClanDonationEffectMode : GameMode
{
    public ClanDonationEffectMode()
        : base(GameType.ClanDonationEffectMode) {
    }

    public override void OnEnterMode() {
        base.OnEnterMode();
    }
}
