namespace Champion.Extension
{
	/// <summary>The league ranking popup (UIChampionPopup); opens on UIPopupUtil.TAB.</summary>
	public static class ChampionLeaguePopup
	{
		public const string PREFAB_NAME = "ChampionLeaguePopup";
	}
}
