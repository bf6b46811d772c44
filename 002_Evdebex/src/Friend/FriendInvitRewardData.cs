/*
 * Result row for one invite reward: its id, the mail sub type and period used to deliver it, and
 * the item type, id and amount granted, read from columns 1 to 6.
 */
namespace Evdebex.Friend
{
    using Evdebex.Database;

    [DatabaseResult]
    public class FriendInvitRewardData
    {
        [DatabaseUsing]
        [DatabaseColumn(1)]
        public int reward_id { get; set; }

        [DatabaseUsing]
        [DatabaseColumn(2)]
        public short mail_sub_type { get; set; }

        [DatabaseUsing]
        [DatabaseColumn(3)]
        public int mail_period { get; set; }

        [DatabaseUsing]
        [DatabaseColumn(4)]
        public string reward_item_type { get; set; }

        [DatabaseUsing]
        [DatabaseColumn(5)]
        public int reward_item_id { get; set; }

        [DatabaseUsing]
        [DatabaseColumn(6)]
        public int reward_item_value { get; set; }
    }
}
