using System.Xml.Serialization;
using Evdebex.GameItem;

namespace Evdebex.ProfileItem
{
	/// <summary>
	/// A profile picture one can own: Img is its path (what the profile stores), ImgUrl the address
	/// it is fetched from; bought with PurchaceType ("N": not for sale) for PriceValue.
	/// </summary>
	public class ProfileItemData : GameItemData
	{
		[XmlAttribute("Img")] public string Img { get; set; }
		[XmlAttribute("ImgUrl")] public string ImgUrl { get; set; }
		[XmlAttribute("ImgName")] public string ImgName { get; set; }
		[XmlAttribute("AcquireDesc")] public string AcquireDesc { get; set; }
		[XmlAttribute("PurchaceType")] public string PurchaceType { get; set; }
		[XmlAttribute("PriceValue")] public int PriceValue { get; set; }
		[XmlAttribute("GiveDefault")] public bool GiveDefault { get; set; }
		[XmlAttribute("DefaultProfile")] public bool isDefaultProfile { get; set; }

		public override GameItemCategory category { get { return GameItemCategory.ProfileItem; } }

		public override void initCategory(GameItemCategory type) { }
	}
}
