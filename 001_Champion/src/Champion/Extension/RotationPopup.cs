namespace Champion.Extension
{
	/// <summary>The rotation shop product popup (UIShopRotationPopup).</summary>
	public static class RotationPopup
	{
		public const string PREFAB_NAME = "ShopRotationPopup";
	}
}
