/*
 * Describes the shape of the StealTable XML root. Each Data element under the StealData array
 * becomes one StealData entry in items, and the attribute marks the table for both client and
 * server use.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

using Evdebex;
using Evdebex.Xml;

namespace Evdebex.Steal
{
	/// <summary> Steal TABLE에서 사용된 컨테이너 </summary>
	[XmlRoot("StealTable")]
	[XmlOption(UsingFlags.Client | UsingFlags.Server)]
	public class StealContainer
	{
        [XmlArray("StealData"), XmlArrayItem("Data", typeof(StealData))]
		public List<StealData> items { get; set; }
	}
}
