/*
 * Defines row shapes for bill goods and per-product purchase counts, plus a Google Play receipt
 * parsed from JSON. Database result columns bind by the number given in DatabaseColumn, not by
 * declaration order. JSON keys come from JsonAttrib.
 */
using System;
using TelteRex;
using TelteRex.LitJson;
using Evdebex.Database;
using Evdebex.GameAuth;

namespace Evdebex.Bill
{
	[DatabaseResult]
	public class BillGoodsInfo
	{
		[DatabaseColumn(1)]
		[JsonAttrib(Name = "PRODUCT_ID")]
		public string ProductID { get; set; }

		[DatabaseColumn(2)]
		[JsonAttrib(Name = "PRODUCT_NO")]
		public int ProductNo { get; set; }

		[DatabaseColumn(3)]
		public byte MarketType { get; set; }

		/// <summary>
		/// Market has no column of its own; it reads and writes the byte MarketType, so the JSON
		/// MARKET_TYPE value and database column 3 stay in step.
		/// </summary>
		[JsonAttrib(Name = "MARKET_TYPE")]
		public MarketType Market
		{
			get { return (MarketType)this.MarketType; }
			set { this.MarketType = (Byte)value;}
		}

		[DatabaseColumn(4)]
		public byte GoodsType { get; set; }

		[DatabaseColumn(5)]
		[JsonAttrib(Name = "GOODS_AMOUNT")]
		public int GoodsAmount { get; set; }

		/// <summary>
		/// Column 8 sits between columns 5 and 6 here; binding follows the number, not this
		/// position.
		/// </summary>
		[DatabaseColumn(8)]
		public int BillAmountForLog { get; set; }

		[DatabaseColumn(6)]
		[JsonAttrib(Name = "IS_ACTIVE")]
		public bool IsActive { get; set; }

		[DatabaseColumn(7)]
		[JsonAttrib(Name = "ORDER_NO")]
		public Int16 OrderNo { get; set; }


		[DatabaseColumn(9)]
		[JsonAttrib(Name = "SALES_TYPE")]
		public int SalesType { get; set; }

		[DatabaseColumn(10)]
		[JsonAttrib(Name = "FAMOUS_ITEM")]
		public bool FamousItem { get; set; }

		[DatabaseColumn(11)]
		[JsonAttrib(Name = "GIFT_ALBE")]
		public bool Giftable { get; set; }

		[DatabaseColumn(12)]
		[JsonAttrib(Name = "BONUS_AMOUNT")]
		public int BonusAmount { get; set; }

		[DatabaseColumn(13)]
		[JsonAttrib(Name = "PACKAGE_ID")]
		public int PackageId { get; set; }
	
		[DatabaseColumn(14)]
		[JsonAttrib(Name = "SALE_LIMIT_COUNT")]
		public int SaleLimitCount { get; set; }

		[DatabaseColumn(15)]
		[JsonAttrib(Name = "PERIOD_RESET_TYPE")]
		public int PeriodType { get; set; }
	}

	public class GooglePlayReceipt 
	{
		[JsonAttrib(Name = "orderId")]
		public string orderId = null;
		
		[JsonAttrib(Name = "productId")]
		public string productId = null;
		
		[JsonAttrib(Name = "purchaseToken")]
		public string purchaseToken = null; 
		
		/// <summary>
		/// A null or empty string returns null without calling JsonMapper. Other input is mapped
		/// onto orderId, productId and purchaseToken by their JsonAttrib names.
		/// </summary>
		public static GooglePlayReceipt Parse(string json)
		{
			if (string.IsNullOrEmpty(json))
			{
				return null;
			}

			return JsonMapper.ToObject<GooglePlayReceipt>(json);
		}
	}

	[DatabaseResult]
	public class PurchaseCountInfo
	{
		[DatabaseColumn(1)]
		[JsonAttrib(Name = "PRODUCT_ID")]
		public string ProductID { get; set; }

		[DatabaseColumn(2)]
		[JsonAttrib(Name = "PRODUCT_NO")]
		public int ProductNo { get; set; }

		[DatabaseColumn(3)]
		[JsonAttrib(Name = "PURCHASE_COUNT")]
		public int PurchaseCount { get; set; }
	}
}
