/*
 * JSON payload pairing an InviteReachingPoint value with the list of RewardItem entries granted
 * for it.
 */
namespace Evdebex.Friend
{
    using TelteRex.LitJson;
    using Evdebex.Rewards;
    using System.Collections.Generic;

    public class FriendInviteData
    {
        public FriendInviteData()
        {
            // Starting with an empty list keeps Rewards non-null on a new object, so callers can
            // add to it without a null check.
            this.Rewards = new List<RewardItem>();
        }

        [JsonAttrib(Name = "INVITE_REACHING_POINT")]
        public int InviteReachingPoint { get; set; }

        [JsonAttrib(Name = "INVITE_REWARD_ARRAY")]
        public List<RewardItem> Rewards { get; set; }
    }
}
