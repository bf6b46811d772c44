namespace Evdebex.Box
{
	/// <summary>
	/// The state of one time box slot, stored as its int value in PlayerTimeBox.
	/// </summary>
	public enum TimeBoxSlotState
	{
		None,
		Empty,
		Idle,
		Progress,
		WaitComplete,
		Open,
		Win,
		Reward,
	}
}
