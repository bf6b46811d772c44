	/// <summary>
	/// Body part slots; Face is 1, so Foot is 7 and Acc3 is 10.
	/// </summary>
	public enum PartsCategory
	{
		Invalid = 0,

		Face = 1,
		Head,
		Hair,
		Upper,
		Lower,
		Hands,
		Foot,

		Acc1,
		Acc2,
		Acc3,
	}
