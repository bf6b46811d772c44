using TelteRex.LitJson;

namespace Evdebex.Achievement
{
	/// <summary>
	/// The player's progress on one achievement, as the server keeps it.
	/// </summary>
	public class AchievementStatus
	{
		[JsonAttrib(Name = "AchievementID")]
		public int AchievementID { get; set; }

		[JsonAttrib(Name = "StatusValue")]
		public long StatusValue { get; set; }

		[JsonAttrib(Name = "IsRewarded")]
		public bool IsRewarded { get; set; }
	}
}
