/*
 * Defines the rotation product XML schema and a table keyed by productID whose build fails on the
 * first duplicate. Each row names one item, a value and a purchase limit, and reports ROTATION as
 * its category.
 */
using System;
using System.Collections.Generic;
using Evdebex.Xml;
using System.Xml.Serialization;

namespace Evdebex.Shop
{
	[XmlRoot("RotationProductTable")]
	[XmlOption(UsingFlags.Client | UsingFlags.Server) ]
	public class RotationProductContainer
	{
		[XmlArray("RotationProduct")]
		[XmlArrayItem("Data", typeof(RotationProductData))]
		public List<RotationProductData>	items	{ get; set; }
	}

	public class RotationProductData : ShopBaseData
	{
		[XmlAttribute("ItemID")]
		public int itemID		{ get; set; }
		[XmlAttribute("Value")]
		public int value	{ get; set; }
		/// <summary>
		/// The XML BuyCount attribute fills limitCount; buyCount below is a separate property with
		/// no XML attribute mapping.
		/// </summary>
		[XmlAttribute("BuyCount")]
		public int limitCount	{ get; set; }
		// 로테이션 상품개체에서 구매 상세 한도를 관리
		public int buyCount		{ get; set; }
		
		public override ShopCategory category
		{ 
			get { return ShopCategory.ROTATION; }
		}

		/// <summary>
		/// Each rotation product holds exactly one item, its itemID.
		/// </summary>
		public override int[] GetContainedItems() { return new int[] { itemID }; }
	}

	public class RotationProductTable : BaseTable <int, RotationProductData, RotationProductContainer, RotationProductTable>
	{
		protected override bool Build( ref string message, RotationProductContainer container, bool checkValidity )
		{
			foreach( RotationProductData data in container.items )
			{
				// The first duplicate ID fails the build; rows already added remain in items.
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
	}
}
