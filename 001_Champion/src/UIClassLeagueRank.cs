/*
 * Tabbed ranking popup: two handlers switch to tab 0 or tab 1, enabling it shows the remaining
 * days and hours until the next ranking, and both cancel and delete close the current popup
 * through UIPopupManager.
 */
using UnityEngine;
using Evdebex;

public class UIClassLeagueRank : UITabPopup
{
    public GameObject _listItemPrefab;
    public UIGrid _grid;
    public UILabel _rankLeftTime;

    RankSort rankSort;
    int initActiveCheckCount = 0;

    void OnShowDivisionLeague()
    {
        SetTab(0);
    }

    void OnShowSocialLeague()
    {
        SetTab(1);
    }

    void OnEnable()
    {
        _rankLeftTime.text = string.Format("{0}일 {1}시간 남음", MonoSingleton<DivisionLeagueManager>.instance.NextRankingRemainTime.Days, MonoSingleton<DivisionLeagueManager>.instance.NextRankingRemainTime.Hours);
    }

    public override void OnCancel()
    {
        UIPopupManager.instance.ClosePopup();
    }

    void OnDeleteRanking()
    {
        UIPopupManager.instance.ClosePopup();
    }
}
