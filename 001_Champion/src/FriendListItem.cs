/*
 * Fills one row from either a game friend or a social-network friend, then keeps its gift and
 * match buttons in step with their cooldowns. Each SetFriendInfo overload stores its info, clears
 * the other kind, and passes through Show, which resets both cooldowns. SetGiftRemainTime and
 * SetMatchRemainTime then set end times. UpdateTimes runs after each of these calls and on every
 * frame, so a button comes back on its own once its time passes. A click hands the row to the
 * callback given, if there is one.
 */
using System;
using Champion.SocialPlatforms;
using Evdebex.Social;
using TelteRex.Util;
using UnityEngine;

/// <summary>
/// A row of the social friend lists: a game friend or a social (Facebook) friend, with the gift and
/// friendly-match buttons shown as a countdown while their cooldown (a UTC time) runs.
/// </summary>
public class FriendListItem : MonoBehaviour
{
    [SerializeField] private UILabel nameLabel;
    [SerializeField] private UILabel scoreLabel;
    [SerializeField] private UILabel giftTimeLabel;
    [SerializeField] private UILabel matchTimeLabel;
    [SerializeField] private GameObject giftButton;
    [SerializeField] private GameObject matchButton;
    [SerializeField] private GameObject deleteButton;

    private Action<FriendListItem> onDollar, onMatch, onVisit, onDelete;
    /// <summary>
    /// Show sets both to DateTime.MinValue, which counts as an elapsed cooldown, so both buttons
    /// show until a time is set.
    /// </summary>
    private DateTime giftTime, matchTime;

    public GameFriendInfo gameFriendInfo { get; private set; }
    public SocialFriendInfo socialFriendInfo { get; private set; }

    public void SetFriendInfo(GameFriendInfo info, Action<FriendListItem> dollar, Action<FriendListItem> match, Action<FriendListItem> visit, Action<FriendListItem> delete)
    {
        gameFriendInfo = info;
        socialFriendInfo = null;
        Show(info.friend_membername, info.friend_scroe, dollar, match, visit, delete);
    }

    public void SetFriendInfo(SocialFriendInfo info, FacebookUserProfile profile, Action<FriendListItem> dollar, Action<FriendListItem> match, Action<FriendListItem> visit)
    {
        socialFriendInfo = info;
        gameFriendInfo = null;
        // This overload always passes a null delete callback, so Show hides the delete button for
        // social friends.
        Show(profile != null ? profile.userName : string.Empty, info.friend_score, dollar, match, visit, null);
    }

    private void Show(string name, long score, Action<FriendListItem> dollar, Action<FriendListItem> match, Action<FriendListItem> visit, Action<FriendListItem> delete)
    {
        onDollar = dollar; onMatch = match; onVisit = visit; onDelete = delete;
        giftTime = matchTime = DateTime.MinValue;
        if (nameLabel != null) nameLabel.text = name;
        if (scoreLabel != null) scoreLabel.text = score.ToString();
        if (deleteButton != null) deleteButton.SetActive(delete != null);
        UpdateTimes();
    }

    public void SetGiftRemainTime(DateTime time) { giftTime = time; UpdateTimes(); }

    public void SetMatchRemainTime(DateTime time) { matchTime = time; UpdateTimes(); }

    private void Update() { UpdateTimes(); }

    private void UpdateTimes()
    {
        ShowRemain(giftTime, giftButton, giftTimeLabel);
        ShowRemain(matchTime, matchButton, matchTimeLabel);
    }

    private static void ShowRemain(DateTime until, GameObject button, UILabel label)
    {
        // A past end time, including MinValue, gives zero or less remaining time: the button shows
        // and the label hides.
        TimeSpan remain = until - CommonUtil.UTCNow;
        bool waiting = remain > TimeSpan.Zero;
        if (button != null) button.SetActive(!waiting);
        if (label == null) return;
        label.gameObject.SetActive(waiting);
        // Hours come from TotalHours, so a cooldown longer than a day is not wrapped: 26 h 5 min 3
        // s shows as "26:05:03".
        if (waiting) label.text = string.Format("{0:00}:{1:00}:{2:00}", (int)remain.TotalHours, remain.Minutes, remain.Seconds);
    }

    public void OnDollarClick() { if (onDollar != null) onDollar(this); }
    public void OnMatchClick() { if (onMatch != null) onMatch(this); }
    public void OnVisitClick() { if (onVisit != null) onVisit(this); }
    public void OnDeleteClick() { if (onDelete != null) onDelete(this); }
}
