/*
 * Describes an in-game event for JSON: its date range, a daily start and end time, the enabled
 * weekdays, its text and image link, and a visibility flag. All members are public fields, not
 * properties.
 */
using System;
using System.Collections.Generic;
using TelteRex.LitJson;

namespace Evdebex.Event
{
		public class InGameEventInfo
		{
				[JsonAttrib(Name = "EventID")]
				public int		EventID;

				[JsonAttrib(Name = "StartDate")]
				public DateTime StartDate;

				[JsonAttrib(Name = "EndDate")]
				public DateTime EndDate;

				[JsonAttrib(Name = "StartTime")]
				public TimeSpan StartTime;

				[JsonAttrib(Name = "EndTime")]
				public TimeSpan EndTime;

				[JsonAttrib(Name = "EnableDaysofWeek")]
				public Dictionary<DayOfWeek, bool> EnableDaysofWeek;

				[JsonAttrib(Name = "EventDesc")]
				public string EventDesc;

				[JsonAttrib(Name = "EventImageUrl")]
				public string EventImageUrl;

				[JsonAttrib(Name = "isShow")]
				public bool isShow;
		}
}
