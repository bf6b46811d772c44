namespace Champion.Extension
{
	/// <summary>The gym point product popup (UIShopGymPointPopup).</summary>
	public static class GympointPopup
	{
		public const string PREFAB_NAME = "ShopGymPointPopup";
	}
}
