/*
 * Holds CRM products keyed by productID after a build that fails on the first duplicate ID, and
 * offers lookups over them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evdebex.Shop {
    public class CRMProductTable : Evdebex.Xml.BaseTable<Int32, CRMProductData, CRMProductContainer, CRMProductTable>
    {
        protected override bool Build( ref string message, CRMProductContainer container, bool checkValidity )
        {
            foreach ( CRMProductData data in container.items ){
                // A duplicate ID stops the build at once; rows added before it remain in items.
                if ( items.ContainsKey( data.productID ) ){
                    message += string.Format( "Build Failed : {0}\n", XmlFileName );
                    message += string.Format( "  [Cause: id:{0} is Duplicate!]\n", data.productID );
                    return false;
                }
                try{
                    items.Add( data.productID, data );
                }catch( Exception e ){
                    message += string.Format( "Build Failed : {0}\n", XmlFileName );
                    message += string.Format( "  [Cause: {0}]\n", e );
                    return false;
                }
            }

            message += string.Format( "Build Success : {0}, {1} items\n", XmlFileName, items.Count );
            return true;
        }

		public CRMProductData GetCRMData( int id ){
			CRMProductData data = null;
			if( items != null ){
				items.TryGetValue( id,out data );
			}
			return data;
		}

		/// <summary>
		/// Looks up the product and scans its comma-separated PackageID list; with "3,7" a
		/// packageid of 7 returns true. Each piece must parse as an int, or int.Parse throws.
		/// </summary>
		private bool CheckPackageId( int id,int packageid )
		{
			CRMProductData data = null;
			if( items != null ){
				items.TryGetValue( id,out data );
			}
			if( data != null ){
				foreach (string item in data.PackageID.Split(','))
				{
					if( int.Parse(item) == packageid ){
						return true;
					}
				}
			}


			return false;
		}

		/// <summary>
		/// Returns the IDs of products whose ioscheck flag is set, in dictionary enumeration order,
		/// or null if any step throws.
		/// </summary>
		public List<int> ProductList(){
			try
			{
				List<int> productIDList = new List<int>();
				foreach( var item in items ){
					if(item.Value.ioscheck)
						productIDList.Add(item.Value.productID);
				}
				return productIDList;
			}catch( Exception e ){
				return null;
			}
		}

        public override void Release()
        {
            items.Clear();
        }
    }
}
