/// <summary>The social screens (friends, invitations, inbox); the panels do the work.</summary>
public class SocialMode : GameMode
{
	public SocialMode() : base(GameType.SocialMode) { }

	public override bool pausable { get { return true; } }

	public override void OnEnterMode()
	{
		base.OnEnterMode();
		Initialization();
	}
}
