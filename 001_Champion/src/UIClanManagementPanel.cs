/*
 * Hosts the clan management tabs and shows how many join requests are waiting. Backup saves the
 * current tab and ClanManager.saveMemberIndx. Restore reopens that tab and passes the saved member
 * index to tabs 1 and 2 through an Intent under "BEFORE_MEMBER".
 */
using static Assets.Scripts.Maldives_PH2.ClanService;
using Champion;
using Evdebex;
using Evdebex.Clan;
using System.Collections.Generic;
using UnityEngine;

public class UIClanManagementPanel : UIPanelActivity
{ 
    [SerializeField] private UITabPanelActivity tabPanelActivity;
    [SerializeField] private UILabelHelper _labelWaitUserCount;
    [SerializeField] private GameObject _objWaitUserCount;

    /// <summary>
    /// Member index forwarded to tabs 1 and 2; Restore sets it before switching tabs because the
    /// tab methods read it.
    /// </summary>
    private long _beforeMember = 0;

    private class BackupData : IBackup
    {
        public int tab;
        public long findMember;
    }

    public override IBackup Backup() {
        return new BackupData() {
            tab = tabPanelActivity.GetCurTabIdx(),
            findMember = MonoSingleton<ClanManager>.instance.saveMemberIndx
        };
    }

    public override void Restore(IBackup backup) {
        var data = backup as BackupData;
        if(data == null) {
            return;
        }

        _beforeMember = data.findMember;

        // Tab index 0, 1 and 2 open the info, wait and master tabs; any other value leaves the
        // current tab as it is.
        switch(data.tab) {
            case 0:
                OnInfoTab();
                break;
            case 1:
                OnWaitTab();
                break;
            case 2:
                OnMasterTab();
                break;
        }
    }

    public override void OnEnter()
    {
        base.OnEnter();

        // A fresh entry clears any remembered member, so no tab scrolls to an old one.
        MonoSingleton<ClanManager>.instance.saveMemberIndx = 0;
        _beforeMember = 0;
        OnInfoTab();

        // The count reads 0 until GetClanJoinRecvList returns and its callback passes the number
        // of pending requests.
        _labelWaitUserCount.DoRefresh(0);
        MonoSingleton<ClanManager>.instance.GetClanJoinRecvList(delegate (TelteRex.MaldivesResult result, List<ClanJoinHistoryInfo> joinList)
        {
            OnRefreshWaitUserCount(joinList.Count);
        });
    }

    public void OnRefreshWaitUserCount(int count)
    {
        _labelWaitUserCount.DoRefresh(count);

        // The badge is hidden when no request is waiting.
        _objWaitUserCount.SetActive(count > 0);
    }

    public void OnInfoTab()
    {
        if ( tabPanelActivity == null )
        {
            return;
        }

        tabPanelActivity.SetTab( 0 );
    }

    public void OnWaitTab()
    {
        if ( tabPanelActivity == null )
        {
            return;
        }
        Intent intent = new Intent();
        intent[ "BEFORE_MEMBER" ] = _beforeMember;
        tabPanelActivity.SetTabEnterRefresh( 1, intent );
    }

    public void OnMasterTab()
    {
        if ( tabPanelActivity == null )
        {
            return;
        }
        Intent intent = new Intent();
        intent[ "BEFORE_MEMBER" ] = _beforeMember;
        tabPanelActivity.SetTabEnterRefresh( 2, intent );
    }
}
