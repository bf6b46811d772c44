namespace Evdebex.Achievement
{
	/// <summary>
	/// What an achievement counts. The value names come with the client code that uses them.
	/// </summary>
	public enum AchievementType
	{
	}
}
