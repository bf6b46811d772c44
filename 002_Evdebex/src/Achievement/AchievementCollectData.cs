using System.Collections.Generic;
using System.Xml.Serialization;

namespace Evdebex.Achievement
{
	/// <summary>
	/// A collection achievement: the item ids whose collecting completes it.
	/// </summary>
	public class AchievementCollectData
	{
		[XmlAttribute("AchievementID")] public int AchievementID;

		[XmlElement("Item")] public List<int> CollectList = new List<int>();
	}
}
