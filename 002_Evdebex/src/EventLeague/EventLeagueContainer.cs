/*
 * Holds the database and JSON rows for event leagues: a league's info, its difficulty levels, the
 * NPCs in each level, and a member's progress. Columns are numbered in steps of five.
 * DifficultyInfo on the league and the NPC list on each difficulty have no mapping; EventLeague
 * fills both when it is built.
 */
using System;
using System.Collections.Generic;
using Evdebex.Database;
using TelteRex.LitJson;
using Evdebex.Npc;
using Evdebex.Xml;

namespace Evdebex.EventLeague
{
		[DatabaseResult]
		public class EventLeagueInfo
		{
				[DatabaseColumn(10)]
				[JsonAttrib(Name = "EventID")]
				public int EventID { get; set; }

				[DatabaseColumn(20)]
				[JsonAttrib(Name = "EventTItle")]
				public string EventTItle { get; set; }

				/// <summary>
				/// The property is EventImageName, but its JSON name is EventImageUrl.
				/// </summary>
				[DatabaseColumn(25)]
				[JsonAttrib(Name = "EventImageUrl")]
				public string EventImageName { get; set; }

				[DatabaseColumn(30)]
				[JsonAttrib(Name = "EventStartDate")]
				public DateTime EventStartDate { get; set; }

				[DatabaseColumn(35)]
				[JsonAttrib(Name = "EventEndDate")]
				public DateTime EventEndDate { get; set; }

				public Dictionary<byte, EventLeagueDifficultyInfo> DifficultyInfo { get; set; }
		}

		[DatabaseResult]
		public class EventLeagueDifficultyInfo
		{
				/// <summary>
				/// EventID is a long here but an int on the league and NPC rows; the matches in
				/// EventLeague compare them after widening.
				/// </summary>
				[DatabaseColumn(10)]
				[JsonAttrib(Name = "EventID")]
				public long EventID{ get; set; }

				[DatabaseColumn(15)]
				[JsonAttrib(Name = "EventDifficulty")]
				public byte EventDifficulty{ get; set; }

				[DatabaseColumn(20)]
				[JsonAttrib(Name = "DifficultyName")]
				public string DifficultyName{ get; set; }

				[DatabaseColumn(25)]
				[JsonAttrib(Name = "EventImageUrl")]
				public string EventImageUrl{ get; set; }

				public List<EventLeagueNpc> EventLeagueNpc { get; set;}
		}

		[DatabaseResult]
		public class EventLeagueNpc
		{
				[DatabaseColumn(10)]
				[JsonAttrib(Name = "EventID")]
				public int EventID { get; set; }

				[DatabaseColumn(15)]
				[JsonAttrib(Name = "EventDifficulty")]
				public byte EventDifficulty { get; set; }

				[DatabaseColumn(20)]
				[JsonAttrib(Name = "EventNpcID")]
				public int EventNpcID{ get; set; }

				[DatabaseColumn(25)]
				[JsonAttrib(Name = "RequireAP")]
				public byte RequireAP{ get; set; }

				[DatabaseColumn(30)]
				[JsonAttrib(Name = "EventNpcOrderNo")]
				public byte EventNpcOrderNo{ get; set; }

				/// <summary>
				/// Cache for the NPC data, empty until EventNpcData is first read.
				/// </summary>
				ArcadeNpcData _npcData = null;
				/// <summary>
				/// The first read looks up EventNpcID in ArcadeNpcTable and keeps the result. A
				/// null result is not kept, so that lookup runs again on the next read.
				/// </summary>
				public ArcadeNpcData EventNpcData
				{
						get
						{
								if (_npcData == null)
										_npcData = ArcadeNpcTable.Instance.GetNpcData(EventNpcID);

								return _npcData;
						}
				}
		}

		/// <summary>
		/// Records a member's point in an event league: the event, the difficulty and the NPC, from
		/// columns 10, 15 and 20.
		/// </summary>
		[DatabaseResult]
		public class EventLeagueProgress
		{
				[DatabaseColumn(10)]
				[JsonAttrib(Name = "EventID")]
				public int EventID { get; set; }

				[DatabaseColumn(15)]
				[JsonAttrib(Name = "EventDifficulty")]
				public byte EventDifficulty { get; set; }

				[DatabaseColumn(20)]
				[JsonAttrib(Name = "EventNpcID")]
				public int EventNpcID { get; set; }
		}
}
