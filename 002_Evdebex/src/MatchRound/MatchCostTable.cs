/*
 * Maps each match-cost row by its BeginningStarPoint and picks the row that applies to a score.
 * Build fills the shared items map and a sorted key list, and GetClosestValue binary-searches that
 * list for the highest key not above the score.
 */
using System;
using System.Collections.Generic;
using Evdebex.Xml;
using System.Xml.Serialization;

namespace Evdebex.MatchRound
{
	public class MatchCostTable : BaseTable<int, MatchCostData, MatchCostContainer, MatchCostTable>
	{
		private List<int> levelList = new List<int>();

		protected override bool Build(ref string message, MatchCostContainer container, bool checkValidity)
		{
			this.levelList = new List<int>();
			for (int i = 0; i < container.items.Count; ++i)
			{
				var data = container.items[i];
				// A repeated BeginningStarPoint stops the build and reports it, so each key maps
				// to one row.
				if (!MatchCostTable.items.ContainsKey(data.BeginningStarPoint))
				{
					MatchCostTable.items.Add(data.BeginningStarPoint, data);
					this.levelList.Add(data.BeginningStarPoint);
				}
				else
				{
					message += string.Format("Build Failed : {0}\n", XmlFileName);
					message += string.Format("  [Cause: Level : {0} is Duplicate!]\n", data.BeginningStarPoint);
					return false;
				}
			}

			this.levelList.Sort();
			return true;
		}

		public override void Release()
		{
			items.Clear();
			this.levelList.Clear();
		}

		public MatchCostData GetClosestValue(int score)
		{
			MatchCostData data = null;
			int idx = this.levelList.BinarySearch(score);
			if (idx < 0)
			{
				// ~idx is the insertion point, and one less is the largest level below score: with
				// levels 0, 100, 200 a score of 150 gives idx 1, i.e. key 100.
				idx = ~idx - 1;
			}

			// Clamping sends scores below the lowest level to the first row and scores above the
			// top to the last; with no levels the index access throws.
			idx = Math.Max(0, Math.Min(idx, this.levelList.Count - 1));

			var key = this.levelList[idx];
			MatchCostTable.Items.TryGetValue(key, out data);
			return data;
		}
	}
}
