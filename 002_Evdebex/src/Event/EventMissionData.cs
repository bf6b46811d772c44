/*
 * Holds the records for game events: attendance rewards per day, a member's attendance progress,
 * the nations an event applies to, and web events with an image. Each maps result columns, JSON
 * names or both, and the mix differs by member, so a given member is filled only by the mapping it
 * declares.
 */
using Evdebex.Database;
using System.Collections.Generic;
using TelteRex.LitJson;

namespace Evdebex.Event
{
		#region GameEventAttendDay
		/// <summary>
		/// event_uid has a result column but no JSON name, while the start and end dates have JSON
		/// names but no column.
		/// </summary>
		[DatabaseResult]
		public class GameEventAttendDay
		{
				[DatabaseColumn(1)]
				public int event_uid { get; set; }

				[DatabaseColumn(2)]
				[JsonAttrib( Name = "MAIL_SUB_TYPE" )]
				public int mail_sub_type { get; set; }

				[DatabaseColumn(3)]
				[JsonAttrib( Name = "MAIL_PERIOD" )]
				public int mail_period { get; set; }

				[DatabaseColumn(4)]
				[JsonAttrib( Name = "REWARD_ITEM_DAY" )]
				public int reward_item_day { get; set; }

				[DatabaseColumn(5)]
				[JsonAttrib( Name = "REWARD_ITEM_TYPE" )]
				public string reward_item_type { get; set; }

				[DatabaseColumn(6)]
				[JsonAttrib( Name = "REWARD_ITEM_ID" )]
				public int reward_item_id { get; set; }

				[DatabaseColumn(7)]
				[JsonAttrib( Name = "REWARD_ITEM_VALUE" )]
				public int reward_item_value { get; set; }

				[JsonAttrib( Name = "START_DATE" )]
				public System.DateTime start_date { get; set; }	

				[JsonAttrib( Name = "END_DATE" )]
				public System.DateTime end_date { get; set; }
		}
		#endregion

		#region GameEventAttendReward
		/// <summary>
		/// Every member here has a JSON name but no result column, despite the DatabaseResult mark
		/// on the class.
		/// </summary>
		[DatabaseResult]
		public class GameEventAttendReward
		{
				[JsonAttrib( Name = "EVENT_UID" )]
				public int event_uid { get; set; }

				[JsonAttrib( Name = "DAYS" )]
				public List<int> days { get; set; }

				[JsonAttrib( Name = "START_DATE" )]
				public System.DateTime start_date { get; set; }	

				[JsonAttrib( Name = "EVENT_TERM" )]
				public int event_term { get; set; }

			// 수령 가능한 보상의 일차 
				[JsonAttrib( Name = "REWARD_DAY" )]
				public int reward_day { get; set; }

			// 오늘 접속 일차 
				[JsonAttrib( Name = "CURRENT_DAY" )]
				public int current_day { get; set; }
		}
		#endregion

		#region GameEventNation
		/// <summary>
		/// Maps only result columns 1 to 3; nothing here has a JSON name.
		/// </summary>
		[DatabaseResult]
		public class GameEventNation
		{
				[DatabaseColumn(1)]
				public int event_uid { get; set; }

				[DatabaseColumn(2)]
				public string state { get; set; }

				[DatabaseColumn(3)]
				public string nation_locale { get; set; }
		}
		#endregion

		#region GameEventWeb
		/// <summary>
		/// Adds an image URL, read from result column 10, to the members of GameEvent.
		/// </summary>
		[DatabaseResult]
		public class GameEventWeb : GameEvent
		{

				[DatabaseColumn(10)]
				[JsonAttrib( Name = "IMAGE_URL" )]
				public string image_url { get; set; }

		}
		#endregion
}
