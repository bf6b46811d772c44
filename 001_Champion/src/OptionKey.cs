	/// <summary>
	/// Setting keys numbered 0 to 3 in declared order, starting with SoundVolume.
	/// </summary>
	public enum OptionKey {
		SoundVolume,
		BgmVolume,
		Vibration,
		Quality,

	}
