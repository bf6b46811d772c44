/*
 * Maps GympointProductTable.xml for XmlSerializer: each Data row under GympointProduct becomes one
 * gym point pack.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Evdebex.Xml;

namespace Evdebex.GympointProduct
{
	[XmlRoot("GympointProductTable")]
	[XmlOption(UsingFlags.Client | UsingFlags.Server)]
	public class GympointProductContainer
	{
		[XmlArray("GympointProduct"), XmlArrayItem("Data")] public List<GympointProduct> items { get; set; }
	}
}
