/*
 * Defines the non-shop product XML schema and a table keyed by productID whose build fails on the
 * first duplicate. ProductList and ProductList2 convert the rows marked used into ShopProductData
 * with no sale, zero price and a fixed expiry, then sort them by OrderNo and renumber them from 1.
 * ProductList2 differs only in leaving out product 14.
 */
using System;
using System.Collections.Generic;
using Evdebex.Xml;
using System.Xml.Serialization;

namespace Evdebex.Shop
{
	[XmlRoot("NonShopProductTable")]
	[XmlOption(UsingFlags.Client | UsingFlags.Server) ]
	public class NonShopProductContainer
	{
		[XmlArray("NonShopProduct")]
		[XmlArrayItem("Data", typeof(NonShopProductData))]
		public List<NonShopProductData>	items	{ get; set; }
	}

	public class NonShopProductData : ShopBaseData
	{
		[XmlAttribute("ItemID")]
		public int itemID		{ get; set; }
		[XmlAttribute("OrderNo")]
		public int orderNo		{ get; set; }
		[XmlAttribute("ItemCount")]
		public int itemCount	{ get; set; }

		/// <summary>
		/// Every row reports NONSHOP as its category, whatever the XML holds.
		/// </summary>
		public override ShopCategory category
		{ 
			get { return ShopCategory.NONSHOP; }
		}
	}

	public class NonShopProductTable : BaseTable <int, NonShopProductData, NonShopProductContainer, NonShopProductTable>
	{
        protected override bool Build( ref string message, NonShopProductContainer container, bool checkValidity )
		{
			foreach( NonShopProductData data in container.items )
			{
				// Stops at the first repeated productID; rows added before it stay in items.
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
		/// Returns null if any step throws.
		/// </summary>
		public List<ShopProductData> ProductList(){
			try
			{
				List<ShopProductData> productList = new List<ShopProductData>();
				foreach( KeyValuePair<int,NonShopProductData> item in items ){
					if(item.Value.used){
                        productList.Add(new ShopProductData{productId = item.Value.productID,order = item.Value.orderNo,sale = false, price = 0, expireddate = new DateTime(2018, 5, 9)});
					}
				}
				// Sort is unstable, so rows sharing an OrderNo may swap places.
				productList.Sort(delegate(ShopProductData o1, ShopProductData o2)
				                 { 
					return o1.order.CompareTo(o2.order);
				}
				                 );
				// Renumbers positions densely: OrderNo values 10, 4 and 7 end up as 4→1, 7→2 and
				// 10→3.
				for( int i = 0;i < productList.Count;i++ ){
					productList[i].order = i+1;
				}
				return productList;
			}catch( Exception e ){
				return null;
			}
		}

         public List<ShopProductData> ProductList2(){
			try
			{
				List<ShopProductData> productList = new List<ShopProductData>();
				foreach( KeyValuePair<int,NonShopProductData> item in items ){
                    // Uses the same filter as ProductList, except that productID 14 is also
                    // excluded.
                    if(item.Value.used && item.Value.productID != 14){
                        productList.Add(new ShopProductData{productId = item.Value.productID,order = item.Value.orderNo,sale = false, price = 0, expireddate = new DateTime(2018, 5, 9)});
					}
				}
				productList.Sort(delegate(ShopProductData o1, ShopProductData o2)
				                 { 
					return o1.order.CompareTo(o2.order);
				}
				                 );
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
