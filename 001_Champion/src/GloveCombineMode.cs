/*
 * Glove-combine screen mode that hides the player and allows pausing; entering initializes and
 * plays the player's "Idle_Start" idle, and leaving runs the base leave logic and then restores
 * the player's default idle animation.
 */
using Evdebex.GameItem;
using UnityEngine;

public class GloveCombineMode : GameMode
{
    public static GearItem targetItem;

    protected float playerHorizontalY;
    protected Vector3 playerPositionInit = Vector3.zero;
    protected Quaternion playerRotationInit = Quaternion.identity;

	public GloveCombineMode() : base(GameType.GloveCombine)
	{

	}

	public override bool isShowPlayer
	{
		get
		{
			return false;
		}
	}

	public override bool pausable
	{
		get
		{
			return true;
		}
	}

	public override void OnEnterMode()
	{
		base.OnEnterMode();
        this.Initialization();
        GameManager.player.Idle("Idle_Start");
	}

	public override void OnLeaveMode()
	{
		base.OnLeaveMode();
        GameManager.player.Idle(GameManager.player.defaultIdleAnimName);
	}
}
