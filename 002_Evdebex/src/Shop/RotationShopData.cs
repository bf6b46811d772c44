/*
 * XML schema for the rotation shop table: a RotationShop array of Data entries. Each entry gives a
 * group, the buy tier it applies to, a weight and the product it yields. RotationShopTable groups
 * these entries by GroupID.
 */
using System.Collections.Generic;



namespace Evdebex.Shop
{
	[System.Xml.Serialization.XmlRoot( "RotationShopTable" )]
	[Evdebex.Xml.XmlOption( Evdebex.Xml.UsingFlags.Client | Evdebex.Xml.UsingFlags.Server )]
	public class RotationShopContainer
	{

		[System.Xml.Serialization.XmlArray( "RotationShop" )]
		[System.Xml.Serialization.XmlArrayItem( "Data", typeof( RotationShopData ) )]
		public List<RotationShopData> groups { get; set; }
	}

	public class RotationShopData
	{
		[System.Xml.Serialization.XmlAttribute( "GroupID" )]
		public int GroupID { get; set; }

		[System.Xml.Serialization.XmlAttribute( "BuyTier" )]
		public int BuyTier { get; set; }

		/// <summary>
		/// Relative weight within its group and tier; RotationShopTable divides it by the sum of
		/// those rates.
		/// </summary>
		[System.Xml.Serialization.XmlAttribute( "Rate" )]
		public int Rate { get; set; }

		[System.Xml.Serialization.XmlAttribute( "ProductID" )]
		public int ProductID { get; set; }
	}

}
