/*
 * Holds a login event read from result columns 1 to 5: its ID, the login window, whether it
 * repeats each day, and whether it targets returning users.
 */
using System;
using System.Collections.Generic;
using Evdebex.Xml;
using TelteRex.LitJson;
using Evdebex.Rewards;
using Evdebex.Database;

namespace Evdebex.Event
{
		#region LoginEventInfo
		[DatabaseResult]
		public class LoginEventInfo
		{
				[DatabaseColumn(1)]
				[JsonAttrib(Name = "EVENT_ID")]
				public int EventID { get; set; }

				[DatabaseColumn(2)]
				[JsonAttrib(Name = "LOGIN_START_DATE")]
				public DateTime LoginStartDate { get; set; }

				[DatabaseColumn(3)]
				[JsonAttrib(Name = "LOGIN_END_DATE")]
				public DateTime LoginEndDate { get; set; }

				[DatabaseColumn(4)]
				[JsonAttrib(Name = "IS_REPEATED_FOR_DAY")]
				public bool isRepeatedForDay { get; set; }

				[DatabaseColumn(5)]
				[JsonAttrib(Name = "IS_COMEBACK_USER_EVENT")]
				public bool isComebackUserEvent { get; set; }

				/// <summary>
				/// The rewards have a JSON name but no result column, so a database row alone does
				/// not supply them.
				/// </summary>
				[JsonAttrib(Name = "EVENT_REWARDS")]
				public List<RewardItem> EventRewards { get; set; }
		}
		#endregion LoginEventInfo
}
