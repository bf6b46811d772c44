using System.Xml.Serialization;

namespace Evdebex.Achievement
{
	/// <summary>
	/// One achievement row of AchievementTable.xml.
	/// </summary>
	public class AchievementData
	{
		[XmlAttribute("AchievementID")] public int AchievementID;

		[XmlAttribute("AchievementType")] public AchievementType AchievementType;
	}
}
