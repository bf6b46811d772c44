/*
 * Result shape tagged DatabaseResult: id starts at -1 until filled, and update_date is a DateTime
 * under JSON key update_date.
 */
using System;
using Evdebex.GameItem;
using TelteRex.LitJson;
using Evdebex.Database;
using Evdebex.Xml;

namespace Evdebex.SuperRich
{
    [DatabaseResult]
    public class SuperRichInfo
    {
        [DatabaseColumn(1)]
        [JsonAttrib(Name = "id")]
        public int id = -1;

        [DatabaseColumn(2)]
        [JsonAttrib(Name = "update_date")]
        public DateTime update_date
        {
            get;
            set;
        }
    }
}
