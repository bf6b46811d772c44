/*
 * Database result row: column 1 fills defeatcount and column 2 fills lastloginday.
 */
namespace Evdebex.Shop
{
	[Evdebex.Database.DatabaseResult]
	public class CRMCategoryInfo
	{
		[Evdebex.Database.DatabaseColumn(1)]
		public int defeatcount {
			get;
			set;
		}	
		[Evdebex.Database.DatabaseColumn(2)]
		public int lastloginday {
			get;
			set;
		}
	}
}
