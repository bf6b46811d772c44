/*
 * Maps one training-cost XML row onto fields through XML attributes, pairing a stat and level with
 * a gold price, a time and a limit-break level.
 */
using System.Xml.Serialization;
using Evdebex.Stat;

namespace Evdebex.Coach {
	/// <summary>
	/// xml : marlboro.red.common/TrainingCostItem.xml
	/// </summary>
	public class TrainingCostItem {
		[XmlAttribute("Stats_ID")]
		public StatType StatId;
		[XmlAttribute("Stats_LV")]
		public int StatLevel;
		[XmlAttribute("Price_Gold")]
		public long Price;
		/// <summary>
		/// Read from the Spend_Time attribute; a long holds values past int range.
		/// </summary>
		[XmlAttribute("Spend_Time")]
		public long TrainingSecs;
		[XmlAttribute("Training_LimitBreak")]
		public int LimitBreakLevel;
	}
}
