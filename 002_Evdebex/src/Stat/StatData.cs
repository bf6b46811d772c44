using System.Collections.Generic;

namespace Evdebex.Stat
{
	/// <summary>
	/// A boxer's trained stats, one StatItem per stat.
	/// </summary>
	public class StatData : Dictionary<StatType, StatItem>
	{
		/// <summary>Single stats run from 0 up to, not including, ALL.</summary>
		private const int SingleStatCount = (int)StatType.ALL;

		public StatData()
		{
		}

		/// <summary>A stat the data does not hold reads as null (callers skip it).</summary>
		public new StatItem this[StatType type]
		{
			get { StatItem item; return TryGetValue(type, out item) ? item : null; }
			set { base[type] = value; }
		}

		/// <summary>
		/// Starts every single stat (not ALL or the groups) at the given level with no experience.
		/// </summary>
		public StatData(int level)
		{
			for (int i = 0; i < SingleStatCount; ++i)
			{
				UpdateStat((StatType)i, level, 0);
			}
		}

		/// <summary>
		/// Stores a copy of the item, replacing the entry of the same stat.
		/// </summary>
		public void UpdateStat(StatItem item)
		{
			if (item == null) return;
			UpdateStat(item.STAT_ID, item.STAT_LEVEL, item.STAT_EXP);
		}

		public void UpdateStat(StatType type, int level, int exp)
		{
			this[type] = new StatItem() { STAT_ID = type, STAT_LEVEL = level, STAT_EXP = exp };
		}

		/// <summary>
		/// Overwrites the stats that the other holds; stats it lacks are kept.
		/// </summary>
		public void UpdateStat(StatData other)
		{
			if (other == null) return;
			foreach (StatItem item in other.Values)
			{
				UpdateStat(item);
			}
		}

		/// <summary>
		/// Makes this hold the same stats as the other, as copies.
		/// </summary>
		public void SetStatData(StatData other)
		{
			Clear();
			UpdateStat(other);
		}

		/// <summary>
		/// 0 for a stat that is not held.
		/// </summary>
		public int GetStatLevel(StatType type)
		{
			StatItem item;
			return TryGetValue(type, out item) && item != null ? item.STAT_LEVEL : 0;
		}

		public int GetTotalStatLevel()
		{
			int total = 0;
			foreach (StatItem item in Values)
			{
				if (item != null) total += item.STAT_LEVEL;
			}
			return total;
		}
	}
}
