using System;
using Evdebex.Social;
using UnityEngine;

/// <summary>
/// A recommended or searched player in the find-friends tab, with an invite button.
/// </summary>
public class FindFriendListItem : MonoBehaviour
{
    [SerializeField] private UILabel nameLabel;
    [SerializeField] private UILabel scoreLabel;

    private Action<FindFriendListItem> onInvite;

    public RCGameFriend inviteInfo { get; private set; }

    public void SetInviteInfo(RCGameFriend info, Action<FindFriendListItem> invite)
    {
        inviteInfo = info;
        onInvite = invite;
        if (nameLabel != null) nameLabel.text = info.membername;
        if (scoreLabel != null) scoreLabel.text = info.score.ToString();
    }

    public void OnInviteClick() { if (onInvite != null) onInvite(this); }
}
