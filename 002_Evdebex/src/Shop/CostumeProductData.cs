/*
 * XML record that links a product ID to an item ID and an order number.
 */
using Evdebex.Xml;
using System.Xml.Serialization;

namespace Evdebex.Shop
{
	public class CostumeProductData
	{
		[XmlAttribute("ProductID")]
		public int productId		{ get; set; }

		[XmlAttribute("ItemID")]
		public int itemId	{ get; set; }

		[XmlAttribute("OrderNo")]
		public int orderNo		{ get; set; }

	}
}
