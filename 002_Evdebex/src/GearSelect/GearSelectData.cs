using System.Xml.Serialization;

namespace Evdebex.GearSelect
{
	/// <summary>An item that lets the player pick one glove of a group (GearSelectGroupTable's GroupID).</summary>
	public class GearSelectData
	{
		[XmlAttribute("ItemID")] public int ItemID { get; set; }
		[XmlAttribute("GroupID")] public int GroupID { get; set; }
		[XmlAttribute("Name")] public string Name { get; set; }
		[XmlAttribute("Desc")] public string Desc { get; set; }
		[XmlAttribute("Image")] public string Image { get; set; }
		[XmlAttribute("Grade")] public string Grade { get; set; }
	}
}
