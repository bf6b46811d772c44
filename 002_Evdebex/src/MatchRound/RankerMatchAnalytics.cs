/*
 * Match analytics that also carry the opponent's member index, an AI ID and a replay tape, each
 * bound to a JSON key.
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

namespace Evdebex.MatchRound
{
	public class RankerMatchAnalytics : MatchAnalytics
	{
		[JsonAttrib(Name = "ENEMY_MEMBER_IDX")]
		public Int64 EnemyMemberIdx
		{
			get;
			set;
		}

		[JsonAttrib(Name = "NPC_AI_ID")]
		public Int16 EnemyAiID
		{
			get;
			set;
		}

		/// <summary>
		/// Ranker matches store a ReplayVideo; revenge matches use NewReplayData instead.
		/// </summary>
		[JsonAttrib(Name = "REPLAY_VIDEO_TAPE")]
		public ReplayVideo ReplayVideoTape
		{
			get;
			set;
		}
	}
}
