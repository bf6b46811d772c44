namespace Evdebex.Stat
{
	/// <summary>
	/// One trained stat: which stat, its level and the experience gathered toward the next level.
	/// </summary>
	public class StatItem
	{
		public StatType STAT_ID { get; set; }

		public int STAT_LEVEL { get; set; }

		public int STAT_EXP { get; set; }

		public StatItem Clone()
		{
			return (StatItem)this.MemberwiseClone();
		}
	}
}
