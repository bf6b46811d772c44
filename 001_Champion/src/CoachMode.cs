/// <summary>
/// Coach screen mode that hides the player, allows pausing, loads the coach list in PreProcessor
/// and initializes on entry.
/// </summary>
public class CoachMode : GameMode
{
	public CoachMode() : base(GameType.Coach)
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

	public override void PreProcessor()
	{
		TrainingManager.instance.LoadCoachList();
	}

	public override void OnEnterMode()
	{
		base.OnEnterMode();
		this.Initialization();
	}
}
