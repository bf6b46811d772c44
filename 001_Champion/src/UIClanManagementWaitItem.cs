/*
 * Fills one row of the clan's pending join-request list from a ClanJoinHistoryInfo and handles
 * accepting, rejecting and opening the applicant's profile. UIClanManagementWaitTab calls Init and
 * passes itself as parent. After ClanManager reports a successful accept or reject, the row asks
 * the parent to drop that request by FromMemberIdx and then redraw.
 */
using static Assets.Scripts.Maldives_PH2.ClanService;
using Champion;
using Evdebex;
using Evdebex.Clan;
using UnityEngine;
using Champion.UI;

public class UIClanManagementWaitItem : MonoBehaviour
{
    private EventDelegate onClick;
    [HideInInspector]
    public ClanJoinHistoryInfo memberInfo { get; private set; }

    [Header("User Info")]
    [SerializeField] protected UITexture _socialTexture;
    [SerializeField] protected UISprite _flagSprite;
    [SerializeField] protected UILabelHelper _nameLabel;

    [SerializeField] private UILabelHelper _labelStarPoint;
    [SerializeField] private UILabelHelper _labelDesc;
    [SerializeField] private UILabelHelper _labelTime;
    [SerializeField] private UITexture _divisionMark;
    private UIClanManagementWaitTab _parent;

    public delegate void EventDelegate(UIClanManagementWaitItem item);

    public void Init(ClanJoinHistoryInfo info, UIClanManagementWaitTab parent)
    {
        gameObject.SetActive(true);

        memberInfo = info;
        _parent = parent;

        _nameLabel.DoRefresh(info.MemberName);
        _labelDesc.DoRefresh(info.Introduction);
        _labelStarPoint.DoRefresh(info.SCORE);

        // Uses the same division texture path rule as the master rows, e.g. TIER_DATA 2 gives
        // "Textures/league2".
        string url = string.Format("Textures/league{0}", info.TIER_DATA);
        _divisionMark.SetTexture(url);

        _socialTexture.SetProfilePicture( this, memberInfo.ProfileImgUrl, ( result, texture ) =>
        {
            if (result.isSuccess == false)
            {
                _socialTexture.mainTexture = MonoSingleton<Constants>.instance.defaultThumbnail;
            }
        } );
        _flagSprite.SetFlagImage( memberInfo.Country );

        // Shows the time elapsed since the request was sent.
        string time = (Constants.UTCNow - info.SendDate).ToString(1);
        _labelTime.DoRefresh(time);
    }

    public void OnJoinAccept()
    {
        // The request is identified by ClanIdx and the applicant's FromMemberIdx; DeleteItem and
        // then OnRefresh run only in the success callback.
        MonoSingleton<ClanManager>.instance.AcceptClanMember( memberInfo.ClanIdx, memberInfo.FromMemberIdx, ()=>
        {
            _parent.DeleteItem( memberInfo.FromMemberIdx );
            _parent.OnRefresh();
        } );
    }

    public void OnJoInCancel()
    {
        MonoSingleton<ClanManager>.instance.RejectClanMember(memberInfo.ClanIdx, memberInfo.FromMemberIdx, () =>
        {
            _parent.DeleteItem( memberInfo.FromMemberIdx );
            _parent.OnRefresh();
        } );
    }

    public void OnShowUserProfile()
    {
        // Recorded so the panel's Backup can save it and bring it back through Restore.
        MonoSingleton<ClanManager>.instance.saveMemberIndx = memberInfo.FromMemberIdx;
        UIPanelManager.ShowProfilePanel( memberInfo.FromMemberIdx );
    }
}
