/*
 * Keeps the prefab name and the Intent keys that callers fill and the reward box popup reads, so
 * both sides use the same strings.
 */
namespace Champion.Extension
{
	/// <summary>The reward box popup (UIRewardBoxPopup) and the Intent keys it reads.</summary>
	public static class RewardPopup
	{
		/// <summary>
		/// The prefab is named RewardBoxPopup, not after this class.
		/// </summary>
		public const string PREFAB_NAME = "RewardBoxPopup";
		public const string TITLE = "TITLE";
		public const string BOX_DATA = "BOX_DATA";
		public const string BOX_IMG = "BOX_IMG";
		public const string SLOT_ID = "SLOT_ID";
		public const string OPEN_NOW = "OPEN_NOW";
		public const string OPEN_NOW_VALUE = "OPEN_NOW_VALUE";
		public const string CLICK_OPEN_BUTTON = "CLICK_OPEN_BUTTON";
		public const string CLICK_OPEN_NOW_BUTTON = "CLICK_OPEN_NOW_BUTTON";
		public const string CLICK_OPEN_AD_BUTTON = "CLICK_OPEN_AD_BUTTON";
	}
}
