namespace Champion.Extension
{
	/// <summary>The scrolling text popup (UIScrollPopup) and the Intent keys it reads.</summary>
	public static class OddsPopup
	{
		public const string PREFAB_NAME = "ScrollPopup";
		public const string TITLE_STRING = "TITLE_STRING";
		public const string CONTENT_STRING = "CONTENT_STRING";
		public const string BTN_STRING = "BTN_STRING";
		public const string ON_OK = "ON_OK";
		public const string ON_CANCEL = "ON_CANCEL";
	}
}
