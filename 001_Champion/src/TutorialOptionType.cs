	/// <summary>
	/// Tutorial option kinds numbered from zero, with Rage first and AutoRecovery at 5.
	/// </summary>
	public enum TutorialOptionType {
		Rage,
		Eavde,
		Guard,
		Clinch,
		BlockBreak,
		AutoRecovery,
	}
