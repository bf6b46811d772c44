namespace TelteRex
{
	/// <summary>The SDK's version facts. Only GameItemManager names it (as an alias) and reads none.</summary>
	public static class MaldivesVersion
	{
	}
}
