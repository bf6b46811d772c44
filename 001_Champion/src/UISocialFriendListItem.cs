/*
 * Shows one row of a social friend list inside a recycling scroll view, and handles that row's
 * buttons. One InitListItem overload binds a FriendProfileData and fills the normal view; the
 * other shows the extended view and binds no friend. After binding, RefreshUI works out the
 * enabled state of the match, invite and point buttons from FBManager and SocialMatchService, then
 * RefreshSendState can narrow the point button further. Button handlers open confirmation popups
 * or send requests through MaldivesSocialFriend. Their callbacks either refresh this row or ask
 * the parent UITabActivity to reload through OnRefresh.
 */
using Evdebex.Friend;
using Evdebex.GameCustomData;
using Evdebex.GameItem;
using Evdebex.Rewards;
using Evdebex.StringTable;
using Evdebex.UserData;
using Evdebex.Xml;
using TelteRex;
using TelteRex.Util;
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class UISocialFriendListItem : MonoBehaviour
{
    /// <summary>
    /// Gift-sending state, written by RefreshSendState from FBManager.CanSendGift.
    /// </summary>
    private enum UserSocialState
    {
        CAN_SEND    = 0,
        CAN_NOT_SEND = 1,
        REST        = 2
    }

    [SerializeField] UIGloveSlotData _uiGearData = null;
    [SerializeField] UITexture _userThumbnail = null;
    [SerializeField] UITexture _userGlove = null;
    [SerializeField] UISprite _userFlag = null;
    [SerializeField] UILabelHelper _userName = null;
    [SerializeField] UILabelHelper _userReply = null;
    [SerializeField] UITexture _rewardTexture = null;
    [SerializeField] UILabelHelper _remainTime = null;
    [SerializeField] UILabel _lastloginTime = null;
    [SerializeField] UISprite _facebookIcon = null;

    [SerializeField] TCImageButton _buttonPoint = null;
    [SerializeField] TCImageButton _buttonMatch = null;
    [SerializeField] TCImageButton _buttonInvite = null;

    [SerializeField] GameObject _objectFriend = null;
    [SerializeField] GameObject _objectRelation = null;
    [SerializeField] GameObject _objectFacebook = null;
    [SerializeField] GameObject _objectInvate = null;

    [SerializeField] UILabelHelper _humanValue = null;
    [SerializeField] GameObject _humanObject = null;

    [SerializeField] GameObject _normalObject = null;
    [SerializeField] GameObject _extendObject = null;

    [SerializeField] UILabelHelper _facebookName = null;

    /// <summary>
    /// Stays -1 until an InitListItem overload runs; OnItemClick copies it into the parent's
    /// SelectItemIndex.
    /// </summary>
    private int _itemIndex = -1;
    private UIRecyclingScrollView _scrollView = null;
    private Coroutine _delayThumbnail = null;
    private UserSocialState state = UserSocialState.CAN_SEND;

    private FriendProfileData _friend = null;
    private UITabActivity _parent = null;
    /// <summary>
    /// Chooses which sub-object is active, whether the Facebook name label shows, and whether
    /// RefreshUI notifies the parent.
    /// </summary>
    private eFriendType _popupType;

    /// <summary>
    /// True for the Friend and Facebook lists only; LoadUserData uses it to show or hide
    /// _facebookName.
    /// </summary>
    private bool IsFacebookUserName
    {
        get
        {
            return _popupType.Equals(eFriendType.Friend) || _popupType.Equals(eFriendType.Facebook);
        }
    }

    /// <summary>
    /// Like the three wrappers below, this null-guards its component: with no reference the setter
    /// does nothing and the getter reports false.
    /// </summary>
    private bool showFackbook
    {
        get        { return _facebookIcon != null ? _facebookIcon.cachedGameObject.activeSelf : false; }
        set
        {
            if (_facebookIcon != null)
            {
                _facebookIcon.cachedGameObject.SetActive(value);
            }
        }
    }
    private bool enableMatchButton
    {
        get        { return _buttonMatch != null ? _buttonMatch.isEnabled : false; }
        set
        {
            if (_buttonMatch != null)
            {
                _buttonMatch.isEnabled = value;
            }
        }
    }
    private bool enablePointButton
    {
        get        { return _buttonPoint != null ? _buttonPoint.isEnabled : false; }
        set
        {
            if (_buttonPoint != null)
            {
                _buttonPoint.isEnabled = value;
            }
        }
    }
    private bool enableInviteButton
    {
        get        { return _buttonInvite != null ? _buttonInvite.isEnabled : false; }
        set
        {
            if (_buttonInvite != null)
            {
                _buttonInvite.isEnabled = value;
            }
        }
    }

    /// <summary>
    /// Must run before any handler, because the handlers read _friend and _parent. The default
    /// thumbnail is set first so a recycled row does not show the previous friend's picture while
    /// the new one loads.
    /// </summary>
    public void InitListItem(FriendProfileData friend, UITabActivity parent, UIRecyclingScrollView scrollView, int index, eFriendType popupType)
    {
        _userThumbnail.mainTexture = Constants.instance.defaultThumbnail;
        _scrollView = scrollView;
        _friend = friend;
        _itemIndex = index;
        _popupType = popupType;
        _parent = parent;

        _normalObject.SetActive(true);
        _extendObject.SetActive(false);

        // At most one of these four checks is true; list types other than these four leave all
        // four objects hidden.
        _objectFriend.SetActive(_popupType.Equals(eFriendType.Friend));
        _objectRelation.SetActive(_popupType.Equals(eFriendType.Relation));
        _objectFacebook.SetActive(_popupType.Equals(eFriendType.Facebook));
        _objectInvate.SetActive(_popupType.Equals(eFriendType.Recommend));

        // RefreshUI runs last because it reads the _friend and _parent set above.
        LoadThumbnail();
        LoadUserData();
        LoadGlove();

        RefreshUI();
    }

    /// <summary>
    /// The extended-row overload does not touch _friend, so a recycled item keeps whatever friend
    /// it held before; OnItemClick sends clicks on this row to OnExtendFriend.
    /// </summary>
    public void InitListItem(UITabActivity parent, UIRecyclingScrollView scrollView, int index, eFriendType popupType)
    {
        _normalObject.SetActive(false);
        _extendObject.SetActive(true);

        _parent = parent;
        _scrollView = scrollView;
        _popupType = popupType;
        _itemIndex = index;
    }

    /// <summary>
    /// The buttons get their base values first, and RefreshSendState may then override
    /// enablePointButton. For example, when logged in but CanSendGift is false, the button is
    /// enabled here and disabled again there.
    /// </summary>
    private void RefreshUI()
    {
        enableMatchButton = SocialMatchService.CanMatching(_friend);
        enableInviteButton = !FBManager.FindInvite(_friend.MemberIdx);
        enablePointButton = FBManager.IsLoggedIn;
        showFackbook = FBManager.IsFacebookMark(_popupType, _friend.FacebookId);

        // Hidden by default; RefreshSendState shows it again only while a gift cannot be sent.
        _remainTime.gameObject.SetActive(false);

        if (_popupType.Equals(eFriendType.Friend))
        {
            // Unity's SendMessage calls a method named OnSocialRefresh on the components of the
            // parent's GameObject.
            _parent.SendMessage("OnSocialRefresh");
        }

        RefreshSendState();
        RefreshLoginTime();
        RefreshHumanItem();
    }

    private void LoadUserData()
    {
        MarlboroExtension.SetFlagImage(_userFlag, _friend.Country);

        // An empty or null intro message is replaced by the localized blank-profile text.
        string reply = string.IsNullOrEmpty(_friend.IntroMessage) ? StringTable.Instance.GetItem("Scene_Profile_Textfield_Blank") : _friend.IntroMessage;
        _userReply.DoRefresh(reply);

        string strName = StringTable.Instance.Format("Popup_CommonRank_SocialGraph_NickNameColor", _friend.UserName);
        _userName.DoRefresh(strName);
        _facebookName.DoRefresh(this.GetFacebookName());
        _facebookName.gameObject.SetActive(IsFacebookUserName);
    }

    /// <summary>
    /// Each early return leaves the glove slot as it was, which on a recycled row may be the
    /// previous friend's glove.
    /// </summary>
    private void LoadGlove()
    {
        if (_uiGearData == null || _friend == null) { return; }

        GearItem item = _friend.GetGloveItem();

        if (item == null) { return; }

        GearItemData itemData = GameItemTable.Instance.GetItemData(item.id) as GearItemData;

        if (itemData == null) { return; }

        _uiGearData.Init(itemData, item, true, true);
    }

    /// <summary>
    /// With no friend or an empty URL, the default texture set here stays in place.
    /// </summary>
    private void LoadThumbnail()
    {
        _userThumbnail.mainTexture = Constants.instance.defaultThumbnail;

        if (_friend == null || string.IsNullOrEmpty(_friend.ProfileImageUrl))
        {
            return;
        }

        MarlboroExtension.SetThumbnailImage(this, _userThumbnail, _friend.ProfileImageUrl);
    }

    private void RefreshHumanItem()
    {
        // The reward label shows only for friends in the rest state; the value comes from the
        // custom table and is formatted with NumberFormat.
        _humanObject.SetActive(FBManager.IsRestStateFriend(_friend));

        if (_humanObject.activeSelf)
        {
            int rewardValue = GameCustomTable.Instance.GetResetFriendPointRewardValue();
            _humanValue.DoRefresh(rewardValue.ToString(StringTableExtension.NumberFormat));
        }
    }

    private void RefreshLoginTime()
    {
        // A last-login time at or after the current UTC time counts as online, so the connecting
        // text is shown and no elapsed time is computed.
        if (_friend.LastLoginTime >= CommonUtil.UTCNow)
        {
            _lastloginTime.text = StringTable.Instance.GetItem("Popup_Globalfriendmenu_Listitem_Connecting");
            return;
        }

        TimeSpan lastLogin = FBManager.GetLastLoginTime(_friend);

        // Rest-state friends get the Resting wording and others the Connecttime wording; both
        // format the same elapsed span.
        if (FBManager.IsRestStateFriend(_friend))
        {
            _lastloginTime.text = StringTable.Instance.Format("Popup_Globalfriendmenu_Listitem_Resting", lastLogin.GetCommonRemainTimeString());
        }
        else
        {
            _lastloginTime.text = StringTable.Instance.Format("Popup_Globalfriendmenu_Listitem_Connecttime", lastLogin.GetCommonRemainTimeString());
        }
    }

    /// <summary>
    /// Three rules run in order, and the later two can only disable the point button. For example,
    /// a rest-state friend who can receive a gift while the user is logged in but the friend is not
    /// a Facebook friend is enabled at the first rule and disabled at the second.
    /// </summary>
    private void RefreshSendState()
    {
        state = (FBManager.CanSendGift(_friend) ? UserSocialState.CAN_SEND : UserSocialState.CAN_NOT_SEND);

        enablePointButton = state == UserSocialState.CAN_SEND;

        if (state.Equals(UserSocialState.CAN_NOT_SEND))
        {
            // The remaining cooldown is shown in the otherwise hidden _remainTime label.
            TimeSpan time = FriendService.GetRemainTimeToSendGift(_friend);

            _remainTime.gameObject.SetActive(true);
            _remainTime.DoRefresh(time.GetCommonRemainTimeString());
        }

        if (FBManager.IsRestStateFriend(_friend) && !FBManager.IsFacebookFriend(_friend.FacebookId))
        {
            enablePointButton = false;
        }

        if (FBManager.IsRestStateFriend(_friend) && !FBManager.IsLoggedIn)
        {
            enablePointButton = false;
        }
    }

    /// <summary>
    /// These three parameterless wrappers fit the popup callback signatures and fix the flag
    /// combination passed to SendFriendPoint.
    /// </summary>
    private void SendRestUserGift()
    {
        SendFriendPoint(isRestUser: true, withMail: true);
    }

    private void SendFriendPointWithMail()
    {
        SendFriendPoint(isRestUser: false, withMail: true);
    }

    private void SendOnlyFriendPoint()
    {
        SendFriendPoint(isRestUser: false, withMail: false);
    }

    /// <summary>
    /// On success the row refreshes, which re-reads CanSendGift and the cooldown. With withMail
    /// set, a localized message that names the sending user also goes to the friend's FacebookId.
    /// On failure the row is left unchanged.
    /// </summary>
    private void SendFriendPoint(bool isRestUser, bool withMail)
    {
        MaldivesBase<MaldivesSocialFriend>.Instance.RequestSendPoint(_friend.MemberIdx, isRestUser, withMail, delegate (MaldivesResult result, DateTime lastGameFriendGiftApTime, GameItemReward restFriendReward)
        {
            if (result.isSuccess)
            {
                this.RefreshUI();
                this.ShowRewardMessage(restFriendReward, withMail);

                if (withMail)
                {
                    string subject = StringTable.Instance.GetItem("Push_Globalfriendmenu_Giftfriendspoint_Title");
                    string body = StringTable.Instance.Format("Push_Globalfriendmenu_Giftfriendspoint_Description", FBManager.GetUserName());

                    FBGraph.SendFacebookMessage(_friend.FacebookId, subject, body, null);
                }
            }
        });
    }

    private void ShowRewardMessage(GameItemReward restUserReward, bool withMail)
    {
    }

    private string GetFacebookName()
    {
        // The real name shows in the Facebook list or for a known Facebook friend; otherwise a
        // localized placeholder is returned.
        if (_popupType.Equals(eFriendType.Facebook) || FBManager.IsFacebookFriend(_friend.FacebookId))
        {
            return _friend.facebookName;
        }
        else
        {
            return StringTable.Instance.GetItem("Popup_Globalfriendmenu_Listitem_Facebookidnone");
        }
    }

    // -- EVENT HANDLER --

    public void OnItemClick()
    {
        if (_parent != null)
        {
            // The selection is recorded in the parent before dispatching, so it is set whichever
            // view handles the click.
            _parent.SelectItemIndex = _itemIndex;
        }

        // Which InitListItem overload ran last decides the branch, since each overload activates
        // exactly one of the normal and extended objects.
        if (_extendObject.activeSelf)
        {
            OnExtendFriend();
        }
        else
        {
            OnUserProfile();
        }
    }

    private void OnExtendFriend()
    {
        if (!_extendObject.activeSelf) { return; }
    }

    private void OnUserProfile()
    {
        // Opens the friend's profile panel and then closes the current popup.
        if (!_normalObject.activeSelf) { return; }
        UIPanelManager.ShowProfilePanel(_friend.MemberIdx);
        MonoSingleton<UIPopupManager>.instance.ClosePopup();
    }

    public void OnShowDetailPopup()
    {
        GearItem item = _friend.GetGloveItem();

        if (item == null) { return; }

        GearItemData itemData = GameItemTable.Instance.GetItemData(item.id) as GearItemData;

        Intent intent = new Intent();
        intent.AddIntentData("ITEM_DATA", itemData);
        intent.AddIntentData("ITEM", item);
        // The popup reads these intent keys; IS_PLAYER is always passed as true here.
        intent.AddIntentData("IS_PLAYER", true);

        UIPopupUtil.ShowPopup("UIGloveDetailPopup", intent, forceShow: true);
    }

    /// <summary>
    /// Checks run in priority order: cooldown, own login, friend's rest state, Facebook friendship.
    /// Only the final case offers two choices: the first callback sends with mail and the second
    /// sends points only.
    /// </summary>
    public void OnPointButton()
    {
        if (!FBManager.CanSendGift(_friend)) { return; }

        if (!FBManager.IsLoggedIn)
        {
            string desc = "Popup_Globalfriendmenu_Giftfriendspoint_Facebooknoneself_Description";
            UIPopupUtil.ShowSendSocialFriendPointPopup(_friend, desc, SendOnlyFriendPoint, null, forceShow: true);
            return;
        }

        if (FBManager.IsRestStateFriend(_friend))
        {
            Intent intent = new Intent();
            // The rest-friend popup's ON_OK action calls SendRestUserGift, which sends with both
            // isRestUser and withMail set.
            intent.AddIntentData<UIPopupActivity.OnClickAction>("ON_OK", SendRestUserGift);
            intent.AddIntentData("FriendData", _friend);

            UIPopupUtil.ShowPopup("UIRestFriendSendPopup", intent, forceShow: true);
            return;
        }

        if (!FBManager.IsFacebookFriend(_friend.FacebookId))
        {
            string desc = "Popup_Globalfriendmenu_Giftfriendspoint_Facebooknone_Description";
            UIPopupUtil.ShowSendSocialFriendPointPopup(_friend, desc, SendOnlyFriendPoint, null, forceShow: true);
            return;
        }

        string description = "Popup_Globalfriendmenu_Giftfriendspoint_Facebook_Description";
        UIPopupUtil.ShowSendSocialFriendPointPopup(_friend, description, SendFriendPointWithMail, SendOnlyFriendPoint, forceShow: true);
    }

    public void OnMatchButton()
    {
        // When matching is locked, a popup shows the remaining lock time and no request is made.
        if (!SocialMatchService.CanMatching(_friend))
        {
            TimeSpan remainTime = SocialMatchService.GetRemainMatchTime(_friend);
            UIPopupUtil.ShowCommonPopup(StringTable.Instance.GetItem("Popup_FriendMatchLocked_UseProtected_Title"), StringTable.Instance.Format("Popup_FriendMatchLocked_UseProtected_Desc", StringTable.Instance.GetDoubleRemainTimeString(remainTime)), true, null);
            return;
        }

        SocialMatchService.PickUser(_friend.MemberIdx, delegate (MaldivesResult result)
        {
            // The game mode switches and the popup closes only when the pick succeeds and
            // GameManager.enemy is set.
            if (result.isSuccess && GameManager.enemy != null)
            {
                GameManager.instance.ChangeGameMode(GameType.SocialMatchWaitMode);
                UIPopupManager.instance.ClosePopup();
            }
        });
    }

    public void OnDeleteButton()
    {
        if (_friend == null) { return; }

        // The delete request is sent only from the confirm callback; cancel does nothing. Once the
        // delete completes, the parent reloads its list.
        UIPopupUtil.ShowCommonPopup(StringTable.Instance.GetItem("Popup_Globalfriendmenu_Frienddelete_Title"), StringTable.Instance.GetItem("Popup_Globalfriendmenu_Frienddelete_Description"),
                        onConfirm: delegate ()
                        {
                            MaldivesBase<MaldivesSocialFriend>.Instance.RequestDeleteFriend(_friend.MemberIdx, delegate ()
                            {
                                _parent.OnRefresh();
                            });
                        }, onCancel: delegate () {}, onConfirmText: null, onCancelText: null);
    }

    public void OnRequestButton()
    {
        if (_friend == null) { return; }

        // Disabled before the request goes out, so a second tap while the request is pending finds
        // the button disabled until the parent refresh rebuilds the row.
        enableInviteButton = false;

        MaldivesBase<MaldivesSocialFriend>.Instance.RequestWishFriend(_friend.MemberIdx, _popupType, delegate ()
        {
            _parent.OnRefresh();
        });
    }

    public void OnAcceptButton()
    {
        if (_friend == null) { return; }

        int maxFriendAccountCount = GameCustomTable.Instance.FriendMaxMemberCount();
        int curFriendAccountCount = MaldivesBase<MaldivesSocialFriend>.Instance.GetFriendCount(eFriendType.Friend);

        // Equal counts already count as full: with a maximum of 50 and 50 current friends, the
        // limit popup shows and no accept request is sent.
        if (maxFriendAccountCount <= curFriendAccountCount)
        {
            string title = StringTable.Instance.GetItem("Popup_Globalfriendmenu_Friendrequest_Mylimitfail_Title");
            string desc = StringTable.Instance.GetItem("Popup_Globalfriendmenu_Friendrequest_Mylimitfail_Description");

            UIPopupUtil.ShowCommonPopup(title, desc);
            return;
        }

        MaldivesBase<MaldivesSocialFriend>.Instance.RequestAcceptFriend(_friend.MemberIdx, delegate ()
        {
            _parent.OnRefresh();
        });
    }

    public void OnRejectButton()
    {
        if (_friend == null) { return; }

        // The parent reloads once the reject request completes.
        MaldivesBase<MaldivesSocialFriend>.Instance.RequestRejectFriend(_friend.MemberIdx, delegate ()
        {
            _parent.OnRefresh();
        });
    }

    public void OnDisablePointButton()
    {
        // Explains why the point button cannot be used, but only for rest-state friends. It shows
        // a reason when the user is not logged in or the friend is not a Facebook friend; in any
        // other case it shows nothing.
        if (_friend == null || !FBManager.IsRestStateFriend(_friend)) { return; }

        if (!FBManager.IsLoggedIn)
        {
            // Both reason popups reuse the Mylimitfail title key and differ only in their
            // description.
            string title = StringTable.Instance.GetItem("Popup_Globalfriendmenu_Friendrequest_Mylimitfail_Title");
            string desc = StringTable.Instance.GetItem("Popup_Globalfriendmenu_Giftrestfriend_Facebooknoneself_Description");

            UIPopupUtil.ShowCommonPopup(title, desc);
            return;
        }

        if (!FBManager.IsFacebookFriend(_friend.FacebookId))
        {
            string title = StringTable.Instance.GetItem("Popup_Globalfriendmenu_Friendrequest_Mylimitfail_Title");
            string desc = StringTable.Instance.GetItem("Popup_Globalfriendmenu_Giftrestfriend_Facebooknone_Description");

            UIPopupUtil.ShowCommonPopup(title, desc);
            return;
        }
    }
}
