/*
 * Fills one row of the clan member list from a ClanMemberInfo: the profile picture, the flag, a
 * tier texture, the name, introduction, score and donation labels, a last-login text, and the
 * master and self markers. The row keeps the info and an optional click callback, and OnItemClick
 * passes the row itself to that callback. OnShowUserProfile opens the profile of the stored
 * member, so SetClanInfo must run first.
 */
using Champion.UI;
using TelteRex.Util;
using Evdebex.Clan;
using Evdebex.StringTable;
using Evdebex.Xml;
using System;
using UnityEngine;
using Evdebex;
using RawDictionary = System.Collections.Generic.Dictionary<string, string>;

public class UIClanMemberListItem : MonoBehaviour
{
    public delegate void EventDelegate(UIClanMemberListItem item);
    private EventDelegate onClick;

    [HideInInspector]
    public ClanMemberInfo memberInfo { get; private set; }

    [SerializeField]
    private UITexture _clanMark;

    [Header("User Info")]
    [SerializeField]
    protected UITexture _socialTexture;
    [SerializeField]
    protected UISprite _flagSprite;
    [SerializeField]
    protected UILabelHelper _nameLabel;
    [SerializeField]
    protected UILabelHelper _noticeLabel;

    [SerializeField]
    private UILabelHelper _labelStarPoint;
    [SerializeField]
    private UILabelHelper _labelHappyPoint;
    [SerializeField]
    private GameObject _masterMark;
    [SerializeField]
    private UILabelHelper _labelLastConnectTime;
    [SerializeField]
    private GameObject _myMark;

    private readonly string ClanMarkPath = "Textures/";

    /// <summary>Shows a member in the clan member list (the list's owners are not needed by the row).</summary>
    public void Initialization(ClanMemberInfo info, UIClanMember parent, UICommonMember commonMember, UIRecyclingScrollView scrollView)
    {
        SetClanInfo(info);
    }

    /// <summary>
    /// Activates the row and replaces every displayed field. The click callback is overwritten on
    /// each call, so passing none clears an earlier one.
    /// </summary>
    public void SetClanInfo(ClanMemberInfo info, EventDelegate click = null)
    {
        gameObject.SetActive(true);

        memberInfo = info;

        // texture
        _socialTexture.SetProfilePicture(this, memberInfo.ThumbnailUrl, delegate (TelteRex.MaldivesResult result, Texture2D texture)
        {
            // Only failure is handled here; the default thumbnail from Constants then replaces the
            // texture.
            if (!result.isSuccess)
            {
                _socialTexture.mainTexture = Constants.instance.defaultThumbnail;
            }
        });

        _flagSprite.SetFlagImage(memberInfo.Country);

        // The texture path is built from the tier value: TIER_DATA 3 gives "Textures/league3".
        string clanMarkName = string.Format("Textures/league{0}", memberInfo.TIER_DATA);
        _clanMark.SetTexture(clanMarkName);

        // detail info
        if (_nameLabel != null)
        {
            _nameLabel.DoRefresh(memberInfo.Name);
        }

        if (_noticeLabel != null)
        {
            _noticeLabel.DoRefresh(memberInfo.Introduction);
        }

        if (_labelStarPoint != null)
        {
            _labelStarPoint.DoRefresh(memberInfo.SCORE);
        }

        if (_labelHappyPoint != null)
        {
            _labelHappyPoint.DoRefresh(memberInfo.DONATION_POINT);
        }

        // Elapsed time since the last play, measured against CommonUtil.UTCNow; the formatted span
        // fills the localized LoginTime format string.
        TimeSpan loginTimeSpan = CommonUtil.UTCNow - memberInfo.LastPlayTime;
        string loginTimeText = string.Format(BaseTable<LangId, RawDictionary, StringContainer, StringTable>.Instance.GetItem("Scene_Clan_MemberListItem_LoginTime"), StringTableExtension.ToString(loginTimeSpan, 1));
        if (_labelLastConnectTime != null)
        {
            // The local player's own row shows no login time.
            if (info.MemberIdx == PCDataManager.instance.MEMBER_IDX)
            {
                _labelLastConnectTime.DoRefresh(string.Empty);
            }
            else
            {
                _labelLastConnectTime.DoRefresh(loginTimeText);
            }
        }

        // Both markers are set on every call, so a recycled row does not keep a marker from the
        // member it showed before.
        _masterMark.SetActive(info.MemberIdx == ClanManager.instance.clanInfo.MasterMemberIdx);
        _myMark.SetActive(info.MemberIdx == PCDataManager.instance.MEMBER_IDX);

        onClick = click;
    }

    public void OnItemClick()
    {
        if (onClick != null)
            onClick(this);
    }

    public void OnShowUserProfile()
    {
        UIPanelManager.ShowProfilePanel(memberInfo.MemberIdx);
    }
}
