/*
 * Holds one division-ranking row: member index, division, score and play count, read from result
 * columns 1 to 4 and named for JSON; DivisionRankingProfileData extends it from column 5.
 */
using Evdebex.Database;
using TelteRex.LitJson;
using Evdebex.Xml;
using Evdebex.Constants;

namespace Evdebex.DivisionLeague
{
		[DatabaseResult]
		public class DivisionRankingItem
		{
				[DatabaseColumn(1)]
				[JsonAttrib(Name = "MEMBER_IDX")]
				public long MEMBER_IDX { get; set; }

				[DatabaseColumn(2)]
				[JsonAttrib(Name = "DIVISION")]
				public int DIVISION { get; set; }

				[DatabaseColumn(3)]
				[JsonAttrib(Name = "SCORE")]
				public long SCORE { get; set; }

				[DatabaseColumn(4)]
				[JsonAttrib(Name = "PLAYCOUNT")]
				public int PLAYCOUNT { get; set; }	
		}
}
