/// <summary>
/// Trigger that records the current game mode when created, or Invalid if there is none. It fires
/// on the first Update that sees a different mode and then stays fired.
/// </summary>
public class NextGameModeTrigger : SerailTaskTrigger
{
	private GameType _gameTypeOnCreate;

	public NextGameModeTrigger()
	{
		if( GameModeManager.instance != null && GameModeManager.instance.curGameMode != null ) {
			_gameTypeOnCreate = GameModeManager.instance.curGameMode.ModeId;
		} else {
			_gameTypeOnCreate = GameType.Invalid;
		}
	}

	public override void Update()
	{
		base.Update();
		if( !_isFired && GameModeManager.instance != null && GameModeManager.instance.curGameMode != null && GameModeManager.instance.curGameMode.ModeId != _gameTypeOnCreate ) {
			_isFired = true;
		}
	}
}
