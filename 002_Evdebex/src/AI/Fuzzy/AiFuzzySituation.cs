namespace Evdebex.AI.Fuzzy
{
	/// <summary>
	/// The situation input of a fuzzy case; only its int value is used here, as part of the case's lookup key. The value names
	/// come with the data that uses them.
	/// </summary>
	public enum AiFuzzySituation
	{
		None,
	}
}
