/*
 * A database and JSON record for a skill whose GetSkillClassType reports NORMAL, adding upgrade
 * start and end times, an upgrade index and an upgrade status to BaseSkillItem.
 */
using System;
using Evdebex.Database;
using TelteRex.LitJson;

namespace Evdebex.Skill
{
	[DatabaseResult]
	public class SkillItem : BaseSkillItem
	{
		public override SkillClassType GetSkillClassType()
		{
			return SkillClassType.NORMAL;
		}

		/// <summary>
		/// Both times hold DateTime.MinValue until a value is loaded or assigned.
		/// </summary>
		[DatabaseColumn(100)]
        [JsonAttrib(Name = "UpgradeStartTime")]
		public DateTime UpgradeStartTime = DateTime.MinValue;

		[DatabaseColumn(101)]
        [JsonAttrib(Name = "UpgradeEndTime")]
		public DateTime UpgradeEndTime = DateTime.MinValue;

		[DatabaseColumn(102)]
        [JsonAttrib(Name = "UpgradeIndex")]
		public byte UpgradeIndex;

		[DatabaseColumn(103)]
        [JsonAttrib(Name = "UpgradeStatus")]
		public SkillUpgradeStatus UpgradeStatus;
	}
}
