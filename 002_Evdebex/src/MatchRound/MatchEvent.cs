/*
 * Reads match-event settings from the custom-data table: how many triggers an event has and which
 * bots take part, listed by ID.
 */
using System.Collections.Generic;
using Evdebex.Xml;
using Evdebex.GameCustomData;
using Evdebex.MatchBot;
using System;

namespace Evdebex.MatchRound
{
	public class MatchEvent
	{
		public static int TriggerCount
		{
			get
			{
				return BaseTable<int, GameCustomData.GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetMatchEventTriggerCount();
			}
		}
		public static List<MatchBotData> EventBotList
		{
			get
			{
				// Each read builds a new list from the ID string. A bad number or unknown ID ends
				// parsing silently, returning the bots read so far.
				var matchBotList = new List<MatchBotData>();
				try
				{
					// 콤마를 구분자롤 로비에서 보이는 순서대로 스트링으로 구분되어있다.
					foreach (string item in BaseTable<int, GameCustomData.GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetMatchEventBotIDs().Split(','))
					{
						int idx = int.Parse(item);
						MatchBotData matchBotData = BaseTable<int, MatchBotData, MatchBotContainer, MatchBotTable>.Items[idx];
						matchBotList.Add(matchBotData);
					}
				}
				catch (Exception) { }

				return matchBotList;
			}
		}

		/// <summary>
		/// EventBotList is re-read for the count and for each element, so the ID string is parsed
		/// again on every access in this loop.
		/// </summary>
		public static bool IsEventBot(int botId)
		{
			if (EventBotList == null || EventBotList.Count == 0)
			{
				return false;
			}

			for (int i = 0; i < EventBotList.Count; i++)
			{
				if (EventBotList[i].Botidx == botId)
				{
					return true;
				}
			}
			return false;
		}
	}
}
