/*
 * Extends MatchAnalytics with an event id, difficulty and NPC id, whose JSON names are the same as
 * the property names.
 */
using TelteRex.LitJson;
using Evdebex.Database;

namespace Evdebex.MatchRound
{
	public class EventMatchAnalytics : MatchAnalytics
    {
        [JsonAttrib(Name="EventID")] public int EventID { get; set; }
        [JsonAttrib(Name="EventDifficulty")] public byte EventDifficulty { get; set; }
        [JsonAttrib(Name="EventNpcID")] public int EventNpcID { get; set; }
    }
}
