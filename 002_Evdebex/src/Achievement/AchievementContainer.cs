/*
 * Maps AchievementTable.xml for XmlSerializer: achievement rows and collection rows, which
 * AchievementTable turns into two dictionaries keyed by AchievementID.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Evdebex.Xml;

namespace Evdebex.Achievement
{
	[XmlRoot("AchievementTable")]
	[XmlOption(UsingFlags.Client | UsingFlags.Server)]
	public class AchievementContainer
	{
		[XmlArray("AchievementData"), XmlArrayItem("Data", typeof(AchievementData))]
		public List<AchievementData> items { get; set; }

		/// <summary>
		/// Null when the file has no AchievementCollect element, so AchievementTable checks it
		/// before reading.
		/// </summary>
		[XmlArray("AchievementCollect"), XmlArrayItem("Data", typeof(AchievementCollectData))]
		public List<AchievementCollectData> collects { get; set; }
	}
}
