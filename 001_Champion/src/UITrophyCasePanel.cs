/*
 * Refreshes every trophy list item on entry. When the game manager context names an achievement
 * found in the table, it opens that achievement's popup in the first list item whose tab matches.
 */
using Evdebex.Achievement;
using Evdebex.Xml;
using UnityEngine;

public class UITrophyCasePanel : UIPanelActivity 
{
    [SerializeField] private GameObject _trophyListRoot;

    public override void OnEnter()
    {
        RefreshList();

        AchievementData achieveData = null;
        var context = MonoSingleton<GameManager>.instance.GetContext();
        if(context != null && context.Contains("AchievementId"))
        {
            int achievementId = context.GetValue<int>("AchievementId");
            achieveData = AchievementTable.Instance.Get(achievementId);
        }

        if(achieveData != null)
        {
            foreach(var slot in _trophyListRoot.GetComponentsInChildren<UITrophyCaseListItem>())
            {
                if(slot.tabs == achieveData.Tab)
                {
                    slot.OnPopup(achieveData.AchievementID);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// GetComponentsInChildren without includeInactive returns only active items, so hidden list
    /// items are not refreshed.
    /// </summary>
    public void RefreshList()
    {
        foreach(var slot in _trophyListRoot.GetComponentsInChildren<UITrophyCaseListItem>())
        {
            slot.Refresh();
        }
    }
}
