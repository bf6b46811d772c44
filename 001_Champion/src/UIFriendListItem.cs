/*
 * Fills and drives one row of a recycling friend list. InitListItem stores the friend, scroll
 * view, refresh callback, parent tab and row index, then fills the avatar, glove, flag, name and
 * greeting. It ends with RefreshUI, which recomputes the rest-state reward badge, the gift button,
 * the match button and the login text. The gift button opens either a rest-friend popup or a
 * send-point popup. Every choice in them leads to SendFriendPoint, which refreshes the row again
 * on success. Match and profile clicks first record the row index on the parent tab.
 */
using System.Collections;
using System.Collections.Generic;
using Champion.UI;
using Evdebex.Friend;
using Evdebex.GameCustomData;
using Evdebex.GameItem;
using Evdebex.Rewards;
using Evdebex.StringTable;
using Evdebex.Xml;
using TelteRex;
using TelteRex.Util;
using UnityEngine;

public class UIFriendListItem : MonoBehaviour
{
    private enum UserSocialState
    {
        CAN_SEND,
        CAN_NOT_SEND,
        REST
    }

    //User
    [SerializeField]
    UITexture _thumbnail;
    [SerializeField]
    UISprite _flag;
    [SerializeField]
    UITexture _userGlove;
    [SerializeField]
    UIGloveSlotData _uiGearData;
    [SerializeField]
    UILabel _userName;
    [SerializeField]
    UILabel _userReply;
    //Button
    [SerializeField]
    TCImageButton _friendButton;

    [SerializeField]
    GameObject _restfriendUI;
    [SerializeField]
    UITexture _rewardTexture;
    [SerializeField]
    UILabel _rewardValue;

    [SerializeField]
    TCImageButton _socialMatchButton;
    [SerializeField]
    UISprite _friendSendGiftType;
    [SerializeField]
    UILabel _remainTime;
    [SerializeField]
    UILabel _matchRemainTime;
    [SerializeField]
    UILabel _lastloginTime;    

    /// <summary>
    /// Stays -1 until InitListItem runs. The match and profile clicks copy it into the parent tab's
    /// SelectItemIndex.
    /// </summary>
    int _itemIndex = -1;
    
    UIRecyclingScrollView _scrollView;
    /// <summary>
    /// Holds the deferred thumbnail load that is started while the list is still scrolling.
    /// </summary>
    Coroutine _delayThumbnail;
    /// <summary>
    /// RefreshSendState sets this to CAN_SEND or CAN_NOT_SEND, and only CAN_SEND enables the gift
    /// button.
    /// </summary>
    UserSocialState state = UserSocialState.CAN_SEND;
    FriendProfileData _friend = null;
    System.Action _refreshFunc = null;
    UITabActivity _parent = null;

    public void InitListItem(FriendProfileData data, UIRecyclingScrollView scrollView, System.Action refreshFunc, UITabActivity parent, int index)
    {
        // The thumbnail is reset first so a reused row does not keep the earlier friend's picture,
        // even when data is null.
        _thumbnail.mainTexture = MonoSingleton<Constants>.instance.defaultThumbnail;
        _refreshFunc = refreshFunc;
        _scrollView = scrollView;
        _friend = data;
        _itemIndex = index;
        _parent = parent;
        // With no friend or no scroll view, the fields are stored but nothing else is filled in.
        if(data == null || scrollView == null)
        {
            return;
        }

        LoadThumbnail();
        LoadGlove();
        _flag.SetFlagImage(data.Country);
        _userName.text = StringTable.Instance.Format("Popup_CommonRank_SocialGraph_NickNameColor", _friend.UserName);
        // An empty intro message is replaced by the blank-profile placeholder text before it is
        // formatted.
        string userMessage = string.IsNullOrEmpty(_friend.IntroMessage) ? BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_Profile_Textfield_Blank") : _friend.IntroMessage;
        _userReply.text = StringTable.Instance.Format("Popup_CommonRank_SocialGraph_GreetingColor", userMessage);
        RefreshUI();
    }

    void RefreshUI()
    {
        RefreshButtonIcon();
        RefreshSendState();
        RefreshMatchState();
        RefreshLoginTime();
    }

    void RefreshButtonIcon()
    {
        var standard = GameCustomTable.Instance.GetResetUserTermStandard();
        bool isRestState = FriendService.IsRestStateFriend(_friend);

        _restfriendUI.SetActive(isRestState);

        RewardItem reward = null;
        // Friends in the rest state show the configured reward and its value. Other friends pass a
        // zero-valued reward of type "Z" to the texture.
        if (isRestState)
        {
            string rewardType = GameCustomTable.Instance.GetResetFriendPointRewardType();
            int rewardId = GameCustomTable.Instance.GetResetFriendPointRewardId();
            int rewardValue = GameCustomTable.Instance.GetResetFriendPointRewardValue();
            reward = new RewardItem(rewardType, rewardId, rewardValue);
            _rewardValue.text = StringTable.Instance.Format("Popup_LooterLeagueRank_RankTap_Button_PointValue", rewardValue.ToString(StringTableExtension.NumberFormat));

        }
        else
        {
            reward = new RewardItem("Z", 0, 0);
        }
        _rewardTexture.Set(reward);
    }

    void RefreshLoginTime()
    {
        var resetStandard = GameCustomTable.Instance.GetResetUserTermStandard();
        // The order matters here. A last-login time at or after the current UTC time counts as
        // connected before the rest state is checked. Only otherwise is the elapsed time shown.
        if (_friend.LastLoginTime >= CommonUtil.UTCNow)
        {
            _lastloginTime.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_LooterLeagueRank_SocialGraph_Connecting");
            return;
        }
        else if (FriendService.IsRestStateFriend(_friend))
        {
            _lastloginTime.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_LooterLeagueRank_SocialGraph_Resting");
            return;
        }
        else
        {
            var time = FriendService.GetLastLoginTime(_friend);
            _lastloginTime.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_LooterLeagueRank_SocialGraph_ConnectTime", time.GetCommonRemainTimeString());
        }
    }

    void LoadGlove()
    {
        // The glove is left untouched when no slot is assigned, the friend has no gear item, or
        // the item is not GearItemData.
        if(_uiGearData == null)
        {
            return;
        }
        var item = MaldivesFriend.GetGearItem(_friend.MemberIdx);
        if (item == null)
            return;

        GearItemData data = GameItemTable.Instance.GetItemData(item.id) as GearItemData;
        if (data == null)
            return;
        _uiGearData.Init(data, item, true, true);
    }

    void LoadThumbnail()
    {
        if (_friend != null)
        {
            // Earlier thumbnail loads are stopped so a previous friend's image cannot arrive late.
            // Stopping by name affects only coroutines started with that string name on this
            // behaviour.
            StopCoroutine("DownloadUITexture");
            _thumbnail.mainTexture = MonoSingleton<Constants>.instance.defaultThumbnail;
            if (_delayThumbnail != null)
            {
                StopCoroutine("LoadTextures");
                _delayThumbnail = null;
            }

            _thumbnail.mainTexture = MonoSingleton<Constants>.instance.defaultThumbnail;
            // The picture loads at once when the list is at rest. While the list is still moving,
            // loading is deferred to LoadTextures.
            if (_scrollView != null && _scrollView.isMomentum == false)
            {
                this.SetThumbnailImage(_thumbnail, _friend.ProfileImageUrl);
            }
            else
            {
                _delayThumbnail = StartCoroutine("LoadTextures");
            }
        }
    }

    IEnumerator LoadTextures()
    {
        while (_scrollView != null && _scrollView.isMomentum == true) yield return null;

        // It waits for momentum to end and then 0.25 s more, so fast scrolling past a row does not
        // start its download.
        yield return YieldInstructionCache.WaitForSeconds(0.25f);

        this.SetThumbnailImage(_thumbnail, _friend.ProfileImageUrl);
    }

    void RefreshSendState()
    {
        if (FriendService.CanSendGift(_friend) == false)
        {
            state = UserSocialState.CAN_NOT_SEND;
            var remainTime = FriendService.GetRemainTimeToSendGift(_friend);
            // A friend who cannot receive a gift yet shows the time left until sending is allowed.
            _remainTime.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_LooterLeagueRank_RankTap_Button_SendOff", remainTime.GetCommonRemainTimeString()); ;
        }
        else
        {
            state = UserSocialState.CAN_SEND;
            string text = string.Empty;
            // When sending is allowed, rest-state friends get the cash-send label and others get
            // the plain send label.
            if (FriendService.IsRestStateFriend(_friend))
            {
                text = "Popup_LooterLeagueRank_RankTap_Button_CashSend";
            }
            else
            {
                text = "Popup_LooterLeagueRank_RankTap_Button_Send";
            }

            _remainTime.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(text);
        }
        _friendButton.isEnabled = (state == UserSocialState.CAN_SEND);

        // The list's callback runs after every send-state recompute, including the first one from
        // InitListItem.
        if (_refreshFunc != null)
        {
            _refreshFunc();
        }
    }

    void RefreshMatchState()
    {
        var enableMatch = SocialMatchService.CanMatching(_friend);
        _socialMatchButton.isEnabled = enableMatch;
    }

    public void OnSendButton()
    {
        // Eligibility is checked again because it may have changed since the row was last
        // refreshed.
        if (FriendService.CanSendGift(_friend) == false)
        {
            return;
        }

        UIPopupActivity.OnClickAction leftAction = null;
        UIPopupActivity.OnClickAction rightAction = null;
        // Rest-state friends get a dedicated popup whose ON_OK sends the rest gift. The normal
        // point popup is never shown for them.
        if (FriendService.IsRestStateFriend(_friend) == true)
        {
            leftAction = SendRestUserGift;
            Intent it = new Intent();
            it.AddIntentData("ON_OK", leftAction);
            it.AddIntentData("FriendData", _friend);
            UIPopupUtil.ShowPopup("UIRestFriendSendPopup", it, true);

            return;
        }

        // If the friend accepts messages, the left choice sends points with mail and the right
        // sends points only. If messages are blocked, only the points-only choice remains.
        if (FriendService.GetMessageBlocked(_friend) == false)
        {
            leftAction = SendFriendPointWithMail;
            rightAction = SendOnlyFriendPoint;
        }
        else
        {
            leftAction = SendOnlyFriendPoint;
            rightAction = null;
        }

        UIPopupUtil.ShowSendFriendPointPopup(_friend, leftAction, rightAction, true);
    }

    public void OnMatchButton()
    {
        if (SocialMatchService.CanMatching(_friend) == false)
        {
            // When matching is locked, a popup shows how long until it opens, and no pick is
            // requested.
            var alarmTime = SocialMatchService.GetRemainMatchTime(_friend);
            UIPopupUtil.ShowCommonPopup(
                     BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_FriendMatchLocked_UseProtected_Title"),
                     BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_FriendMatchLocked_UseProtected_Desc", BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetDoubleRemainTimeString(alarmTime)),
                     true, null);

            return;
        }

        if (_parent != null)
        {
            _parent.SelectItemIndex = _itemIndex;
        }

        SocialMatchService.PickUser(_friend.MemberIdx,
            (MaldivesResult result) =>
            {
                // On success the mode switches only if an enemy has been set. Failed results are
                // ignored.
                if (result.isSuccess)
                {
                    if (GameManager.enemy == null)
                        return;

                    MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.SocialMatchWaitMode);
                    MonoSingleton<UIPopupManager>.instance.ClosePopup();
                }
                else
                {
                }
            });
    }


    /// <summary>
    /// The three wrappers map popup choices to flags: rest gift (true, true), points with mail
    /// (false, true), points only (false, false).
    /// </summary>
    void SendRestUserGift()
    {
        SendFriendPoint(true, true);
    }

    void SendFriendPointWithMail()
    {
        SendFriendPoint(false, true);
    }

    void SendOnlyFriendPoint()
    {
        SendFriendPoint(false, false);
    }

    void SendFriendPoint(bool isRestUser, bool withMail)
    {
        MaldivesFriend.OnRequestSendPoint(_friend.MemberIdx, isRestUser, withMail,
            (MaldivesResult result, System.DateTime lastGameFriendGiftApTime, GameItemReward restFriendReward) =>
            {
                // On success the row is refreshed, the friend-point induction check and
                // achievements are updated, and the reward message is shown. On failure the
                // server-failure popup is shown.
                if (result.isSuccess == true)
                {
                    RefreshUI();
                    MaldivesFriend.CheckUseInductionFriendPoint();
                    ShowRewardMessage(restFriendReward, withMail);
                    AchievementManager.OnEtcUpdate();
                    AchievementManager.OnAlways();
                }
                else
                {
                    UIPopupShortcut.CreateServerRequestFailed(result, null);
                }
            });
    }

    void ShowRewardMessage(GameItemReward restUserReward, bool withMail)
    {
    }

    public void OnUserClick()
    {
        if (_parent != null)
        {
            _parent.SelectItemIndex = _itemIndex;
        }

        // The profile panel opens and the current popup closes, after the row index is kept for
        // the parent tab.
        UIPanelManager.ShowProfilePanel(_friend.MemberIdx);
        MonoSingleton<UIPopupManager>.instance.ClosePopup();
    }

    public void OnShowDetailPopup()
    {
        // Without a gear item for this friend no detail popup opens. Otherwise the item and its
        // table data are passed with IS_PLAYER set to true.
        var item = MaldivesFriend.GetGearItem(_friend.MemberIdx);
        if (item == null)
            return;

        GearItemData data = GameItemTable.Instance.GetItemData(item.id) as GearItemData;
        Intent it = new Intent();
        it.AddIntentData("ITEM_DATA", data);
        it.AddIntentData("ITEM", item);
        it.AddIntentData("IS_PLAYER", true);
        UIPopupUtil.ShowPopup("UIGloveDetailPopup", it, true);
    }
}
