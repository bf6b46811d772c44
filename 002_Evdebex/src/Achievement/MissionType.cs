namespace Evdebex.Achievement
{
	/// <summary>
	/// Which mission list an achievement belongs to (the mission popup's lists).
	/// </summary>
	public enum MissionType
	{
		Total,
		Daily,
		Repeat,
		Weekly,
		Clan,
		Tutorial,
		CharacterLevelup,
	}
}
