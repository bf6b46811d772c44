/*
 * Extends MatchAnalytics with enemy, loot, NPC AI, mission and replay fields for JSON, and adds
 * isBotMatch, which asks CommonLogicFunc.IsBotData whether the stored enemy member index marks a
 * bot.
 */
using TelteRex.LitJson;
using Evdebex.Database;
using Evdebex.NewReplay;
using Evdebex.Common;

namespace Evdebex.MatchRound
{
	public class ChallengerMatchAnalytics : MatchAnalytics
	{
		[JsonAttrib(Name="ENEMY_MEMBER_IDX")] public long EnemyMemberIdx { get; set; }
		[JsonAttrib(Name="LOOTABLE_GOLDS")] public long LootableGolds { get; set; }
		[JsonAttrib(Name="NPC_AI_ID")] public short EnemyAiID { get; set; }
		[JsonAttrib(Name="UNEXPECTED_MISSION_GROUP")] public byte UnexpectedMissionGroup { get; set; }
		[JsonAttrib(Name="NPC_MISSION_IDX")] public int NpcMissionIdx { get; set; }
		[JsonAttrib(Name="NEW_REPLAY_DATA")] public NewReplayData NewReplayData { get; set; }

		/// <summary>
		/// Computed again on every read from EnemyMemberIdx and carries no JsonAttrib of its own.
		/// </summary>
		public bool isBotMatch
		{
			get
			{
				return CommonLogicFunc.IsBotData(EnemyMemberIdx);
			}
		}
	}
}
