/*
 * Defines the gold product XML schema and a table that keys rows by productID and rejects
 * duplicates. ProductList turns the rows marked used into ShopProductData entries with no sale,
 * zero price and a fixed expiry, then sorts them by OrderNo and renumbers them from 1.
 */
using System;
using System.Collections.Generic;
using Evdebex.Xml;
using System.Xml.Serialization;

namespace Evdebex.Shop
{
	[XmlRoot("GoldProductTable")]
	[XmlOption(UsingFlags.Client | UsingFlags.Server) ]
	public class GoldProductContainer
	{
		[XmlArray("GoldProduct")]
		[XmlArrayItem("Data", typeof(GoldProductData))]
		public List<GoldProductData>	items	{ get; set; }
	}

	public class GoldProductData : ShopBaseData
	{
		[XmlAttribute("OrderNo")]
		public int orderNo		{ get; set; }
		[XmlAttribute("ItemCount")]
		public int itemCount	{ get; set; }
		[XmlAttribute("Icon")]
		public string icon		{ get; set; }
		[XmlAttribute("Name")]
		public string name		{ get; set; }
		[XmlAttribute("SubDesc")]
		public string subDesc		{ get; set; }
		[XmlAttribute("BG")]
		public string bg		{ get; set; }
		[XmlAttribute("Notice")]
		public string notice		{ get; set; }

		/// <summary>
		/// Every gold row reports GOLD as its category, whatever the XML holds.
		/// </summary>
		public override ShopCategory category
		{ 
			get { return ShopCategory.GOLD; }
		}
	}

	public class GoldProductTable : BaseTable <int, GoldProductData, GoldProductContainer, GoldProductTable>
	{
        protected override bool Build( ref string message, GoldProductContainer container, bool checkValidity )
		{
			foreach( GoldProductData data in container.items )
			{
				// The first duplicate productID fails the whole build; rows added before it remain
				// in items.
				if( items.ContainsKey( data.productID ) ) {
					message += string.Format( "Build Failed : {0}\n", XmlFileName );
					message += string.Format( "  [Cause: id:{0} is Duplicate!]\n", data.productID );
					return false;
				}
				try {
					items.Add( data.productID, data );
				}
				catch( Exception e ) {
					message += string.Format( "Build Failed : {0}\n", XmlFileName );
					message += string.Format( "  [Cause: {0}]\n", e );
					return false;
				}
			}

			message += string.Format( "Build Success : {0}, {1} items\n", XmlFileName, items.Count );
			return true;
		}

        public override void Release()
        {
            items.Clear();
        }
		/// <summary>
		/// Returns null instead of throwing if any step fails.
		/// </summary>
		public List<ShopProductData> ProductList(){
			try
			{
				List<ShopProductData> productList = new List<ShopProductData>();
				foreach( KeyValuePair<int,GoldProductData> item in items ){
					if(item.Value.used){
						productList.Add(new ShopProductData{productId = item.Value.productID,order = item.Value.orderNo,sale = false, price = 0, expireddate = new DateTime(2018, 5, 9)});
					}
				}
				// List.Sort is not stable, so rows with equal OrderNo may come out in either
				// order.
				productList.Sort(delegate(ShopProductData o1, ShopProductData o2)
				                 { 
					return o1.order.CompareTo(o2.order);
				}
				                 );
				// Replaces OrderNo with a dense 1-based position: orders 5, 2 and 9 become 2→1,
				// 5→2 and 9→3.
				for( int i = 0;i < productList.Count;i++ ){
					productList[i].order = i+1;
				}
				return productList;
			}catch( Exception e ){
				return null;
			}
		}
	}
}
