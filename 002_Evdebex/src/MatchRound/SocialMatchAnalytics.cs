/*
 * Analytics with the same three JSON-bound fields as the ranker kind: opponent member index, AI ID
 * and a ReplayVideo tape.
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
	/// <summary>
	/// Social Ranking Match Analytics Data
	/// </summary>
	public class SocialMatchAnalytics : MatchAnalytics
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
		/// Uses the older ReplayVideo type, not the NewReplayData the revenge analytics carry.
		/// </summary>
		[JsonAttrib(Name = "REPLAY_VIDEO_TAPE")]
		public ReplayVideo ReplayVideoTape
		{
			get;
			set;
		}
	}
}
