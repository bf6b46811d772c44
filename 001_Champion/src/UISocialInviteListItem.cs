/*
 * Shows one friend row in a recycling invite list. Init stores the user, owner and scroll view and
 * fills the name, picture and reward. It then sets the button to one of four states by checking,
 * in order, blocked messages, unsupported device and invite availability, and otherwise marks it
 * available. Pressing the button opens a confirmation popup, and confirming sends the invite
 * through MaldivesChannelManager. A failure may update the button from the error, while a success
 * disables it and notifies the owner through SendMessage.
 */
using System;
using System.Collections;
using UnityEngine;
using Champion.UI;
using Evdebex;
using Evdebex.GameCustomData;
using Evdebex.StringTable;
using Evdebex.Xml;
using TelteRex;
using TelteRex.Channel;
using TelteRex.Util;

public class UISocialInviteListItem : MonoBehaviour
{
    [SerializeField]
    private UILabel userName;
    
    [SerializeField]
    private UITexture userIcon;
    
    [SerializeField]
    private TCImageButton imageButton;
    
    [SerializeField]
    private UILabel defaultReward;
    
    [SerializeField]
    private UILabel btn_label;

    [SerializeField]
    private UISprite frameSprite;

    [SerializeField]
    private UITexture _rewardTexture;

    private GameObject target;
    private ChannelUserData userData;
    /// <summary>
    /// Uses the same three conditions Init uses to pick the button state, so a row shown as
    /// disabled also refuses clicks; it is false when there is no user.
    /// </summary>
    protected bool canInvite
    {
        get { return userData == null ? false : !userData.messageBlocked && userData.supportedDevice && userData.CanInvite; }
    }
    private UIRecyclingScrollView scrollView;
    /// <summary>
    /// True while the channel manager is sending a message, which blocks a second invite until the
    /// first finishes.
    /// </summary>
    bool requesting
    {
        get { return MaldivesChannelManager.ChannelingState == MaldivesChannelManager.State.Channeling_SendMessage; }
    }
    private Coroutine _delayThumbnail;
    /// <summary>
    /// Waits out scroll momentum and a further quarter second before loading the picture, so rows
    /// that fly past during a fling do not each start a download. With no scroll view the loop ends
    /// at once and only the delay applies.
    /// </summary>
    private IEnumerator DelayThumbnail()
    {
        while (scrollView != null && scrollView.isMomentum)
        {
            yield return null;
        }
        yield return YieldInstructionCache.WaitForSeconds(0.25f);
        if (userIcon != null && userData != null && string.IsNullOrEmpty(userData.profileImageUrl) == false)
        {
            TextureExtensions.SetProfilePicture(userIcon, this, userData.profileImageUrl);
        }
    }


    public void Init(GameObject _target, ChannelUserData _user, UIRecyclingScrollView _scrollView)
    {
        userData = _user;
        target = _target;
        scrollView = _scrollView;

        UpdateCommonData();

        if (userData.messageBlocked)
        {
            SetBlocked();
        }
        else if (!userData.supportedDevice)
        {
            SetUnsupported();
        }
        else if (!userData.CanInvite)
        {
            SetUnavailable();
        }
        else
        {
            SetAvailable();
        }
    }

    private void SetAvailable()
    {
        imageButton.isEnabled = true;
        btn_label.text = BaseTable<LangId, System.Collections.Generic.Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_LooterLeagueRank_InviteTap_Button_Invite");
    }
    
    private void SetUnavailable()
    {
        imageButton.isEnabled = false;
        btn_label.text = GetRemainString();
    }
    
    private void SetUnsupported()
    {
        imageButton.isEnabled = false;
        btn_label.text = BaseTable<LangId, System.Collections.Generic.Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_LooterLeagueRank_InviteTap_Button_Unsupported");
    }

    private void SetBlocked()
    {
        imageButton.isEnabled = false;
        btn_label.text = BaseTable<LangId, System.Collections.Generic.Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_LooterLeagueRank_InviteTap_Button_Blocked");
    }

    private void UpdateCommonData()
    {
        // Rows are reused for different users, so a pending delayed load and the old picture are
        // cleared first. The default thumbnail shows until the new one arrives.
        if (_delayThumbnail != null)
        {
            StopCoroutine("DelayThumbnail");
            _delayThumbnail = null;
        }

        if (userIcon != null)
        {
            StopCoroutine("DownloadUITexture");
            userIcon.mainTexture = MonoSingleton<Constants>.instance.defaultThumbnail;
        }

        // Loads at once only when a scroll view exists and is at rest; otherwise the delayed
        // coroutine takes over.
        if (scrollView != null && scrollView.isMomentum == false)
        {
            if (userIcon != null && userData != null && string.IsNullOrEmpty(userData.profileImageUrl) == false)
            {
                TextureExtensions.SetProfilePicture(userIcon, this, userData.profileImageUrl);
            }
        }
        else
        {
            _delayThumbnail = StartCoroutine("DelayThumbnail");
        }
        userName.text = BaseTable<LangId, System.Collections.Generic.Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_CommonRank_SocialGraph_NickNameColor", userData.GetNameWithoutUnsupportedChar());

        var Reward = MaldivesFriend.DefaultInviteReward;

        // With no default reward the method stops here, leaving the reward label and texture as
        // they were.
        if (Reward == null)
        {
            return;
        }

        CommonReward common = new CommonReward(Reward);

        _rewardTexture.Set(Reward);

        defaultReward.text = BaseTable<LangId, System.Collections.Generic.Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_LooterLeagueRank_InviteTap_RewardValue", common.GetRewardGoodsName(), common._amount);
    }
    
    private string GetRemainString()
    {
        // The next allowed invite is the last invite time plus the invite term from game data.
        // Only the largest unit is shown: 1 day 5 hours uses the day form with 1, 3 hours 20
        // minutes the hour form with 3, and 45 minutes the minute form with 45.
        DateTime nextInviteAblePoint = userData.lastInviteTime + BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetFriendInviteTerm();
        TimeSpan remain = nextInviteAblePoint - CommonUtil.UTCNow;

        string remainString = string.Empty;

        // Once the wait has passed, the same text is formatted with an empty time.
        if (remain.TotalSeconds < 0)
        {
            return BaseTable<LangId, System.Collections.Generic.Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_LooterLeagueRank_InviteTap_Button_InviteOff", remainString);
        }

        if (remain.Days > 0)
        {
            remainString = BaseTable<LangId, System.Collections.Generic.Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Common_TimeExpressWay_Day", remain.Days);
        }
        else
        {
            if (remain.Hours > 0)
            {
                remainString = BaseTable<LangId, System.Collections.Generic.Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Common_TimeExpressWay_Hour", remain.Hours);
            }
            else
            {
                remainString = BaseTable<LangId, System.Collections.Generic.Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Common_TimeExpressWay_Minute", remain.Minutes);
            }
        }

        return BaseTable<LangId, System.Collections.Generic.Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_LooterLeagueRank_InviteTap_Button_InviteOff", remainString);

    }

    public void OnInviteClick()
    {
        if (canInvite == false)
            return;

        if (requesting == true)
            return;

        // The popup's confirm action runs TryInviteFriend; the invite is not sent from here.
        UIPopupUtil.ShowInvitePopup(
            userData.GetNameWithoutUnsupportedChar(),
            new UIPopupActivity.OnClickAction(TryInviteFriend),
            null,
            true
            );
    }

    private void OnInviteError(MaldivesResult result)
    {
        // Only errors with this tag and one of the listed codes change the button. Every failure
        // still shows the server error popup below.
        switch (result.errorTag)
        {
            case MaldivesResult.ErrorTag.KAKAO:
                switch (result.errorCode)
                {
                    case -17:
                    case -16:
                        SetBlocked();
                        break;
                    case -14:
                        SetUnsupported();
                        break;
                    case -31:
                        SetUnavailable();
                        break;
                }           
                break;
        }

        UIPopupShortcut.CreateServerRequestFailed(result, null, 0);
    }

    private void TryInviteFriend()
    {
        // Checked again because another send may have started while the confirmation popup was
        // open.
        if (requesting == true)
            return;

        MaldivesChannelManager.InviteChannelFriend(userData.uid,
            (MaldivesResult result) =>
            {
                if (!result.isSuccess)
                {
                    OnInviteError(result);
                    return;
                }

                // A sent invite disables the button, then updates the achievement counters, and
                // then sends OnInviteSuccess to the owner.
                SetUnavailable();
                AchievementManager.OnInviteFriend();
                AchievementManager.OnAlways();
                target.SendMessage("OnInviteSuccess");
            }
        );

    }
}
