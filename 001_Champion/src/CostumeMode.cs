/*
 * Costume shop mode: it can be paused, and on entry it initializes and then sets the player to the
 * shop idle pose.
 */
using UnityEngine;

public class CostumeMode : GameMode
{
    public CostumeMode()
        : base(GameType.ShowCostumeShop)
    {
    }

    public override bool pausable { get { return true; } }

    public override void OnEnterMode()
    {
        base.OnEnterMode();

        Initialization();
        GameManager.player.Idle("Shop_Idle"); //로딩중에 대기자세를 변경하면 강제로 오프닝자세(APAA)로 변경됨
    }

    public override void OnLeaveMode()
    {
        base.OnLeaveMode();
    }
}
