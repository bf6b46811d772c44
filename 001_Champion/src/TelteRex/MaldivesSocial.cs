using System.Collections.Generic;
using Evdebex.Social;

namespace TelteRex
{
    /// <summary>The player's social inbox: which friend requests have been seen.</summary>
    public static class MaldivesSocial
    {
        private static readonly HashSet<long> readInvites = new HashSet<long>();

        /// <summary>Marks the listed friend requests as seen.</summary>
        public static void MarkInviteAsRead(List<FriendInviteInfo> invites)
        {
            if (invites == null) return;
            foreach (FriendInviteInfo invite in invites)
                if (invite != null) readInvites.Add(invite.manidx);
        }
    }
}
