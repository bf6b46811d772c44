/*
 * Loads CRM purchase conditions from XML and answers which conditions match a category, a tier and
 * a value. Build files each row twice: by ProductID in the base table's items, and into a
 * per-category list in a static dictionary that every instance shares. GetCRMConditionData and
 * CheckResetCrm read only the category lists, so they see rows only after Build, and Release
 * empties both stores. CRMConditionInfo is a separate database and JSON row with purchase state
 * for each crm_id.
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



namespace Evdebex.Shop
{
    [XmlRoot( "CRMConditionTable" )]
    [XmlOption( UsingFlags.Client | UsingFlags.Server )]
    public class CRMConditionContainer
    {
        [XmlArray( "CRMCondition" )]
        [XmlArrayItem( "Data", typeof( CRMConditionData ) )]
        public List<CRMConditionData> items { get; set; }
    }

    public class CRMConditionData
    {
        [XmlAttribute( "ProductID" )]
        public int ProductID { get; set; }

        [XmlAttribute( "InAppID" )]
        public string InAppID { get; set; }

		/// <summary>
		/// Selects the category list this row goes into during Build, and is the key that
		/// GetCRMConditionData looks up.
		/// </summary>
		[XmlAttribute( "ConditionType" )]
		public CRMConditionCategory ConditionType { get; set; }

		[XmlAttribute( "Desc" )]
		public string Desc { get; set; }

		[XmlAttribute( "Value" )]
		public int Value { get; set; }

		/// <summary>
		/// Zero makes Value an exact match; any other number makes Value through MaxValue an
		/// inclusive range.
		/// </summary>
		[XmlAttribute( "MaxValue" )]
		public int MaxValue { get; set; }
		
		[XmlAttribute( "ResetTime" )]
		public int ResetTime { get; set; }


		/// <summary>
		/// MinTier and MaxTier bound the caller's tier inclusively in GetCRMConditionData.
		/// </summary>
		[XmlAttribute( "MinTier" )]
		public int MinTier { get; set; }

		[XmlAttribute( "MaxTier" )]
		public int MaxTier { get; set; }

    }

	#region 서버 db

	[DatabaseResult]
	public class CRMConditionInfo{
		
		[DatabaseColumn( 1 )]
		[JsonAttrib(Name = "crm_id")]
        public int crm_id{ get; set;}
		
		[DatabaseColumn( 2 )]
		[JsonAttrib(Name = "buy")]
        public bool buy{get;set;}

		[DatabaseColumn( 3 )]
		[JsonAttrib(Name = "expired_date")]
        public DateTime expired_date{get;set;}

		[DatabaseColumn( 4 )]
        public DateTime reset_date{get;set;}

		[DatabaseColumn( 5 )]
		[JsonAttrib(Name = "buy_count")]
        public int buy_count{get;set;}

		/// <summary>
		/// Has a JSON name but no DatabaseColumn, so it is not mapped to a result column.
		/// </summary>
		[JsonAttrib( Name = "ImageUrl" )]
		public string ImageUrl { get; set; }
	}

	#endregion

    public class CRMConditionTable : Evdebex.Xml.BaseTable<int, CRMConditionData, CRMConditionContainer, CRMConditionTable>
    {
        protected override bool Build( ref string message, CRMConditionContainer container, bool checkValidity )
        {
            // Rows are not checked for duplicates. A repeated ProductID replaces the earlier row
            // in items, while both rows stay in their category lists. Build appends to the static
            // lists without clearing them, so Release must run before building again.
            foreach( CRMConditionData data in container.items ){

				List<CRMConditionData> table = null;

				if( !crmConditionTabTable.TryGetValue( data.ConditionType, out table ) )
				{
					table = new List<CRMConditionData>();
					crmConditionTabTable[ data.ConditionType ] = table;
				}
				
				table.Add ( data );
				items[data.ProductID ] = data;
            }

			message += string.Format( "Build Success : {0}, {1} items\n", XmlFileName, items.Count );
            return true;
        }

		/// <summary>
		/// Returns null when no row has the category; otherwise it returns a list that may be
		/// empty. Example: a row with Value 3 and MaxValue 0 matches only value 3, and a row with
		/// Value 3 and MaxValue 7 matches 3 through 7. In both cases the tier must also lie within
		/// MinTier..MaxTier.
		/// </summary>
		public List<CRMConditionData> GetCRMConditionData ( CRMConditionCategory cate,int tier, long value = 0 )
		{
			if ( !crmConditionTabTable.ContainsKey( cate ) ) return null;

			List<CRMConditionData> retList = new List<CRMConditionData>();

			foreach( var condition in crmConditionTabTable[cate] )
			{
				if( condition.MaxValue == 0 )
				{
					if ( condition.Value == value && tier >= condition.MinTier && tier <=condition.MaxTier )
					{
						retList.Add(condition);
					}

				}else
				{
                    if ( value >= condition.Value && value <= condition.MaxValue && tier >= condition.MinTier && tier <= condition.MaxTier )
					{
						retList.Add(condition);
					}
                }
            }
            return retList;
        }

		/// <summary>
		/// True when id equals the ProductID of some ResetTutorialEnd row; false when that category
		/// has no rows or none match.
		/// </summary>
		public bool CheckResetCrm( int id )
		{
			if ( !crmConditionTabTable.ContainsKey( CRMConditionCategory.ResetTutorialEnd ) ) return false;
			
			foreach( var condition in crmConditionTabTable[CRMConditionCategory.ResetTutorialEnd] )
			{
				if ( id == condition.ProductID ) return true ;
			}

			return false;

		}


        public override void Release()
        {
            items.Clear();
			crmConditionTabTable.Clear();
        }

		/// <summary>
		/// Static, so all instances share it, and it keeps its rows until Release clears it.
		/// </summary>
		private static Dictionary<CRMConditionCategory, List<CRMConditionData>> crmConditionTabTable = new Dictionary<CRMConditionCategory, List<CRMConditionData>>() ;
    }
}
