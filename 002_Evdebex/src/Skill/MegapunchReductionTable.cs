using System.Collections.Generic;
using System.Xml.Serialization;
using Evdebex.Xml;

namespace Evdebex.Skill
{
	/// <summary>How much a megapunch's hit slows the game: by megapunch id and hit number (from 1).</summary>
	public class MegapunchReductionData
	{
		[XmlAttribute("ID")] public int ID;
		[XmlAttribute("AttackIdx")] public int AttackIdx;
		/// <summary>Taken off normal speed: 0.3 plays the hit at 0.7.</summary>
		[XmlAttribute("SlowScale")] public float SlowScale;
	}

	[XmlRoot("MegapunchReductionTable")]
	[XmlOption(UsingFlags.Client | UsingFlags.Server)]
	public class MegapunchReductionContainer
	{
		[XmlArray("MegapunchReduction"), XmlArrayItem("Data")] public List<MegapunchReductionData> items { get; set; }
	}

	/// <summary>Megapunch slow-downs keyed by id * 100 + hit number.</summary>
	public class MegapunchReductionTable : BaseTable<int, MegapunchReductionData, MegapunchReductionContainer, MegapunchReductionTable>
	{
		protected override bool Build(ref string message, MegapunchReductionContainer container, bool checkValidity)
		{
			foreach (MegapunchReductionData data in container.items ?? new List<MegapunchReductionData>())
				items[data.ID * 100 + data.AttackIdx] = data;
			message += string.Format("Build Success : {0}, {1} items\n", XmlFileName, items.Count);
			return true;
		}

		public override void Release() { items.Clear(); }

		/// <summary>Null when the megapunch has no slow-down for that hit.</summary>
		public MegapunchReductionData GetData(int id, int attackIdx) { return Get(id * 100 + attackIdx); }
	}
}
