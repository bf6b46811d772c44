namespace Evdebex.TicketEvent
{
	/// <summary>The player's tickets in the event (TICKETEVENT_MY_INFO): earned today and held.</summary>
	public class TicketEventMyInfo
	{
		public int today_ticket;
		public int total_ticket;
	}
}
