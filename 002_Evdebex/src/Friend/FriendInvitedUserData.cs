/*
 * Three-column result row: an int retval, then invite_member_idx and invite_membher_shard_idx.
 */
using Evdebex.Database;

namespace Evdebex.Friend
{
    [DatabaseResult]
    public class FriendInvitedUserData
    {
        [DatabaseUsing]
        [DatabaseColumn(1)]
        public int retval { get; set; }
        
        [DatabaseUsing]
        [DatabaseColumn(2)]
        public long invite_member_idx { get; set; }

        [DatabaseUsing]
        [DatabaseColumn(3)]
        public int invite_membher_shard_idx { get; set; }
    }
}
