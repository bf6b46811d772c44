using System.Collections.Generic;
using System.Xml.Serialization;
using Evdebex.Xml;

namespace Evdebex.Gym
{
	/// <summary>GymTable.xml: characters, goods levels, slots, the exp of each stat level, the gym
	/// point a training costs by number of goods, and the bonus of goods trained together.</summary>
	[XmlRoot("GymTable")]
	[XmlOption(UsingFlags.Client | UsingFlags.Server)]
	public class GymContainer
	{
		[XmlArray("Characters"), XmlArrayItem("Data")] public List<TrainingCharcterData> characters { get; set; }
		[XmlArray("Goods"), XmlArrayItem("Data")] public List<TrainingGoodsData> goods { get; set; }
		[XmlArray("Slots"), XmlArrayItem("Data")] public List<SportsGoodsSlotData> slots { get; set; }
		[XmlArray("StatsLevelExp"), XmlArrayItem("Data")] public List<Row> levelExp { get; set; }
		[XmlArray("TrainingCost"), XmlArrayItem("Data")] public List<Row> trainingCost { get; set; }
		[XmlArray("Synergy"), XmlArrayItem("Data")] public List<SynergyRow> synergy { get; set; }

		/// <summary>A key and a value: level and exp, or number of goods and gym point.</summary>
		public class Row
		{
			[XmlAttribute("Key")] public int Key;
			[XmlAttribute("Value")] public int Value;
		}

		/// <summary>Goods GoodsID trains Percent more when WithGoodsID is in another slot.</summary>
		public class SynergyRow
		{
			[XmlAttribute("GoodsID")] public int GoodsID;
			[XmlAttribute("WithGoodsID")] public int WithGoodsID;
			[XmlAttribute("Percent")] public int Percent;
		}
	}
}
