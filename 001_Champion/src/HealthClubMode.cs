/*
 * Health club mode whose leave step skips the base wait-motion reset.
 */
using Evdebex;

public class HealthClubMode : GameMode
{
	public HealthClubMode() : base(GameType.HealthClubMode) { }

	public override void OnEnterMode()
	{
		base.OnEnterMode();
	}

	public override void OnLeaveMode()
	{
	}
}
