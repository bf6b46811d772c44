/// <summary>
/// Pausable in-app mode that otherwise uses the GameMode entry behaviour.
/// </summary>
public class InAppMode : GameMode
{
	public InAppMode() : base(GameType.InAppMode)
	{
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
	}
}
