/*
 * Wraps one event league's info. At construction, it attaches the difficulty rows for the same
 * EventID, each carrying its NPC list sorted by EventNpcOrderNo. Lookups then read the resulting
 * difficulty dictionary.
 */
using Evdebex.Constants;
using Evdebex.Npc;
using Evdebex.Xml;
using System;
using System.Collections.Generic;

namespace Evdebex.EventLeague
{
		public class EventLeague
		{
				public EventLeagueInfo EventLeagueData { get; private set; }

				#region Constructor
				public EventLeague(EventLeagueInfo league_info, List<EventLeagueDifficultyInfo> difficulty_info, List<EventLeagueNpc> league_npc)
				{
						InitEventLeague(league_info, difficulty_info, league_npc);
				}

				#endregion

				/// <summary>
				/// Changes league_info and the difficulty rows in place. When two rows share a
				/// difficulty, both get an NPC list, but only the first is added to the dictionary.
				/// </summary>
				public void InitEventLeague(EventLeagueInfo league_info, List<EventLeagueDifficultyInfo> difficulty_info, List<EventLeagueNpc> league_npc)
				{
						if (league_info.DifficultyInfo == null)
								league_info.DifficultyInfo = new Dictionary<byte, EventLeagueDifficultyInfo>();

						foreach (EventLeagueDifficultyInfo d_info in difficulty_info.FindAll(o => o.EventID == league_info.EventID))
						{
								List<EventLeagueNpc> npc_list = league_npc.FindAll(o => (o.EventID == d_info.EventID) && o.EventDifficulty == d_info.EventDifficulty);
								npc_list.Sort((o1, o2) => o1.EventNpcOrderNo.CompareTo(o2.EventNpcOrderNo));

								d_info.EventLeagueNpc = npc_list;
								if (!(league_info.DifficultyInfo.ContainsKey(d_info.EventDifficulty)))
								{
										league_info.DifficultyInfo.Add(d_info.EventDifficulty, d_info);
								}
						}

						EventLeagueData = league_info;
				}

				/// <summary>
				/// Ignores dt; it always hands back the stored event ID and returns true.
				/// </summary>
				public bool TryGetEventLeagueIdxByDateTime(DateTime dt, out int event_id)
				{
						event_id = EventLeagueData.EventID;

						return true;
				}

				//난이도
				public EventLeagueDifficultyInfo GetEventLeague(byte difficulty)
				{
						try
						{
								return EventLeagueData.DifficultyInfo[difficulty];
						}
						catch
						{
								return null;
						}
				}

				//event에서 최대 난이도
				public byte GetEventLeagueMaxDifficulty(int event_id)
				{
						try
						{
								byte max_difficulty = 0;

								foreach (var item in EventLeagueData.DifficultyInfo)
								{
										if (max_difficulty < item.Key)
												max_difficulty = item.Key;
								}

								return max_difficulty;
						}
						catch
						{
								return 0;
						}
				}

		}
}
