/*
 * Gives the game one place to read and change notification permissions and to schedule local
 * alarms through the MaldivesNotification singleton. Permission checks come in layers: the global
 * push flag, a per-type flag, and a night flag that, when the global and night flags are not both
 * set, is replaced by a rule against night-time fire times. The Register alarm methods pass
 * localized title and body text to RegisterLocalNotification, which applies both checks before it
 * replaces any earlier alarm of the same type. Changing a type's permission also turns its
 * scheduled local notification on or off.
 */
using System;
using UnityEngine;

using TelteRex;

using Evdebex.Notification;
using Evdebex.GameCustomData;
using Evdebex.StringTable;

public static class NotificationHelper
{
    private static string senderNickname
    {
        get
        {
            string nickname = Social.localUser.userName;
            // Falls back to the game's stored user name when the platform's social user name is
            // null or empty.
            return !string.IsNullOrEmpty(nickname) ? nickname : PCDataManager.instance.userName;
        }
    }

    public static bool allow 
    {
        get 
        {
            return TelteRex.MaldivesNotification.Instance.IsAllowedNotification(NotificationTypes.PUSH); 
        }
    }

    public static bool allowNight
    {
        get
        {
            return TelteRex.MaldivesNotification.Instance.IsAllwedMidnightNotification();
        }
    }

    public static string GetApplyTitleString(bool accept, bool night)
    {
        string platformStr = "Android";

        string nightStr = (night) ? "Night" : "Push";

        string key = string.Format("Common_Terms_{0}_SubTitle_{1}", nightStr, platformStr);

        // The key is built from the night flag and a fixed platform name. For example, night =
        // true gives "Common_Terms_Night_SubTitle_Android".
        return Evdebex.Xml.BaseTable<Evdebex.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem(key);
    }

    public static string GetApplyDescString(bool accept, bool night)
    {
        string platformStr = "Android";

        string acceptStr = (accept) ? "Accept" : "Reject";
        string nightStr = (night) ? "Night" : "Push";

        // Example: night = false and accept = true give the key
        // "Popup_Options_PushAccept_Desc_Android".
        string key = string.Format("Popup_Options_{0}{1}_Desc_{2}", nightStr, acceptStr, platformStr);

        // The current local date in yyyy.MM.dd form is passed to the string table's Format as the
        // argument for the localized text.
        string today = DateTime.Now.ToString("yyyy.MM.dd");

        return Evdebex.Xml.BaseTable<Evdebex.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.Format(key, today);
    }

    public static void Allow(bool allow)
    {
        TelteRex.MaldivesNotification.Instance.AllowNotification(NotificationTypes.PUSH, allow);
    }

    public static void AllowNight(bool allow)
    {
        TelteRex.MaldivesNotification.Instance.MidnightAllowNotification(allow);
    }

    public static void Allow(NotificationTypes type, bool allow)
    {
        // PUSH is the global switch, so it goes through the plain Allow overload and skips the
        // local-notification toggling below.
        if (type == NotificationTypes.PUSH)
        {
            Allow(allow);
            return;
        }

        TelteRex.MaldivesNotification.Instance.AllowNotification(type, allow);

        SetActiveLocalNotification(type, allow);
    }

    private static void SetActiveLocalNotification(NotificationTypes type, bool active)
    {
        // Only these six alarm types have local notifications to turn on or off. Any other type
        // changes only its permission flag.
        switch(type)
        {
            case NotificationTypes.SKILL_TRAINING_OVER:
            case NotificationTypes.BOX_OPEN_AVAILABLE:
            case NotificationTypes.SUPER_PROTECT_TERMINATE:
            case NotificationTypes.TIMEBOX_OPEN:
            case NotificationTypes.SKILL_TRAINING_0_MINUTE:
            case NotificationTypes.SKILL_TRAINING_5_MINUTE:
                if (active)
                    TelteRex.MaldivesNotification.Instance.ActiveLocalNotification(type);
                else
                    TelteRex.MaldivesNotification.Instance.UnactiveLocalNotification(type);
                break;
            default:
                break;
        }
    }

    public static bool GetAllow(NotificationTypes type)
    {
        return TelteRex.MaldivesNotification.Instance.IsAllowedNotification(type);
    }

    public static bool CheckAllow(NotificationTypes type)
    {
        // A type counts as allowed only when the global push flag and the type's own flag are both
        // set.
        return allow && GetAllow(type);
    }

    public static bool CheckAllow(DateTime fireTime)
    {
        // Night delivery is allowed as well, so any fire time passes, including one already in the
        // past.
        if (allow && allowNight)
            return true;

        // A fire time that is now or earlier cannot be scheduled. Example: a fire time one second
        // ago returns false.
        if (fireTime <= DateTime.Now)
            return false;

        // Otherwise the time passes only if GameCustomTable does not treat it as midnight time.
        return (GameCustomTable.Instance.isMidnightTime(fireTime) == false);
    }

    public static bool IsAllowedNotification(long memberIdx, NotificationTypes type)
    {
        // Reads the other member's notification settings through MaldivesFriend. Unknown settings
        // or a missing type count as not allowed.
        var notifications = MaldivesFriend.GetNotifications(memberIdx);
        if (notifications == null)
            return false;

        if (notifications.ContainsKey(type) == false)
            return false;

        return notifications[type].isAllow;
    }


    public static void RegisterSkillTrainingAlarm(DateTime fireTime)
    {
        RegisterLocalNotification(NotificationTypes.SKILL_TRAINING_OVER,
                                  StringTable.Instance.GetItem("Push_SkillTrainingEnd_Title"),
                                  StringTable.Instance.GetItem("Push_SkillTrainingEnd"),
                                  fireTime);
    }

    public static void RegisterTimeboxOpenAlarm(DateTime fireTime)
    {
        RegisterLocalNotification(NotificationTypes.TIMEBOX_OPEN,
                                  StringTable.Instance.GetItem("Push_BoxOpenAvailable_Title"),
                                  StringTable.Instance.GetItem("Push_BoxOpenAvailable"),
                                  fireTime);
    }

    public static void RegisterSuperProtectAlarm(DateTime fireTime)
    {
        RegisterLocalNotification(NotificationTypes.SUPER_PROTECT_TERMINATE,
                                  StringTable.Instance.GetItem("Push_ShieldExpired_Title"),
                                  StringTable.Instance.GetItem("Push_ShieldExpired"),
                                  fireTime);
    }

    public static void UnregisterAll()
    {
        // Goes through every value of NotificationTypes, including ones that were never
        // registered, so each type's pending local notification is removed.
        for (int i = 0; i < EnumUtil<NotificationTypes>.Instance.EnumCount; i++)
        {
            var type = EnumUtil<NotificationTypes>.Instance.EnumValues[i];
            TelteRex.MaldivesNotification.Instance.UnregisterLocalNotification(type);
        }
    }

    private static void RegisterLocalNotification(NotificationTypes type, string title, string desc, DateTime fireTime)
    {
        // The type check runs first, so a disallowed type is dropped before its fire time is
        // looked at.
        if (CheckAllow(type) == false)
            return;

        if (CheckAllow(fireTime) == false)
            return;

        // Work out the delay from now. The fire-time check above has already ensured it is
        // positive.
        var fireInterval = fireTime - DateTime.Now;

        // Removing the old alarm first leaves each type with at most one pending local
        // notification, so scheduling again moves the alarm instead of adding a second one.
        TelteRex.MaldivesNotification.Instance.UnregisterLocalNotification(type);

        // The delay is cut to whole seconds. Example: 90.7 seconds ahead becomes 90.
        TelteRex.MaldivesNotification.Instance.RegisterLocalNotification(type, title, desc, (int)fireInterval.TotalSeconds);
    }

    public delegate void OnActionResult(MaldivesResult result);
}
