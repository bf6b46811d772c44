/*
 * Wait mode for photo matches; entry and exit do only the base mode work.
 */
using UnityEngine;
using Champion.Game;
using Evdebex.MatchRound;

public class PhotoMatchWaitMode : GameMode
{
	public PhotoMatchWaitMode() : base(GameType.PhotoMatchWaitMode)
	{
	}

	public override void OnEnterMode()
	{
		base.OnEnterMode();
	}

	public override void OnLeaveMode()
	{
		base.OnLeaveMode();
	}
}
