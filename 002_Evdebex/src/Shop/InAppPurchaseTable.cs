/*
 * Loads in-app purchase rows from XML and indexes each row twice: by ProductID in items, and by
 * every non-empty store product ID in inAppIdTable. Get resolves a store's product ID back to its
 * row, and Release clears both indexes.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using Evdebex.Database;
using Evdebex.Xml;
using Evdebex.Shop;
using Evdebex;
using TelteRex.LitJson;

namespace Evdebex.Shop{
	[XmlRoot( "InAppPurchaseTable" )]
	[XmlOption( UsingFlags.Client | UsingFlags.Server )]
	public class InAppPurchaseContainer
	{
		[XmlArray( "InAppPurchase" )]
		[XmlArrayItem( "Data", typeof( InAppPurchaseData ) )]
		public List<InAppPurchaseData> items { get; set; }
	}



	public class InAppPurchaseData 
	{

		[XmlAttribute( "GooglePlay_InAppID" )]
		public string GooglePlay_InAppID { get; set; }

		[XmlAttribute( "AppStore_InAppID" )]
		public string AppStore_InAppID { get; set; }
		
        [XmlAttribute( "ShopType" )]
        public string ShopType { get; set; }

		[XmlAttribute( "PriceType")]
		public string PriceType { get; set; }

		[XmlAttribute( "PriceAmount" )]
		public Decimal PriceAmount { get; set; }

		[XmlAttribute( "ProductID" )]
		public int ProductID { get; set; }
		
		
		/// <summary>
		/// Returns the store-specific product ID; any market other than the two handled throws
		/// NotSupportedException.
		/// </summary>
		public string GetMarketProductId(Evdebex.GameAuth.MarketType market )
		{
			switch(market )
			{
				case Evdebex.GameAuth.MarketType.APP_STORE:
					return AppStore_InAppID;
				case Evdebex.GameAuth.MarketType.GOOGLE_PLAY:
					return GooglePlay_InAppID;
				default:
					throw new NotSupportedException("not supported market type: " + market);
			}
		}

  
	}


	public class InAppPurchaseTable : Evdebex.Xml.BaseTable<int, InAppPurchaseData, InAppPurchaseContainer, InAppPurchaseTable>
	{
		protected override bool Build( ref string message, InAppPurchaseContainer container, bool checkValidity )
		{
			foreach( InAppPurchaseData data in container.items )
			{
			    // Any failure here ends the build with false, including a duplicate ProductID or a
			    // store ID already used by another row. The row may already be in items when a
			    // later step fails.
			    try {
					if( items.ContainsKey( data.ProductID ) ) {
						throw new Exception(string.Format("id: {0} is Duplicate!", data.ProductID));
					}
					items.Add( data.ProductID, data );
					// Walks the enum values from APP_STORE up to GOOGLE_PLAY in numeric order; any
					// value between them that GetMarketProductId does not handle throws and fails
					// the build.
					for( Evdebex.GameAuth.MarketType item = Evdebex.GameAuth.MarketType.APP_STORE; item <= Evdebex.GameAuth.MarketType.GOOGLE_PLAY; item++ ){
						var storeProductId = data.GetMarketProductId( item );
						// Empty IDs are skipped, so a product listed on only one store is still
						// accepted.
						if( !string.IsNullOrEmpty( storeProductId ) ){
							inAppIdTable.Add( storeProductId, data );
						}
					}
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
            inAppIdTable.Clear();
        }

		Dictionary<string, InAppPurchaseData> inAppIdTable = new Dictionary<string, InAppPurchaseData>();


		/// <summary>
		/// Returns null for an unknown ID; a null inappId makes Dictionary.TryGetValue throw
		/// ArgumentNullException.
		/// </summary>
		public InAppPurchaseData Get( string inappId )
		{
			InAppPurchaseData productData = null;
			inAppIdTable.TryGetValue( inappId, out productData );
			return productData;
		}
	}

}
