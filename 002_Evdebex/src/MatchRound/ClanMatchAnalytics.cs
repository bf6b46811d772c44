/*
 * Extends MatchAnalytics with the enemy member index, NPC AI id, a ReplayVideo tape and a
 * remove-bonus count, each mapped to a JSON name.
 */
using TelteRex.LitJson;
using Evdebex.Database;
using Evdebex.Replay;

namespace Evdebex.MatchRound
{
	public class ClanMatchAnalytics : MatchAnalytics
    {
        [JsonAttrib(Name=  "ENEMY_MEMBER_IDX")] public long EnemyMemberIdx { get; set; }
        [JsonAttrib(Name = "NPC_AI_ID")] public short EnemyAiID { get; set; }
        [JsonAttrib(Name="REPLAY_VIDEO_TAPE")] public ReplayVideo ReplayVideoTape { get; set; }
        [JsonAttrib(Name="REMOVE_BONUS_COUNT")] public short RemoveBonusCount { get; set; }
	}
}
