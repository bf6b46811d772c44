/*
 * Fills the clan war battle log from ClanManager's clanWarBattleLogList through a recycling scroll
 * view, which calls back with each item and its index. The no-record object is shown when that
 * list is null or empty.
 */
using UnityEngine;
using Evdebex.Clan;

/// <summary>
/// 클랜 - 전장 - 배틀 로그 패널
/// </summary>
public class UIClanBattleLogPanel : MonoBehaviour
{
    [SerializeField]
    private UIRecyclingScrollView scrollView;

    [SerializeField]
    private GameObject noRecordDescObj;

    public void RefreshBattleLogList()
    {
        if (ClanManager.instance.clanWarBattleLogList == null)
        {
            // A null list clears any rows left from an earlier fill before the empty notice is
            // shown.
            scrollView.RemoveAll();

            if (noRecordDescObj != null)
            {
                noRecordDescObj.SetActive(true);
            }

            return;
        }

        if (noRecordDescObj != null)
        {
            noRecordDescObj.SetActive((ClanManager.instance.clanWarBattleLogList.Count > 0) == false);
        }

        scrollView.Initialization(ClanManager.instance.clanWarBattleLogList.Count, (item, index) =>
        {
            UIBattleLogListItem battleLogItem = item.GetComponent<UIBattleLogListItem>();

            if (battleLogItem != null)
            {
                battleLogItem.Initalization(ClanManager.instance.clanWarBattleLogList[index]);
            }
        });
    }

    void OnDisable()
    {
        gameObject.SetActive(false);

    }

    public void OnCloseClick()
    {
        gameObject.SetActive(false);
    }
}
