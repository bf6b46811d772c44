namespace Evdebex.TicketEvent
{
	/// <summary>One reward of the ticket event's shop: the item it gives and the tickets it costs
	/// (TICKETEVENT_REWARD).</summary>
	public class TicketEventReward
	{
		public int event_index;
		public string item_type;
		public int reward_item_id;
		public int reward_item_count;
		public int reward_ticket_count;
	}
}
