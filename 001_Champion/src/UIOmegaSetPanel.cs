/*
 * Lists every gear set in a recycling scroll view with OmegaSetListItem rows, and handles
 * equipping a set and opening its detail popup. When the panel is entered, it scrolls to a set
 * taken from backup data or from the context's "SEASON_SET" value, and in the second case it also
 * opens the popup. The popup gets a callback that records the shown set in backupData, which
 * Backup returns and Restore uses to open the popup again.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Champion;
using Evdebex.GearSet;
using Evdebex.Xml;
using TelteRex;
using Champion.UI.Gear;
using UnityEngine;

public class UIOmegaSetPanel : UIPanelActivity
{
    [SerializeField] private UIRecyclingScrollView scrollView;

    private List<GearSetData> gearSets;
    private BackupData backupData;

    public override void OnEnter()
    {
        base.OnEnter();

        // The sorted set list is loaded once and then kept for later entries.
        if (gearSets == null)
        {
            gearSets = GearSetTable.Instance.GetSortedGearSetDatas();
        }

        // There is one row more than there are sets, and OnScrolling turns that last row into a
        // dummy. For example, 5 sets give 6 rows, and index 5 is the dummy.
        scrollView.Initialization(gearSets.Count + 1, OnScrolling);

        if (backupData != null)
        {
            int scrollIndex = gearSets.FindIndex(data => data.ID == backupData.setId);
            scrollView.AutoScroll(scrollIndex, 3f);
        }
        else
        {
            Intent intent = GameManager.instance.GetContext();
            if (intent != null && intent.Contains("SEASON_SET"))
            {
                // The context value is a set id; its row index is looked up for the scroll and the
                // id is passed to the popup.
                int setId = (int)intent["SEASON_SET"];
                int scrollIndex = gearSets.FindIndex(data => data.ID == setId);
                scrollView.AutoScroll(scrollIndex, 3f);
                OnOpenGearSetPopup(setId);
            }
            else
            {
                scrollView.ResetPosition();
            }
        }

        // Backup data is used only once; without this line a later entry would scroll back to the
        // same set.
        backupData = null;
    }

    public override void OnExit()
    {
        base.OnExit();
    }

    private void OnScrolling(UIRecyclingListItem item, int index)
    {
        OmegaSetListItem listItem = item.GetComponent<OmegaSetListItem>();
        if (listItem == null)
        {
            return;
        }

        // Any index past the last set gets a dummy row.
        if (gearSets.Count <= index)
        {
            listItem.InitDummy();
        }
        else
        {
            listItem.Init(gearSets[index].ID, OnEquipOmegaSet, OnOpenGearSetPopup);
        }
    }

    private void RefreshListItem()
    {
        foreach (var item in scrollView.Items)
        {
            OmegaSetListItem listItem = item.GetComponent<OmegaSetListItem>();
            if (listItem == null)
            {
                continue;
            }

            listItem.RefreshUI();
        }
    }

    private void OnEquipOmegaSet(int setId)
    {
        // After the selection call finishes, all visible rows are refreshed so each row's equip
        // toggle matches the new set; the result is not read.
        GameItemService.SelectOmegaSet(setId,
            result => { RefreshListItem(); });
    }

    private void OnOpenGearSetPopup(int setId)
    {
        Intent intent = UIGearSetDetailPopup.CreateContext(setId, OnBackupGearSetDetailPopup);
        UIPopupUtil.ShowPopup("OmegaTipPopup", intent, true);
    }

    public override IBackup Backup()
    {
        return backupData;
    }

    /// <summary>
    /// Called from the detail popup, it records which set was shown so the popup can open again on
    /// restore and OnEnter can scroll to that set.
    /// </summary>
    public void OnBackupGearSetDetailPopup(int setId)
    {
        if (backupData == null)
        {
            backupData = new BackupData();
        }
        backupData.showPopup = true;
        backupData.setId = setId;
    }

    public override void Restore(IBackup backup)
    {
        if (backup == null)
        {
            return;
        }

        BackupData omegaBackup = backup as BackupData;
        // The popup is opened again only if the backup says it was showing.
        if (omegaBackup.showPopup)
        {
            OnOpenGearSetPopup(omegaBackup.setId);
        }

        TimeEx.Reset();
    }

    private class BackupData : IBackup
    {
        public bool showPopup = false;
        public int setId;
    }
}
