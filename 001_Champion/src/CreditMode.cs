/*
 * Credits mode: it hides the player, can be paused, replaces preprocessing with nothing and only
 * initializes on entry.
 */
using UnityEngine;

public class CreditMode : GameMode
{
    public CreditMode() : base(GameType.CreditMode)
    {
    }

    public override bool isShowPlayer { get { return false; } }
    public override bool pausable { get { return true; } }

    public override void PreProcessor()
    {

    }

    public override void OnEnterMode()
    {
        base.OnEnterMode();
        Initialization();
    }
}
