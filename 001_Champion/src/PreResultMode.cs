/*
 * Pre-result mode that runs Initialization after the base entry; leaving does only base work.
 */
using UnityEngine;

public class PreResultMode : GameMode
{
	public PreResultMode() : base(GameType.PreGameResultMode)
	{
	}

	public override void OnEnterMode()
	{
		base.OnEnterMode();

		Initialization();
	}

	public override void OnLeaveMode()
	{
		base.OnLeaveMode();
	}
}
