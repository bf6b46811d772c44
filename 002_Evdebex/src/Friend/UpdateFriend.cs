/*
 * Holds a FriendUsn and an IsOn flag, both marked DatabaseUsing but without column ordinals or a
 * DatabaseResult attribute.
 */
using Evdebex.Database;

namespace Evdebex.Friend
{
    public class UpdateFriend
    {
        [DatabaseUsing]
        public string FriendUsn { get; set; }

        [DatabaseUsing]
        public bool IsOn { get; set; }
    }
}
