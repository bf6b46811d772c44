using System.Xml.Serialization;
using Evdebex.Shop;

namespace Evdebex.GympointProduct
{
	/// <summary>A gym point pack of the shop; BuyCount is how often it can be bought.</summary>
	public class GympointProduct : ShopBaseData
	{
		[XmlAttribute("ItemCount")] public int ItemCount { get; set; }
		[XmlAttribute("BuyCount")] public int BuyCount { get; set; }
		[XmlAttribute("Name")] public string Name { get; set; }
		[XmlAttribute("Desc")] public string descID { get; set; }
		[XmlAttribute("SubDesc")] public string SubDesc { get; set; }
		[XmlAttribute("Icon")] public string Icon { get; set; }
		[XmlAttribute("BG")] public string BG { get; set; }
		[XmlAttribute("Notice")] public string Notice { get; set; }

		public override ShopCategory category { get { return ShopCategory.GYMPOINT; } }
	}
}
