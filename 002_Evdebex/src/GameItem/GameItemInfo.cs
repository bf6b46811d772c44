/*
 * Describes the item table read from XML on client and server. Each item's attributes are also
 * tagged for database columns and JSON names, and the container exposes a fixed procedure name for
 * database updates.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using TelteRex.LitJson;
using Evdebex.Xml;
using Evdebex.Database;

namespace Evdebex.GameItem
{
	[XmlRoot("ItemTable")]
	[XmlOption(UsingFlags.Client | UsingFlags.Server)]
	public class ItemContainer
	{
		[XmlArray("Items")]
		[XmlArrayItem("Item", typeof(GameItemInfo))]
		public List<GameItemInfo> items { get; set; }

		/// <summary>
		/// Not serialized. It is a constant name that goes with this table's rows.
		/// </summary>
		[XmlIgnore]
		public string procName { get { return "GM_ITEM_INFO_UPDATE_LIST"; } }
	}

	[DatabaseResult]
	public class GameItemInfo
	{
		[XmlAttribute("ITEM_ID")]
		[DatabaseUsing]
		[DatabaseColumn(1)]
		[JsonAttrib(Name = "ITEM_ID")]
		public int itemID { get; set; }

		[XmlAttribute("ITEM_DESC")]
		[DatabaseUsing]
		public string itemDesc { get; set; }

		[XmlAttribute("CONSUME_TRIGGER")]
		[DatabaseUsing]
		[DatabaseColumn(3)]
		[JsonAttrib(Name = "CONSUME_TRIGGER")]
		public string consumeTrigger { get; set; }

		/// <summary>
		/// The enum itself has no DatabaseUsing tag. It reaches the database as text through
		/// thirdPartyDataString.
		/// </summary>
		[XmlAttribute("THIRDPARTY_DATA")]
		[DatabaseColumn(4)]
		[JsonAttrib(Name = "THIRD_PARTY_DATA")]
		public GameItemCategory thirdPartyData { get; set; }

		[XmlIgnore]
		[DatabaseUsing]
		public string thirdPartyDataString { get { return thirdPartyData.ToString(); } }

		[XmlAttribute("IS_ADDIBLE")]
		[DatabaseUsing]
		[DatabaseColumn(2)]
		[JsonAttrib(Name = "IS_ADDIBLE")]
		public bool isAddable { get; set; }

		[XmlAttribute("IS_ALLOWED_MINS")]
		[DatabaseUsing]
		public bool isAllowedMins { get; set; }

		[XmlAttribute("DrectionSort")]
		[JsonAttrib(Name="DrectionSort")]
		public int DrectionSort { get; set; }

		/// <summary>
		/// 아이템별 스페셜 아이템 지급시 플레이 할 효과음.
		/// </summary>
		[XmlAttribute("SFX")]
		[JsonAttrib(Name = "SFX")]
		public string SFX { get; set; }
	}
}
