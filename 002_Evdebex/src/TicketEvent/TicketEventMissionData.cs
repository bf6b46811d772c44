namespace Evdebex.TicketEvent
{
	/// <summary>One mission of the ticket event: its text id, the count to reach and the tickets it gives.</summary>
	public class TicketEventMissionData
	{
		public string missionid;
		public int missionvalue;
		public int ticketvalue;
	}
}
