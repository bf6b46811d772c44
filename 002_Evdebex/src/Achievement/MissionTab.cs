namespace Evdebex.Achievement
{
	/// <summary>
	/// The tab of the mission popup an achievement is listed under; Main lists them all.
	/// </summary>
	public enum MissionTab
	{
		Main,
		Match,
		Training,
		Item,
		Social,
		Collect,
	}
}
