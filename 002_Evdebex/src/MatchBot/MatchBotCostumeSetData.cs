/*
 * Holds one bot costume set read from XML, with one item ID per body part, and exposes the
 * positive IDs as a list.
 */
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace Evdebex.MatchBot
{
	public class MatchBotCostumeSetData
	{
		[XmlIgnore]
		private List<int> _items;

		[XmlAttribute("CostumeSetIdx")]
		public int CostumeSetIdx { get; set; }

		[XmlAttribute("Hair")]
		public int HairItemId { get; set; }
		[XmlAttribute("Face")]
		public int FaceItemId { get; set; }
		[XmlAttribute("Top")]
		public int TopItemId { get; set; }
		[XmlAttribute("Bottoms")]
		public int BottomsItemId { get; set; }
		[XmlAttribute("Shoes")]
		public int ShoesItemId { get; set; }
		[XmlAttribute("Acc")]
		public int AccItemId { get; set; }
		[XmlAttribute("Mustache")]
		public int MustacheItemId { get; set; }
		[XmlAttribute("Belt")]
		public int BeltItemId { get; set; }

		[XmlIgnore]
		public List<int> Items
		{
			get 
			{
				// The list is rebuilt whenever it is null or empty, so a set with no positive IDs
				// is rebuilt on every read. IDs of 0 or below mean the part is unused. Example:
				// Hair=0, Face=5, Top=7 and the rest 0 give [5, 7], always in the order Hair,
				// Face, Top, Bottoms, Shoes, Acc, Mustache, Belt.
				if (_items == null || _items.Count == 0)
				{
					_items = new List<int>();
					if (0 < HairItemId)
						_items.Add(HairItemId);

					if (0 < FaceItemId)
						_items.Add(FaceItemId);
					
					if (0 < TopItemId)
						_items.Add(TopItemId);

					if (0 < BottomsItemId)
						_items.Add(BottomsItemId);

					if (0 < ShoesItemId)
						_items.Add(ShoesItemId);

					if (0 < AccItemId)
						_items.Add(AccItemId);

					if (0 < MustacheItemId)
						_items.Add(MustacheItemId);

					if (0 < BeltItemId)
						_items.Add(BeltItemId);
				}

				return _items;
			}
		}
	}
}
