namespace Evdebex.AI.CommandDelay
{
	/// <summary>
	/// Which delay applies to a state and command pair. The delay tables hold four slots indexed by
	/// this value, so values stay within 0 to 3; None (0) is what an unlisted pair gets.
	/// </summary>
	public enum DelayType
	{
		None,
	}
}
