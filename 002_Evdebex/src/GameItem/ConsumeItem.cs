/*
 * Describes the consume table's XML layout: the container collects Consume elements, each adding a
 * type and a raw Param string to the shared item fields, and every entry reports the CONSUME
 * category.
 */
using System.Xml.Serialization;
using Evdebex.Xml;
using System.Collections.Generic;
using System;

namespace Evdebex.GameItem
{
	[XmlRoot("ConsumeTable")]
	[XmlOption(UsingFlags.Client | UsingFlags.Server)]
	public class ConsumeItemContainer
	{
		[XmlArray("Consumes")]
		[XmlArrayItem("Consume", typeof(ConsumeItemData))]
		public List<ConsumeItemData> items { get; set; }
	}

	public class ConsumeItemData : GameItemData
	{
		[XmlAttribute("Type")]
		public ConsumeType consumeType { get; set; }

		[XmlAttribute("Param")]
		public string param { get; set; }

		public override GameItemCategory category
		{
			get
			{
				return GameItemCategory.CONSUME;
			}
		}

		public override void initCategory(GameItemCategory type)
		{

		}
	}
}
