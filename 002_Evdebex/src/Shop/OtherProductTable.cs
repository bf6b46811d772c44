/*
 * Defines the "other" product XML schema and a table keyed by productID whose build fails on the
 * first duplicate. Rows carry display strings as well as item, order and count. ProductList and
 * ProductList2 build sorted, renumbered ShopProductData lists from the rows marked used, with no
 * sale, zero price and a fixed expiry. ProductList2 also drops product 14.
 */
using System;
using System.Collections.Generic;
using Evdebex.Xml;
using System.Xml.Serialization;

namespace Evdebex.Shop
{
	[XmlRoot("OtherProductTable")]
	[XmlOption(UsingFlags.Client | UsingFlags.Server) ]
	public class OtherProductContainer
	{
		[XmlArray("OtherProduct")]
		[XmlArrayItem("Data", typeof(OtherProductData))]
		public List<OtherProductData>	items	{ get; set; }
	}

	public class OtherProductData : ShopBaseData
	{
		[XmlAttribute("ItemID")]
		public int itemID		{ get; set; }
		[XmlAttribute("OrderNo")]
		public int orderNo		{ get; set; }
		[XmlAttribute("ItemCount")]
		public int itemCount	{ get; set; }
		[XmlAttribute("Name")]
		public string name		{ get; set; }
		/// <summary>
		/// Filled from the Desc attribute, even though the property is named descID.
		/// </summary>
		[XmlAttribute("Desc")]
		public string descID	{ get; set; }
		[XmlAttribute("SubDesc")]
		public string subDesc		{ get; set; }
		[XmlAttribute("Icon")]
		public string icon		{ get; set; }
		[XmlAttribute("BG")]
		public string bg		{ get; set; }
		[XmlAttribute("Notice")]
		public string notice		{ get; set; }

		/// <summary>
		/// Every row reports OTHER as its category, whatever the XML holds.
		/// </summary>
		public override ShopCategory category
		{ 
			get { return ShopCategory.OTHER; }
		}
	}

	public class OtherProductTable : BaseTable <int, OtherProductData, OtherProductContainer, OtherProductTable>
	{
        protected override bool Build( ref string message, OtherProductContainer container, bool checkValidity )
		{
			foreach( OtherProductData data in container.items )
			{
				// The first duplicate productID fails the build; earlier rows remain in items.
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
		/// Returns null rather than throwing if any step fails.
		/// </summary>
		public List<ShopProductData> ProductList(){
			try
			{
				List<ShopProductData> productList = new List<ShopProductData>();
				foreach( KeyValuePair<int,OtherProductData> item in items ){
					if(item.Value.used){
                        productList.Add(new ShopProductData{productId = item.Value.productID,order = item.Value.orderNo,sale = false, price = 0, expireddate = new DateTime(2018, 5, 9)});
					}
				}
				// Orders by OrderNo; because the sort is unstable, equal values keep no guaranteed
				// relative order.
				productList.Sort(delegate(ShopProductData o1, ShopProductData o2)
				                 { 
					return o1.order.CompareTo(o2.order);
				}
				                 );
				// Overwrites each order with its 1-based position: OrderNo values 3, 8 and 1
				// become 1→1, 3→2 and 8→3.
				for( int i = 0;i < productList.Count;i++ ){
					productList[i].order = i+1;
				}
				return productList;
			}catch( Exception e ){
				return null;
			}
		}
        /// <summary>
        /// Identical to ProductList apart from skipping the row whose productID is 14.
        /// </summary>
        public List<ShopProductData> ProductList2(){
			try
			{
				List<ShopProductData> productList = new List<ShopProductData>();
				foreach( KeyValuePair<int,OtherProductData> item in items ){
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
