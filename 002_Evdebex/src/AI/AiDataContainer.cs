/*
 * Describes the root of one XML table that gathers the different kinds of AI tuning data into
 * lists, arrays and two single elements. The XML serializer fills each property from its named
 * array or element, and the class holds no logic of its own. XmlOption tags the table with the
 * Server and Optional flags of UsingFlags.
 */
using System.Collections.Generic;
using TelteRex.LitJson;
using Evdebex.AI.CommandDelay;
using Evdebex.AI.Fuzzy;
using Evdebex.AI.Freeze;
using Evdebex.AI.Grade;
using Evdebex.Xml;
using System.Xml.Serialization;

namespace Evdebex.AI
{
	[XmlRoot("AiDataTable")]
	[XmlOption(UsingFlags.Server | UsingFlags.Optional)]
	public class AiDataContainer
	{
		/// <summary>
		/// Each entry is written as an AiData element inside AiDataList. Fuzzy cases use Case and
		/// the other arrays here use Data as the item name.
		/// </summary>
		[XmlArray("AiDataList")]
		[XmlArrayItem("AiData", typeof(AiData))]
		public List<AiData> items { get; set;}

		[XmlArray("AiFuzzyCases")]
		[XmlArrayItem("Case", typeof(AiFuzzyCase))]
		public List<AiFuzzyCase> fuzzyCases { get; set; }

		[XmlArray("AlternativeModules")]
		[XmlArrayItem("Data", typeof(AiAlternativeData))]
		public List<AiAlternativeData> alternatives { get; set; }

		[XmlArray("AiHandlerList")]
		[XmlArrayItem("Data", typeof(AiHandlerData))]
		public AiHandlerData[] handlers { get;set;}

		[XmlArray("AiFreezeList")]
		[XmlArrayItem("Data", typeof(AiFreezeData))]
		public List<AiFreezeData> freezeList { get; set; }

		[XmlArray("AiGradeList")]
		[XmlArrayItem("Data", typeof (AiGradeData))]
		public List<AiGradeData> gradeList { get; set; }

		[XmlArray("DelayCases")]
		[XmlArrayItem("Data", typeof(DelayCaseData))]
		public DelayCaseData[] delayCases { get; set; }

		/// <summary>
		/// The first delay table names its type in the XmlElement attribute, while the second takes
		/// it from the property type; both map to DelayTimeTable.
		/// </summary>
		[XmlElement("DelayTimeTable1", typeof(DelayTimeTable))]
		public DelayTimeTable delayTimeTable1 { get; set; }

		[XmlElement("DelayTimeTable2")]
		public DelayTimeTable delayTimeTable2 { get;set;}
		
		[XmlArray("AiEvadeChanceList")]
		[XmlArrayItem("Data", typeof(AiEvadeChanceData))]
		public AiEvadeChanceData[] evadeChances { get;set;}

		[XmlArray("CancelChanceList")]
		[XmlArrayItem("Data",typeof(CancelChanceData))]
		public CancelChanceData[] cancelChances { get; set; }

		[XmlArray("SmartCancelHandler")]
		[XmlArrayItem("Data",typeof(SmartCancelHander))]
		public SmartCancelHander[] smartCancelHandler { get; set; }

		[XmlArray("DownRecoveryTable")]
		[XmlArrayItem("Data",typeof(DownRecoveryData))]
		public DownRecoveryData[] downRecoveryTable { get; set; }

		[XmlArray("BreakTimeTable")]
		[XmlArrayItem("Data",typeof(BreakTimeData))]
		public BreakTimeData[] breakTimeTable { get; set; }
	}
}
