/*
 * Holds one break time table row read from XML: an ID, integer weights for HP, rage and next
 * round, and further case and weight values.
 */
using System.Xml.Serialization;

namespace Evdebex.AI
{
	public class BreakTimeData
	{
		[XmlAttribute("ID")]
		public int id;				// break Time Table ID

		[XmlAttribute("HP")]
		public int weightHP;		// weight weightHp	

		[XmlAttribute("Rage")]
		public int weightRage;		// weight weightRage

		[XmlAttribute("NextRound")]
		public int weightNextRound; // weight toNextRound

		[XmlAttribute("Case2")]
		public float case2;

		[XmlAttribute("Case3")]
		public float case3;

		[XmlAttribute("Case4")]
		public float case4;

		[XmlAttribute("Case6")]
		public int case6;

		/// <summary>
		/// Several field names differ from their XML attribute names; retroFit1_Value is read from
		/// WeightCondition1, and retroFit1_Growth from WeightValue1.
		/// </summary>
		[XmlAttribute("WeightCondition1")]
		public float retroFit1_Value;

		[XmlAttribute("WeightValue1")]
		public int retroFit1_Growth;

		[XmlAttribute("Retrofit3_Value")]
		public float retroFit3_Value;

		[XmlAttribute("Retrofit3_Growth")]
		public int retroFit3_Growth;
	}
}
