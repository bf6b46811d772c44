namespace Evdebex.TicketEvent
{
	/// <summary>The running ticket event as game data sends it (TICKETEVENT_INFO); no member is read.</summary>
	public class TicketEventInfo
	{
	}
}
