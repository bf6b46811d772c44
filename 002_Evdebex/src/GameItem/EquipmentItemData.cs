using System;
using Evdebex.Xml;
using System.Xml.Serialization;
using TelteRex.LitJson;

namespace Evdebex.GameItem
{
	/// <summary>
	/// One equipped costume slot: its costume type and the serial of the item worn in it.
	/// </summary>
	public class EquipmentItemData
	{
		/// <summary>
		/// 장착 의상 Type
		/// </summary>
		[XmlAttribute("Type")]
		[JsonAttrib(Name = "Type")]
		public CostumeType itemType { get; set; }

		/// <summary>
		/// 장착 의상 sn
		/// </summary>
		[XmlAttribute("Sn")]
		[JsonAttrib(Name = "Sn")]
		public long itemsn { get; set; }
	}
}
