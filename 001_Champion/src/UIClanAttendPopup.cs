/*
 * Fills the clan attendance popup for the current clan level. It fetches a sorted list that maps
 * attendance counts to reward lists and adds one UIClanAttendListItem per entry to the table in
 * ascending key order. The table is repositioned once at the end. With no clan info nothing is
 * built.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Evdebex;
using Evdebex.Rewards;
using Evdebex.Xml;
using Evdebex.Clan;
using Evdebex.StringTable;

/// <summary>
/// 클랜 출석 Popup
/// </summary>
public class UIClanAttendPopup: UIPopupActivity
{
    [SerializeField]
    private UIScrollView scrollView;
    [SerializeField]
    private UITable table;

	public override void OnCreate(Intent it)
	{
        if (MonoSingleton<ClanManager>.instance.clanInfo == null)
            return;

        SortedList<int, List<RewardItem>> dic = ClanAttendRewardTable.Instance.GetRewardItems((int)MonoSingleton<ClanManager>.instance.clanInfo.Level);

        // Row position passed to each row, which uses it to pick its alternating background.
        int index = 0;
        foreach (KeyValuePair<int, List<RewardItem>> pair in dic)
        {
            UIClanAttendListItem clanAttendListItem = GameObjectUtils.AttatchObject<UIClanAttendListItem>(table.transform, Constants.instance.GetPrefabPath(eUISourceType.LISTITEM, "ClanAttendListItem"));
            OnRefreshAttendText(ref clanAttendListItem, pair.Key, pair.Value, index++);
        }

        // Called after every row is attached, so layout runs once over the full set.
        table.Reposition();
    }

    /// <summary>
    /// Picks the row label from the attendance count key. Counts up to 10 use a per-count key, e.g.
    /// 7 gives "Popup_ClanAttendList_7P". Counts from 11 to 20 all share the 20P key. Above 20 the
    /// key depends on clan level: level 5 or less uses LowLv, 6 to 9 uses MidLv, and 10 up uses
    /// MaxLv, e.g. key 30 at level 7 gives MidLv_30P.
    /// </summary>
    private void OnRefreshAttendText(ref UIClanAttendListItem listItem, int person, List<RewardItem> items, int index)
    {
        if (person <= 10)
        {
            listItem.Initialization(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(string.Format("Popup_ClanAttendList_{0}P", person)), items, index);
        }
        else if (person <= 20)
        {
            listItem.Initialization(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_ClanAttendList_20P"), items, index);
        }
        else
        {
            if (MonoSingleton<ClanManager>.instance.clanInfo.Level <= 5)
                listItem.Initialization(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_ClanAttendList_LowLv_30P"), items, index);
            else if (MonoSingleton<ClanManager>.instance.clanInfo.Level <= 9)
                listItem.Initialization(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_ClanAttendList_MidLv_30P"), items, index);
            else
                listItem.Initialization(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_ClanAttendList_MaxLv_30P"), items, index);
        }
    }

    /// <summary>
    /// eRewardType에 해당하는 value 값 획득
    /// </summary>
    private int GetRewardValueByType(string rewardType, List<RewardItem> items)
    {
         RewardItem reward = items.Find(x => x.TYPE == rewardType);
         return reward != null ? reward.VALUE : 0;
    }

    public override void OnClose()
    {

    }

}
