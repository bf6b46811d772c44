using System.Collections.Generic;

namespace Evdebex.TicketEvent
{
	/// <summary>The running ticket event as game data sends it (TICKETEVENT_INFO): its title and
	/// banner, its missions and the most tickets a day can earn.</summary>
	public class TicketEventInfo
	{
		public string title_id;
		public string image_url;
		public int TodayMax_Count;
		public List<TicketEventMissionData> TicketEventMissionDataList = new List<TicketEventMissionData>();
	}
}
