/*
 * Extends MatchAnalytics with a short NPC id and the played mission level, both mapped to JSON
 * names.
 */
using TelteRex.LitJson;
using Evdebex.Database;

namespace Evdebex.MatchRound
{
	public class ArcadeMatchAnalytics : MatchAnalytics
	{
		// NpcID가 BrawlArcade에는 Short으로 되어있어서 Byte는 변경함..
		[JsonAttrib(Name = "NPC_ID")] public short NpcID { get; set; }
		[JsonAttrib(Name="PLAYED_MISSION_LEVEL")] public int PlayedMissionLevel { get; set; }

    }
}
