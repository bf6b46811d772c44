namespace Evdebex.TicketEvent
{
	/// <summary>The player's state in the ticket event (TICKETEVENT_MY_INFO); no member is read.</summary>
	public class TicketEventMyInfo
	{
	}
}
