/*
 * Shows the daily missions from the achievement manager in a recycling scroll view and rebuilds
 * the list after a reward is claimed. OnEnterPanel caches the daily list, sets the notice text and
 * calls RefreshUI. RefreshUI sorts the cached list and rebinds the scroll view. A successful
 * reward request runs RefreshUI again.
 */
using Evdebex.Achievement;
using Evdebex.Clan;
using Evdebex.Xml;
using Evdebex.StringTable;
using System;
using System.Collections.Generic;
using UnityEngine;
using TelteRex;
using Evdebex.GameItem;
using Evdebex.DailyMission;

public class MissionDailyTab : UITabActivity
{
    // Serialized Field
    [SerializeField]
    private GameObject _mark;

    [SerializeField]
    private UIRecyclingScrollView _scrollview;

    [SerializeField]
    private UILabel _warringText;

    // Variable
    private List<int> _missions;

    // Methods
    public override void OnEnterPanel() 
    {
        // With no Daily entry, the scroll view is not activated and no list is shown.
        if (!MonoSingleton<AchievementManager>.instance.CurMissionList.ContainsKey(MissionType.Daily))
            return;

        if (_missions == null)
        {
            // Read only while the field is null. Later entries reuse the cached list, which
            // RefreshUI replaces with its sorted result.
            _missions = MonoSingleton<AchievementManager>.instance.CurMissionList[MissionType.Daily];
        }
        _scrollview.gameObject.SetActive(true);

        _warringText.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_MissionGuide_Daily_Notice");
        RefreshUI();
    }

    public override void OnLeavePanel() { }
    public override void OnClose() { }

    protected void RefreshUI() 
    {
        if (_missions.Count > 0)
        {
            // The field is replaced with the value SortMissionList returns, so rows bind in sorted
            // order.
            _missions = AchievementManager.SortMissionList(_missions);
        }
        ShowMissionList();

        RefreshMarks();
    }

    protected void ShowMissionList() 
    {
        if (_missions == null || _missions.Count == 0)
            return;

        if (_scrollview != null)
        {
            _scrollview.Initialization(_missions.Count, OnScroll);
            // Every refresh, including the one after a reward, scrolls back to the start.
            _scrollview.ResetPosition();
        }
    }

    protected void OnScroll(UIRecyclingListItem item, int index)
    {
        var script = item.target.GetComponent<UIMissionListItem>();

        // The row index reads straight into _missions, which holds exactly the count passed to
        // Initialization.
        script.Init(_missions[index], OnMissionReward);
    }

    protected void OnMissionReward(int ID)
    {
        // Sends a single-ID array. Only a successful result re-sorts and rebinds the list. A
        // failure leaves it as it was.
        AchievementManager.RequestMissionRewarded(new int[] { ID }, (result, status) =>
        {
            if (result.isSuccess)
            {
                RefreshUI();
            }
        });
    }

    public void RefreshMarks()
    {
        if (!MonoSingleton<AchievementManager>.instance.CurMissionList.ContainsKey(MissionType.Daily))
            return;

        // Only loads the cached daily list while it is still null. It changes no object.
        if (_missions == null)
        {
            _missions = MonoSingleton<AchievementManager>.instance.CurMissionList[MissionType.Daily];
        }
    }
}
