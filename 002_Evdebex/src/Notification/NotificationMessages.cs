/*
 * Defines database result rows for notification settings: per-type allow and midnight-allow flags,
 * and a push/SMS consent pair. Each property binds to a result column by position, and
 * NotificationItem's properties also carry JSON keys.
 */
using Evdebex.Database;
using TelteRex.LitJson;

namespace Evdebex.Notification
{
    [DatabaseResult]
    public class NotificationItem
    {
        [DatabaseColumn(1)]
        [JsonAttrib(Name = "NOTIFICATION_ID")]
        public NotificationTypes NotificationID { get; set; }

        [DatabaseColumn(2)]
        [JsonAttrib(Name = "IS_ALLOW")]
        public bool isAllow { get; set; }

        [DatabaseColumn(3)]
        [JsonAttrib(Name = "IS_MIDNIGHT_ALLOW")]
        public bool isMidnightAllow { get; set; }
    }

    [DatabaseResult]
    public class ParentAllowNotification
    {
        [DatabaseColumn(1)]
        public bool isAllowPush { get; set; }

        [DatabaseColumn(2)]
        public bool isAllowSms { get; set; }

    }
}
