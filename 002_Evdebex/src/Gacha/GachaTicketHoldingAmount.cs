/*
 * Result row pairing a gacha ticket id with the amount of that ticket held, under the keys
 * GACHA_TICKET_ID and GACHA_TICKET_AMOUNT.
 */
namespace Evdebex.Gacha
{
    using TelteRex.LitJson;
    using Evdebex.Database;

    [DatabaseResult]
    public class GachaTicketHoldingAmount
    {
        [DatabaseColumn(1)]
        [JsonAttrib(Name = "GACHA_TICKET_ID")]
        public int TicketId { get; set; }

        [DatabaseColumn(2)]
        [JsonAttrib(Name = "GACHA_TICKET_AMOUNT")]
        public int TicketHoldingAmount { get; set; }
    }
}
