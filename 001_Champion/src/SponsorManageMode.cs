/// <summary>
/// The sponsor (VIP) screens: managing sponsors, a sponsor's details and its upgrade. The panels
/// do the work; the mode shows the player.
/// </summary>
public class SponsorManageMode : GameMode
{
	public SponsorManageMode() : base(GameType.SponsorManage) { }

	public override bool pausable { get { return true; } }

	public override void OnEnterMode()
	{
		base.OnEnterMode();
		Initialization();
	}
}
