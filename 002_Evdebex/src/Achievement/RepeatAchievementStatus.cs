using TelteRex.LitJson;

namespace Evdebex.Achievement
{
	/// <summary>
	/// The progress of one repeating mission: which achievement, and its current value.
	/// </summary>
	public class RepeatAchievementStatus
	{
		[JsonAttrib(Name = "AchievementID")]
		public int AchievementID { get; set; }

		[JsonAttrib(Name = "StatusValue")]
		public long StatusValue { get; set; }
	}
}
