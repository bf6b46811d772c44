/*
 * Fills one row of the master's clan member list from a ClanMemberInfo and handles that row's
 * buttons. UIClanManagementMasterTab calls Init while scrolling and passes itself as parent, so
 * later actions can update its list. Appointing a new master and expelling a member each ask for
 * confirmation in a common popup before calling ClanManager. After a successful expel the row asks
 * the parent to rebuild and redraw the list, while a successful appointment reloads the clan main
 * scene.
 */
using static Assets.Scripts.Maldives_PH2.ClanService;
using Champion;
using Champion.SceneManagement;
using Champion.UI;
using Evdebex;
using Evdebex.Clan;
using Evdebex.StringTable;
using Evdebex.Xml;
using TelteRex;
using System.Collections.Generic;
using UnityEngine;

public class UIClanManagementMasterItem : MonoBehaviour
{
    private EventDelegate onClick;
    [HideInInspector]
    public ClanMemberInfo memberInfo { get; private set; }

    [Header("User Info")]
    [SerializeField] protected UITexture _socialTexture;
    [SerializeField] protected UISprite _flagSprite;
    [SerializeField] protected UILabelHelper _nameLabel;

    [SerializeField] private UILabelHelper _labelStarPoint;
    [SerializeField] private UILabelHelper _labelHappyPoint;
    [SerializeField] private UILabelHelper _labelDesc;
    [SerializeField] private UILabelHelper _labelTime;
    [SerializeField] private UITexture _divisionMark;
    [SerializeField] private GameObject _masterMark;
    [SerializeField] private GameObject _btnObject;

    /// <summary>
    /// Tab that owns this row; set by Init and used after an expel to rebuild and redraw the list.
    /// </summary>
    private UIClanManagementMasterTab _parent;

    public delegate void EventDelegate(UIClanManagementMasterItem item);

    public void Init( ClanMemberInfo info, UIClanManagementMasterTab parent )
    {
        gameObject.SetActive( true );

        memberInfo = info;
        _parent = parent;

        // The master's row shows the master mark and hides the action buttons and last-play time;
        // every other row is the reverse.
        _masterMark.SetActive( info.MemberIdx == MonoSingleton<ClanManager>.instance.clanInfo.MasterMemberIdx );
        _btnObject.SetActive( info.MemberIdx != MonoSingleton<ClanManager>.instance.clanInfo.MasterMemberIdx );
        _nameLabel.DoRefresh( info.Name );
        _labelDesc.DoRefresh( info.Introduction );
        _labelStarPoint.DoRefresh( info.SCORE );
        _labelHappyPoint.DoRefresh( info.DONATION_POINT );

        // The tier number selects the division texture path, e.g. TIER_DATA 3 gives
        // "Textures/league3".
        string url = string.Format( "Textures/league{0}", info.TIER_DATA );
        _divisionMark.SetTexture( url );

        // Only failure is handled here, by replacing the texture with the shared default
        // thumbnail.
        _socialTexture.SetProfilePicture( this, memberInfo.ThumbnailUrl, ( result, texture ) =>
        {
            if ( result.isSuccess == false )
            {
                _socialTexture.mainTexture = MonoSingleton<Constants>.instance.defaultThumbnail;
            }
        } );
        _flagSprite.SetFlagImage( memberInfo.Country );

        // Elapsed time since the member last played, measured against Constants.UTCNow.
        string time = ( Constants.UTCNow - memberInfo.LastPlayTime ).ToString( 1 );
        _labelTime.gameObject.SetActive( info.MemberIdx != MonoSingleton<ClanManager>.instance.clanInfo.MasterMemberIdx );
        _labelTime.DoRefresh( time );
    }

    public void OnChangeMaster()
    {
        string titleKey = "Popup_ClanMasterAppoinmentGuide_Title";
        string selectAllKey = "Popup_ClanMasterAppoinmentGuide_Desc";

        string title = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem( titleKey );
        string select = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem( selectAllKey );

        // Only the confirm action is handled; after ChangeClanMaster succeeds, the whole
        // ClanMainMode scene is reloaded through GameManager.Goto instead of this tab being
        // refreshed.
        UIPopupUtil.ShowCommonPopup( title, select,
        true, () =>
        {
            // 확인
            MonoSingleton<ClanManager>.instance.ChangeClanMaster( memberInfo.MemberIdx, () =>
            {
                // 갱신
                MonoSingleton<GameManager>.instance.Goto(GameSceneType.ClanMainMode.ToString());
            } );
        },
        null, BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem( "Popup_ClanMasterAppoinmentGuide_Button_Appointment" ) );
    }

    public void OnDeleteMember()
    {
        string titleKey = "Popup_WarningClanMemberBan_Title";
        string selectAllKey = "Popup_WarningClanMemberBan_Desc";

        string title = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem( titleKey );
        // The ban description is a format string whose first placeholder receives the member's
        // DONATION_POINT.
        string select = string.Format( BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem( selectAllKey ), memberInfo.DONATION_POINT );

        UIPopupUtil.ShowCommonPopup( title, select,
        true, () =>
        {
            // 확인
            MonoSingleton<ClanManager>.instance.ExpelClanMember( memberInfo.MemberIdx, () =>
            {
                // 갱신
                _parent.DeleteMember( memberInfo.MemberIdx );
                // Runs after DeleteMember has removed the member from ClanManager's list and
                // rebuilt the sorted copy, so the scroll view is re-initialised with the reduced
                // count.
                _parent.OnRefresh();
            } );
        } );
    }

    public void OnShowUserProfile()
    {
        // Stored before the profile opens so UIClanManagementPanel.Backup can save it and Restore
        // can pass it back to the master tab, which scrolls to this member.
        MonoSingleton<ClanManager>.instance.saveMemberIndx = memberInfo.MemberIdx;
        UIPanelManager.ShowProfilePanel( memberInfo.MemberIdx );
    }
}
