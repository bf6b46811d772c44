namespace Champion.Extension
{
	/// <summary>The common popup with a coach illustration (UICommonlllustPopup).</summary>
	public static class CommonlllustPopup
	{
		public const string PREFAB_NAME = "CommonlllustPopup";
	}
}
