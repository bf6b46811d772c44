using UnityEngine;

//시스템 토스트 띄우게함
public class ToastTask : SerialTask
{
	/// <summary>
	/// Game mode captured when the task begins; the task is dropped if the mode has changed by the
	/// time it runs.
	/// </summary>
	private GameType _gameTypeOnBegin;

	public ToastTask( SerailTaskTrigger trigger, SerialTaskPriority priority ) : base( trigger, priority )
	{
	}

	public override void OnBegin()
	{
		base.OnBegin();
		if( GameModeManager.instance != null && GameModeManager.instance.curGameMode != null ) {
			_gameTypeOnBegin = GameModeManager.instance.curGameMode.ModeId;
		} else {
			_gameTypeOnBegin = GameType.Invalid;
		}
	}

	/// <summary>
	/// Returning true holds the toast back for now, while false lets it through. A change of mode
	/// returns false before any of the waits are checked.
	/// </summary>
	public override bool OnRun()
	{
		base.OnRun();

		// 모드가 다르면 토스트 띄우지 않음
		if( GameModeManager.instance != null && GameModeManager.instance.curGameMode != null && GameModeManager.instance.curGameMode.ModeId != _gameTypeOnBegin ) {
			return false;
		}

		//네트워크 통신중으로 인해 UI 조작 방지중일 경우 토스트 띄우지 않음
		if (UIWaitResponse.waiting) {
			// Held back while a network wait blocks UI input.
			return true;
		}

		//(게임모드가 튜토리얼이거나 튜토리얼 예약시) 튜토리얼 진행요청이 있을 경우 토스트 띄우지 않음
		if( TutorialManager.available && TutorialManager.instance.isTutorialRequest ) {
			return true;
		}

		//(게임모드가 튜토리얼이거나 튜토리얼 예약시) 튜토리얼 진행중이거나 예약중일 경우 토스트 띄우지 않음
		if( TutorialManager.available ) {
			// An empty reservationTutorial counts as nothing reserved.
			if (TutorialManager.instance.isTutorial || !string.IsNullOrEmpty(TutorialManager.instance.reservationTutorial)) {
				return true;
			}
		}

		return false;
	}
}

//Tutorial 종료시점에 시작한다.
public class EndTutorialTrigger : SerailTaskTrigger
{
	public EndTutorialTrigger()
	{
	}

	public override void Update()
	{
		base.Update();

		// Fires once: no tutorial is running and the game is back in the Menu mode.
		if( !_isFired && !TutorialManager.instance.isTutorial && GameManager.instance.curGameMode.ModeId == GameType.Menu ) {
			_isFired = true;
		}
	}
}
