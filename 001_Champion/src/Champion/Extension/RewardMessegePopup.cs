namespace Champion.Extension
{
	/// <summary>A message popup about a reward, with the common popup's keys.</summary>
	public static class RewardMessegePopup
	{
		public const string PREFAB_NAME = "RewardMessegePopup";
	}
}
