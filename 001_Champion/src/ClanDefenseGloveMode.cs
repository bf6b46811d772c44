/*
 * Clan defense glove mode: entry initializes, applies the wait motion and shows the boxers without
 * calling base.OnEnterMode, queuing a toast only when showToastOnEnterMode is true; leaving
 * restores the default idle before base cleanup.
 */
using UnityEngine;
using Evdebex;

public class ClanDefenseGloveMode : GameMode {

	public ClanDefenseGloveMode() : base(GameType.ClanDefenseGloveMode) {
	}

	public override void Initialization () {
		base.Initialization();
	}

	public override void OnEnterMode () {
		Initialization();

		ApplyWaitMotion();
		ShowBoxers();

		if(showToastOnEnterMode){
			MonoSingleton<SerialTaskManager>.instance.AddSerialTask( new ToastTask(new ImmediateTrigger(), SerialTaskPriority.ShowToast));
		}
	}

	public override void OnLeaveMode () {
		ApplyDefaultIdle();
		base.OnLeaveMode();
	}
}
