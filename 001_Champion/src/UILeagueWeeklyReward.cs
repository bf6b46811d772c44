/*
 * Shows the reward for one league rank. Set spawns a reward icon under spawnTarget on first use,
 * keeps the box data of the first reward and passes the list to the icon. OnDetail opens the
 * reward box popup with the box's localized name, so it relies on Set having run with at least one
 * reward.
 */
using Evdebex.Rewards;
using Evdebex.Xml;
using Evdebex.Common;
using Evdebex.StringTable;
using Evdebex.Box;
using Champion.UI;

using UnityEngine;
using System.Collections.Generic;

public class UILeagueWeeklyReward : MonoBehaviour
{
    [SerializeField]
    //순위 보상 관련
    private Transform spawnTarget;

    [SerializeField]
    private GameObject spawnPrefab;

    public UILabelHelper rankingText;

    UICommonRewardIcon rewardItem;

    private BoxData boxData;

    public void Set(List<RewardItem> rewards)
    {
        if (rewardItem == null)
        {
            rewardItem = GameObjectUtils.AttatchObject<UICommonRewardIcon>(spawnTarget, spawnPrefab);

            if (rewardItem == null)
            {
                return;
            }
        }

        // Null or empty rewards keep the spawned icon but leave the shown rewards and the box data
        // as they were.
        if (rewards == null || rewards.Count == 0)
        {
            return;
        }

        boxData = BaseTable<int, BoxData, BoxContainer, BoxTable>.Instance.GetBoxData(rewards[0].ID);
        rewardItem.Init(rewards);
    }

    public void OnDetail()
    {
        string strKey = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(boxData.BoxName);
        UIPopupShortcut.ShowRewardBoxPopup(strKey, false, 0, boxData);
    }
}
