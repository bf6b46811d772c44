/*
 * Shows one pending friend invite in a list: SetInviteInfo keeps the invite and the accept
 * callback and fills the name and score labels, and the accept button passes the row back through
 * that callback.
 */
using System;
using Evdebex.Social;
using UnityEngine;

/// <summary>
/// A pending friend request in the social inbox, with an accept button.
/// </summary>
public class InviteInboxListItem : MonoBehaviour
{
    [SerializeField] private UILabel nameLabel;
    [SerializeField] private UILabel scoreLabel;

    private Action<InviteInboxListItem> onAccept;

    public FriendInviteInfo inviteInfo { get; private set; }

    public void SetInviteInfo(FriendInviteInfo info, Action<InviteInboxListItem> accept)
    {
        inviteInfo = info;
        onAccept = accept;
        if (nameLabel != null) nameLabel.text = info.membername;
        if (scoreLabel != null) scoreLabel.text = info.score.ToString();
    }

    /// <summary>
    /// Passes the row itself so the handler can read its inviteInfo; nothing happens before
    /// SetInviteInfo sets a callback.
    /// </summary>
    public void OnAcceptClick() { if (onAccept != null) onAccept(this); }
}
