/*
 * Describes shop products read from XML for client and server, with the attributes that go to the
 * database marked DatabaseUsing. The container exposes a fixed procedure name. Sale dates and
 * usage minutes are kept as raw XML values, and read-only properties convert them for the
 * database.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using TelteRex.LitJson;
using Evdebex.Xml;
using Evdebex.Database;

namespace Evdebex.GameItem
{
	[XmlRoot("ShopItemTable")]
	[XmlOption(UsingFlags.Client | UsingFlags.Server)]
	public class ShopItemContainer
	{
		[XmlArray("Items")]
		[XmlArrayItem("Item", typeof(ShopItemData))]
		public List<ShopItemData> items { get; set; }

		[XmlIgnore]
		public string procName { get { return "GM_ITEM_SHOP_INFO_UPDATE_LIST"; } }
	}

	public class ShopItemData
	{
		[XmlAttribute("PRODUCT_ID")]
		[DatabaseUsing]
		public int productID { get; set; }

		[XmlAttribute("ITEM_ID")]
		[DatabaseUsing]
		public int itemID { get; set; }

		[XmlAttribute("PRODUCT_GROUP")]
		[DatabaseUsing]
		public short productGroup { get; set; }

		[XmlAttribute("START_BUY_DATE")]
		public string startBuyDateString { get; set; }

		/// <summary>
		/// Parsed with DateTime.Parse on every read, using the current culture. A missing or
		/// malformed START_BUY_DATE throws here, not when the XML is loaded.
		/// </summary>
		[XmlIgnore]
		[DatabaseUsing]
		public DateTime startBuyDate { get { return DateTime.Parse(startBuyDateString); } }

		[XmlAttribute("END_BUY_DATE")]
		public string endBuyDateString { get; set; }

		/// <summary>
		/// Same conversion, applied to END_BUY_DATE.
		/// </summary>
		[XmlIgnore]
		[DatabaseUsing]
		public DateTime endBuyDate { get { return DateTime.Parse(endBuyDateString); } }

		[XmlAttribute("PRICE_TYPE")]
		[DatabaseUsing]
		public string priceType { get; set; }

		[XmlAttribute("PRICE_AMOUNT")]
		[DatabaseUsing]
		public int priceAmount { get; set; }

		[XmlAttribute("ITEM_COUNT")]
		[DatabaseUsing]
		public int itemCount { get; set; }

		[XmlAttribute("ITEM_DESC")]
		[DatabaseUsing]
		public string itemDesc { get; set; }

		[XmlAttribute("CAN_BUY_MIN_LEVEL")]
		[DatabaseUsing]
		public short canBuyMinLevel { get; set; }

		[XmlAttribute("CAN_BUY_MAX_LEVEL")]
		[DatabaseUsing]
		public short canBuyMaxLevel { get; set; }

		[XmlAttribute("PRODUCT_TYPE")]
		[DatabaseUsing]
		public string productType { get; set; }

		[XmlAttribute("ARRAY_PRIORITY")]
		public int arrayPriority { get; set; }


		/// <summary>
		/// 아이템 사용 시간 : 분단위
		/// </summary>
		[XmlAttribute("USE_ALLOWED_MINS")]
		public long useAllowedMins { get; set; }

		/// <summary>
		/// Converts minutes to TimeSpan ticks of 100 nanoseconds each, after casting the minutes to
		/// int. For example, 90 minutes gives 54,000,000,000 ticks.
		/// </summary>
		[XmlIgnore]
		[DatabaseUsing]
		public long useAllowedTicks { get { return new TimeSpan(0, (int)useAllowedMins, 0).Ticks; } }
	}
}
