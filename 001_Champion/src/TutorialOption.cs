	/// <summary>
	/// Pairs a tutorial option kind with whether it is active.
	/// </summary>
	public struct TutorialOption {
		public TutorialOptionType type;
		public bool isActive;
	}
