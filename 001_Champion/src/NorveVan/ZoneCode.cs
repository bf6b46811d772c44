namespace NorveVan
{
	/// <summary>Service zone that the notice/terms service is told (NorveVanConfig's $ZONE$).</summary>
	public enum ZoneCode
	{
		Korea,
	}
}
