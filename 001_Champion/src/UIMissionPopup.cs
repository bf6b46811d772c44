/*
 * Tabbed mission popup. OnCreate picks a starting tab from the mission type, opens it and
 * refreshes the marks on the daily and other tabs. OnDaily, OnOther and OnSummary switch to tabs
 * 0, 1 and 2.
 */
using Evdebex.Achievement;

public class UIMissionPopup : UITabPopupActivity
{
    public override void OnCreate(Intent it)
    {
        int targetTab = DefaultTab;

        MissionType missionType = MissionType.Tutorial;
        
        // Without a current mission list, no tab is opened.
        if (MonoSingleton<AchievementManager>.instance.CurMissionList == null)
            return;

        if (missionType == MissionType.Total)
            targetTab = 1;
        else if (missionType == MissionType.Daily)
            targetTab = 0;
        else if (missionType == MissionType.Repeat)
            targetTab = 1;

        SetTab(targetTab, it);

        RefreshMarks();
    }

    public void RefreshMarks()
    {
        // Tabs 0 and 1 are cast to the daily and other tab types, so at least two tabs are needed.
        if (_tabs.Length < 2)
            return;

        (_tabs[0].TabPanel as MissionDailyTab).RefreshMarks();
        (_tabs[1].TabPanel as MissionOtherTab).RefreshMarks();
    }

    public override void OnClose()
    {
    }


    void OnDaily()
    {
        SetTab(0, null);
    }

    void OnOther()
    {
        SetTab(1, null);
    }
    
    void OnSummary()
    {
        SetTab(2, null);
    }
}
