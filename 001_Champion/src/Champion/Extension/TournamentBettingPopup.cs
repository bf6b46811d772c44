namespace Champion.Extension
{
	/// <summary>The tournament betting popup.</summary>
	public static class TournamentBettingPopup
	{
		public const string PREFAB_NAME = "TournamentBettingPopup";
	}
}
