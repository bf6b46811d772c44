/*
 * Lists clan and weekly missions in a recycling scroll view, filtered by the tab chosen through
 * SetTab, and turns on badge marks for tabs that hold missions ready to complete. SetTab records
 * the mission type and toggles the linked tab buttons. RefreshUI then merges the clan and weekly
 * lists, filters them unless the type is Main, sorts the result, rebinds the scroll view and
 * recomputes the marks. A successful RequestComplete repeats RefreshUI. Leaving the panel resets
 * the selected index, so the next SetTab always refreshes.
 */
using Evdebex.Achievement;
using Evdebex.Clan;
using Evdebex.Xml;
using System;
using System.Collections.Generic;
using UnityEngine;
using TelteRex;

public class MissionOtherTab : UITabActivity
{
    // Serialized Field
    [SerializeField]
    private GameObject[] Marks;
    [SerializeField]
    private GameObject _mainTabMark;

    [SerializeField]
    private TabMenu[] _tabs;

    [SerializeField]
    private UIRecyclingScrollView _scrollview;

    // Variable
    private int _currentType;
    /// <summary>
    /// -1 means no tab is selected, so any index passed to SetTab differs from it.
    /// </summary>
    protected int curTabIdx = -1;

    private List<int> _curMissions = new List<int>();

    #region Overridable Methods
    public override void OnEnterPanel() 
    {
        _scrollview.gameObject.SetActive(true);
    }
    public override void OnLeavePanel()
    {
        curTabIdx = -1;
    }

    public override void OnClose() 
    {
    }
    #endregion

    public void SetTab(int index, int type) 
    {
        // Selecting the tab that is already current does nothing, not even a refresh.
        if (curTabIdx == index)
            return;

        // The type is stored before the loop. An index outside _tabs leaves curTabIdx unchanged
        // but still refreshes with the new type.
        _currentType = type;

        for (int i = 0; i < _tabs.Length; i++)
        {
            if (i == index)
            {
                curTabIdx = i;
                // Only tabs with IsTabLinked set have their checked state changed.
                if (_tabs[i].IsTabLinked)
                {
                    _tabs[i].TabChecked = true;
                }
            }
            else
            {
                if(_tabs[i].IsTabLinked)
                    _tabs[i].TabChecked = false;
            }
        }

        RefreshUI();
    }

    protected void RefreshUI()
    {
        var list = new List<int>();
        // The indexer expects both the Clan and Weekly keys to be present.
        list.AddRange(MonoSingleton<AchievementManager>.instance.CurMissionList[MissionType.Clan]);
        list.AddRange(MonoSingleton<AchievementManager>.instance.CurMissionList[MissionType.Weekly]);

        // Main shows the whole merged list. Any other type is passed as an int to FindMissions for
        // filtering.
        list = _currentType == (int)MissionTab.Main ? list : MonoSingleton<AchievementManager>.instance.FindMissions(list, _currentType);

        if (list.Count > 0)
        {
            // An empty result clears _curMissions, so the list view is emptied too.
            _curMissions = AchievementManager.SortMissionList(list);
        }
        else
        {
            _curMissions = list;
        }
        ShowMissionList();

        RefreshMarks();
    }

    protected void ShowMissionList()
    {
        // An empty list still reaches Initialization with zero rows, which clears the view. Only a
        // type of -1 skips the rebind.
        if (_curMissions == null || _currentType == -1)
            return;

        if (_scrollview != null)
        {
            _scrollview.Initialization(_curMissions.Count, OnScroll);
            _scrollview.ResetPosition();
        }
    }

    protected void OnScroll(UIRecyclingListItem item, int index)
    {
        // Guards against row indices at or beyond the current list length.
        if (_curMissions.Count <= index)
            return;

        var script = item.target.GetComponent<UIMissionListItem>();

        script.Init(_curMissions[index], OnMissionReward);
    }

    protected void OnMissionReward(int ID)
    {
        MonoSingleton<AchievementManager>.instance.RequestComplete(ID, (result, complete, rewards) =>
        {
            if (result.isSuccess)
            {
                RefreshUI();
            }
        });
    }

    public void RefreshMarks()
    {
        // Needs at least five marks. The loop below writes Marks[i - 1] for each MissionTab value
        // after the first.
        if (Marks.Length <= 4)
            return;

        bool isChecked = false;

        var _missions = new List<int>();
        _missions.AddRange(MonoSingleton<AchievementManager>.instance.CurMissionList[MissionType.Clan]);
        _missions.AddRange(MonoSingleton<AchievementManager>.instance.CurMissionList[MissionType.Weekly]);

        if (_missions == null || _missions.Count == 0)
        {
            Marks[0].SetActive(false);
            _mainTabMark.SetActive(false);
            return;
        }

        int enumCount = EnumUtil<MissionTab>.Instance.EnumCount;
        // Starts at 1 so each tab type i maps to Marks[i - 1]. Example: with five enum values, i
        // runs 1 to 4 and sets Marks[0] to Marks[3]. Marks[0] is overwritten again at the end.
        for (int i = 1; i < enumCount; i++)
        {
            var list = MonoSingleton<AchievementManager>.instance.FindMissions(_missions, i);

            // List.Find returns 0 (default int) when nothing matches, so a positive result means
            // the type has at least one completable mission.
            var buyInProgress = list.Find(id =>
            {
                var achievement = MonoSingleton<AchievementManager>.instance.GetAchievement(id);
                if (achievement == null || achievement.data == null)
                    return false;

                return achievement.canComplete;
            });

            if (Marks[i - 1] != null)
                Marks[i - 1].SetActive(buyInProgress > 0);

            if (buyInProgress > 0)
                isChecked = true;
        }

        // Weekly missions that can be completed also turn the combined mark on.
        if (MonoSingleton<AchievementManager>.instance.CurMissionList.ContainsKey(MissionType.Weekly))
        {
            var cashMissions = MonoSingleton<AchievementManager>.instance.CurMissionList[MissionType.Weekly];

            var cashMissionsInProgress = cashMissions.FindAll(id =>
            {
                var achievement = MonoSingleton<AchievementManager>.instance.GetAchievement(id);
                if (achievement == null || achievement.data == null)
                    return false;

                return achievement.canComplete;
            });


            if (cashMissionsInProgress == null || cashMissionsInProgress.Count > 0)
                isChecked = true;
        }

        // Marks[0] and the main tab mark both show whether any checked group has a completable
        // mission.
        Marks[0].SetActive(isChecked);
        _mainTabMark.SetActive(isChecked);
    }
}
