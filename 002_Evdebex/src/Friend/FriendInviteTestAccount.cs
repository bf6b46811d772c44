/*
 * Single-column result row carrying one member_idx as a long.
 */
using Evdebex.Database;

namespace Evdebex.Friend
{
    [DatabaseResult]
    public class FriendInviteTestAccount
    {
        [DatabaseUsing]
        [DatabaseColumn(1)]
        public long member_idx { get; set; }
    }
}
