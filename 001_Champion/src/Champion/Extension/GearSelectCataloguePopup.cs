namespace Champion.Extension
{
	/// <summary>The glove catalogue to choose from (UIGearSelectCataloguePopup).</summary>
	public static class GearSelectCataloguePopup
	{
		public const string PREFAB_NAME = "GearSelectCataloguePopup";
	}
}
