/*
 * Reward row tagged DatabaseResult: reward_type, reward_count and update_time carry DatabaseColumn
 * indexes 1 to 3 and JSON keys of the same names.
 */
using System;
using Evdebex.GameItem;
using TelteRex.LitJson;
using Evdebex.Database;
using Evdebex.Xml;

namespace Evdebex.SuperRich
{
    [DatabaseResult]
    public class SuperRichReward
    {
        [DatabaseColumn(1)]
        [JsonAttrib(Name = "reward_type")]
        public int reward_type { get; set; }

        [DatabaseColumn(2)]
        [JsonAttrib(Name = "reward_count")]
        public int reward_count { get; set; }

        [DatabaseColumn(3)]
        [JsonAttrib(Name = "update_time")]
        public DateTime update_time { get; set; }
    }
}
