using System.Collections.Generic;
using System.Xml.Serialization;
using Evdebex.Rewards;

namespace Evdebex.Achievement
{
	/// <summary>
	/// One achievement row of AchievementTable.xml.
	/// </summary>
	public class AchievementData
	{
		[XmlAttribute("AchievementID")] public int AchievementID;

		[XmlAttribute("AchievementType")] public AchievementType AchievementType;

		[XmlAttribute("MissionType")] public MissionType missionType;

		[XmlAttribute("Tab")] public MissionTab Tab;

		/// <summary>The count to reach (or, for collections, the collection's id).</summary>
		[XmlAttribute("AchievementValue")] public string AchievementValue;

		[XmlAttribute("RewardPackageID")] public int reward_package_id;

		/// <summary>The reward package's items; null when the package is not in RewardTable.</summary>
		[XmlIgnore]
		public List<RewardItem> Rewards
		{
			get { return RewardTable.Instance.GetPackageItem(reward_package_id); }
		}

		/// <summary>AchievementValue as a number (0 when it is not one).</summary>
		[XmlIgnore]
		public int TargetCount
		{
			get { int n; return int.TryParse(AchievementValue, out n) ? n : 0; }
		}
	}
}
