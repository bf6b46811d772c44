/*
 * Result row for one invite event: its id, the start and end times of its window, an int flag and
 * an achievement id. These come from columns 1 to 5, and none has a JSON name.
 */
using Evdebex.Database;
using System;

namespace Evdebex.Friend
{
    [DatabaseResult]
    public class InviteEventResult
    {
        [DatabaseUsing]
        [DatabaseColumn(1)]
        public int event_id { get; set; }

        [DatabaseUsing]
        [DatabaseColumn(2)]
        public DateTime event_start_time { get; set; }

        [DatabaseUsing]
        [DatabaseColumn(3)]
        public DateTime event_end_time { get; set; }

        [DatabaseUsing]
        [DatabaseColumn(4)]
        public int event_flag { get; set; }

        [DatabaseUsing]
        [DatabaseColumn(5)]
        public int achievement_id { get; set; }
    }
}
