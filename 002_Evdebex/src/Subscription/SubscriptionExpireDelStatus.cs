/*
 * Holds one database result row. DatabaseColumn ordinals 1 to 4 map the columns onto an int
 * result, a package ID, and start and end expiry timestamps.
 */
using System;

using Evdebex.Database;

namespace Evdebex.Subscription
{
    #region SubscriptionExpireDelStatus
    [DatabaseResult]
    public class SubscriptionExpireDelStatus
    {
        [DatabaseColumn(1)]
        public int result { get; set; }

        [DatabaseColumn(2)]
        public int packageid { get; set; }

        [DatabaseColumn(3)]
        public DateTime startExpireDatetime { get; set; }

        [DatabaseColumn(4)]
        public DateTime endExpireDatetime { get; set; }

        public SubscriptionExpireDelStatus()
        {

        }

    }
    #endregion
}
