/*
 * Fills one clan chat row from a ClanChatInfo and keeps an optional click delegate that OnClick
 * runs. Initialization shows a row that does nothing when clicked.
 */
using Evdebex.Clan;
using UnityEngine;

/// <summary>One clan chat line: the writer's name and grade, the message and when it was sent.</summary>
public class UIClanChatListItem : MonoBehaviour
{
    [SerializeField] private UILabel _nameLabel;
    [SerializeField] private UILabel _messageLabel;
    [SerializeField] private UILabel _timeLabel;

    private EventDelegate _click;

    public ClanChatInfo chatInfo { get; private set; }

    public void Initialization(ClanChatInfo info)
    {
        SetChatInfo(info, null);
    }

    public void SetChatInfo(ClanChatInfo info, EventDelegate click)
    {
        chatInfo = info;
        _click = click;
        // Info and click are stored before this check, so a null info still replaces both while
        // the labels keep their last text.
        if (info == null) return;
        if (_nameLabel != null) _nameLabel.text = string.Format("{0} ({1})", info.Id, info.Grade);
        if (_messageLabel != null) _messageLabel.text = info.Message;
        // The send time is turned to the device's local time first, so a message sent at 23:30 UTC
        // reads as the next day in UTC+9.
        if (_timeLabel != null) _timeLabel.text = info.SubmitDateTime.ToLocalTime().ToString("yyyy-MM-dd HH:mm");
    }

    public void OnClick()
    {
        if (_click != null) _click.Execute();
    }
}
