/*
 * Maps GearSelectTable.xml's Data rows for XmlSerializer; items stays null without a GearSelect
 * element, which GearSelectTable guards against.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Evdebex.Xml;

namespace Evdebex.GearSelect
{
	[XmlRoot("GearSelectTable")]
	[XmlOption(UsingFlags.Client | UsingFlags.Server)]
	public class GearSelectContainer
	{
		[XmlArray("GearSelect"), XmlArrayItem("Data")] public List<GearSelectData> items { get; set; }
	}
}
