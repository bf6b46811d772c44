/*
 * A server-only XML list of gear combine candidates, each with a rarity and a weight. Reading
 * items fills each entry's gloveType from the gear's mainOptionType in GameItemTable.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Evdebex.Database;
using Evdebex.Xml;

namespace Evdebex.GameItem
{
	[XmlRoot("GearTable")]
	[XmlOption(UsingFlags.Server)]
	public class GearCombineContainer
	{
		[XmlArray("GearItems")]
		[XmlArrayItem("Gears", typeof(GearCombineData))]
		public List<GearCombineData> _items { get; set; }

		public List<GearCombineData> items
		{
			get
			{
				if (_items == null)
				{
					_items = new List<GearCombineData>();
				}

				// Runs on every read of items, so GameItemTable must already be loaded and must
				// hold each itemID. The option type is narrowed to a byte.
				foreach (GearCombineData item in _items)
				{
					item.gloveType = (byte)GameItemTable.Instance.GetGear(item.itemID).mainOptionType;
				}

				return _items;
			}
		}
	}

	public class GearCombineData
	{
		[XmlAttribute("Rarity")]
		public byte rarity { get; set; }

		[XmlAttribute("ItemId")]
		public int itemID { get; set; }

		[XmlAttribute("ProbWeight")]
		public int Proability { get; set; }

		public byte gloveType { get; set; }
	}
}
