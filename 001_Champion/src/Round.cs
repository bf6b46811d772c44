	/// <summary>
	/// Hooks for round start, round end and resume after a down on a Unity event handler, plus the
	/// round phases.
	/// </summary>
	public interface RoundEventHandler : MatchEventHandler, UnityEngine.EventSystems.IEventSystemHandler {
		void OnRoundStart();
		void OnRoundEnd();
		void OnRoundResumeAfterDown();
	}

	public enum RoundState {
		Invalid = 0,
		PlayerReady,
		RoundCountNotify,
		RoundFightNotify,
		Rounding,
		RoundPaused,
		RoundEnd,
	}
