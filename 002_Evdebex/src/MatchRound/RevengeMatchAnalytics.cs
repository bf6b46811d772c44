/*
 * Match analytics for a revenge match, adding the opponent's member index, a match serial number,
 * an AI ID and new-format replay data.
 */
using System;
using System.Xml.Serialization;
using TelteRex.LitJson;
using Evdebex.Stat;
using Evdebex.GameItem;
using Evdebex.Replay;
using Evdebex.Npc;
using Evdebex.Xml;
using Evdebex.MatchRound;
using Evdebex.NewReplay;

namespace Evdebex.MatchRound
{
	public class RevengeMatchAnalytics : MatchAnalytics
	{
		[JsonAttrib(Name = "ENEMY_MEMBER_IDX")]
		public Int64 EnemyMemberIdx { get; set; }

		/// <summary>
		/// Serialized under the MATCH_SN key; the ranker and social analytics have no such field.
		/// </summary>
		[JsonAttrib(Name = "MATCH_SN")]
		public Int64 MatchSN { get; set; }

		[JsonAttrib(Name = "NPC_AI_ID")]
		public Int16 EnemyAiID { get; set; }

		[JsonAttrib(Name = "NEW_REPLAY_DATA")]
		public NewReplayData NewReplayData { get; set; }
	}
}
