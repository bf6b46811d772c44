namespace Champion.Extension
{
	/// <summary>The popup asking to pay a cost (UICommonCostPopup).</summary>
	public static class CommonCostPopup
	{
		public const string PREFAB_NAME = "CommonCostPopup";
	}
}
