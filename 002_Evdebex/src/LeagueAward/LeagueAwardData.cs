/*
 * Holds one member's league award snapshot (stats, glove, costumes) and totals the stat levels
 * each time TotalStatPoint is read.
 */
namespace Evdebex.LeagueAward
{
    using Evdebex.GameItem;
    using Evdebex.Stat;
    using System.Collections.Generic;

    public class LeagueAwardData
    {
        public long MemberIdx { get; set; }

        public StatData StatList { get; set; }

        public GearItem gloveItem { get; set; }

        public List<InventoryItem> costumeList { get; set; }

        public int TotalStatPoint
        {
            get
            {
                int total = 0;
                // StatList must be set before this runs; each entry adds its STAT_LEVEL, so stats
                // at 3, 5 and 2 give 10.
                foreach (KeyValuePair<StatType, StatItem> pair in this.StatList)
                {
                    total += pair.Value.STAT_LEVEL;
                }
                return total;
            }
        }
    }
}
