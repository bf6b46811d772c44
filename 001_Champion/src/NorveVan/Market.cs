namespace NorveVan
{
	/// <summary>Store code that the notice/terms service is told (NorveVanConfig's $MARKET$).</summary>
	public enum Market
	{
		GooglePlay,
	}
}
