/*
 * Shows and toggles three clan options: appearing in clan recommendations, appearing in clan
 * search, and free joining. Each toggle is drawn as a check mark or a background sprite from
 * ClanManager's clanInfo. Each click sends all three current values to ChangeClanOption with only
 * the clicked one inverted, and the response callback redraws every toggle from clanInfo.
 */
#region Header

using Evdebex.StringTable;
using Evdebex.Xml;
using static Assets.Scripts.Maldives_PH2.ClanService;
using UnityEngine;

#endregion

/// <summary>
/// Clan 변경 팝업.
/// </summary>
public class UIClanOptionPopup : UIPopupActivity
{
    [SerializeField]
    UISprite recommendClanCheckMark;        //클랜 추천 체크마크 스프라이트

    [SerializeField]
    UISprite recommendClanBackground;       //클랜 추천 백그라운드 스프라이트

    [SerializeField]
    UISprite searchClanCheckMark;           //클랜 검색 체크마크 스프라이트

    [SerializeField]
    UISprite searchClanBackground;          //클랜 검색 백그라운드 스프라이트

    [SerializeField]
    UISprite clanFreeJoinCheckMark;         //클랜 자유 참가 체크마크 스프라이트

    [SerializeField]
    UISprite clanFreeJoinBackground;        //클랜 자유 참가 백그라운드 스프라이트

#region Super Methods
    /// <summary>
    /// 팝업이 생성되었을때 세팅값 셋팅.
    /// </summary>
    public override void OnCreate(Intent it)
    {
        // && binds tighter than ||, so this returns when PCDataManager is available and the
        // player's ClanIdx is 0 or below, or when clanInfo is null. If PCDataManager is not
        // available, only the clanInfo check applies. On return, the toggles keep their authored
        // state.
        if (MonoSingleton<PCDataManager>.available && MonoSingleton<PCDataManager>.instance.ClanIdx <= 0 || MonoSingleton<ClanManager>.instance.clanInfo == null)
        {
            return;
        }

        OnAllRefreshToggle();
    }

    /// <summary>
    /// 팝업이 닫힐경우.
    /// </summary>
    public override void OnClose()
    {
    }
#endregion

    /// <summary>
    /// 토글 버튼의 상태를 최신화 한다.
    /// </summary>
    /// <param name="target"></param>
    /// <param name="background"></param>
    /// <param name="isCheck"></param>
    void OnUpdateToggle(UISprite target, UISprite background, bool isCheck)
    {
        // Exactly one sprite of each pair is visible: the check mark when the option is on, the
        // background when it is off.
        target.cachedGameObject.SetActive(isCheck);
        background.cachedGameObject.SetActive(!isCheck);
    }

    /// <summary>
    /// 모든 토글 버튼을 최신화 한다.
    /// </summary>
    void OnAllRefreshToggle()
    {
        // clanInfo must be non-null here; OnCreate checks it before calling this.
        OnUpdateToggle(recommendClanCheckMark, recommendClanBackground, MonoSingleton<ClanManager>.instance.clanInfo.ShowClanRecommend);
        OnUpdateToggle(searchClanCheckMark, searchClanBackground, MonoSingleton<ClanManager>.instance.clanInfo.ShowClanSearch);
        OnUpdateToggle(clanFreeJoinCheckMark, clanFreeJoinBackground, MonoSingleton<ClanManager>.instance.clanInfo.AutoJoin);
    }

    /// <summary>
    /// 클랜 추천 설정
    /// </summary>
    public void OnRecommendClanClick()
    {
        if (MonoSingleton<PCDataManager>.available && MonoSingleton<PCDataManager>.instance.ClanIdx <= 0 || MonoSingleton<ClanManager>.instance.clanInfo == null)
        {
            return;
        }

        // The arguments are ClanIdx, AutoJoin, ShowClanRecommend and ShowClanSearch, with only
        // ShowClanRecommend inverted. The callback redraws from ClanManager's clanInfo rather than
        // from its clanInfo argument, so the toggles show whatever the manager holds when the
        // response arrives, whether or not the change succeeded.
        MonoSingleton<ClanManager>.instance.ChangeClanOption(MonoSingleton<ClanManager>.instance.clanInfo.ClanIdx, 
                                                                MonoSingleton<ClanManager>.instance.clanInfo.AutoJoin, 
                                                                !MonoSingleton<ClanManager>.instance.clanInfo.ShowClanRecommend, 
                                                                MonoSingleton<ClanManager>.instance.clanInfo.ShowClanSearch,
                                                                delegate (TelteRex.MaldivesResult result, Evdebex.Clan.ClanInfo clanInfo) { OnAllRefreshToggle(); });
    }

    /// <summary>
    /// 클랜 검색 설정
    /// </summary>
    public void OnSearchClanClick()
    {
        if (MonoSingleton<PCDataManager>.available && MonoSingleton<PCDataManager>.instance.ClanIdx <= 0 || MonoSingleton<ClanManager>.instance.clanInfo == null)
        {
            return;
        }

        // Same request as the recommend toggle, but ShowClanSearch is the inverted value.
        MonoSingleton<ClanManager>.instance.ChangeClanOption(MonoSingleton<ClanManager>.instance.clanInfo.ClanIdx, 
                                                                MonoSingleton<ClanManager>.instance.clanInfo.AutoJoin, 
                                                                MonoSingleton<ClanManager>.instance.clanInfo.ShowClanRecommend, 
                                                                !MonoSingleton<ClanManager>.instance.clanInfo.ShowClanSearch,
                                                                delegate (TelteRex.MaldivesResult result, Evdebex.Clan.ClanInfo clanInfo) { OnAllRefreshToggle(); });
    }

    /// <summary>
    /// 클랜 자유 가입 여부 설정
    /// </summary>
    public void OnClanFreeJoinClick()
    {
        if (MonoSingleton<PCDataManager>.available && MonoSingleton<PCDataManager>.instance.ClanIdx <= 0 || MonoSingleton<ClanManager>.instance.clanInfo == null)
        {
            return;
        }

        // Same request again with AutoJoin inverted. The toggle only changes when the callback
        // redraws it, not on the click itself.
        MonoSingleton<ClanManager>.instance.ChangeClanOption(MonoSingleton<ClanManager>.instance.clanInfo.ClanIdx, 
                                                                !MonoSingleton<ClanManager>.instance.clanInfo.AutoJoin, 
                                                                MonoSingleton<ClanManager>.instance.clanInfo.ShowClanRecommend, 
                                                                MonoSingleton<ClanManager>.instance.clanInfo.ShowClanSearch,
                                                                delegate (TelteRex.MaldivesResult result, Evdebex.Clan.ClanInfo clanInfo) { OnAllRefreshToggle(); });
    }
}
