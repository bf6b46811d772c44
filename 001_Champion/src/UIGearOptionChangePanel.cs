/*
 * Hosts two tabs for changing a gear item's options. The gear comes from SetGearItem or from
 * "TARGET_GEAR" in the game context at entry, and each tab handler passes this panel and that gear
 * to the tab panel. Backup saves the current tab index, and Restore reopens the matching tab.
 */
using Champion;
using Evdebex;
using Evdebex.GameItem;
using Evdebex.UserData;
using System;
using UnityEngine;

public class UIGearOptionChangePanel : UIPanelActivity
{
    //
    // Fields
    //
    [SerializeField]
    private UITabPanelActivity _optionChangeTabPanel;

    private GearItem _gearItem = null;

    //
    // Nested Types
    //
    private class BackupData : Champion.IBackup
    {
        public int tab;
    }

    //
    // Methods
    //
    public void SetGearItem(GearItem gItem)
    {
        _gearItem = gItem;
    }

    public override void OnEnter()
    {
        base.OnEnter();

        Intent context = MonoSingleton<GameManager>.instance.GetContext();
        if (context != null)
        {
            if (context.Contains("TARGET_GEAR"))
            {
                // A gear in the context replaces any item set earlier through SetGearItem.
                _gearItem = context.GetValue<Evdebex.GameItem.GearItem>("TARGET_GEAR");
            }
        }

        OnOptionTab();
    }

    public override void OnExit()
    {
        base.OnExit();
        GameItemManager.instance.UpdateSlot();
    }

    public void OnOptionTab()
    {
        if (_optionChangeTabPanel == null)
        {
            return;
        }
        Intent intent = new Intent();

        intent["PARENT"] = this;
        intent["GEAR_ITEM"] = _gearItem;
        // Tab 0 is the option tab and tab 1 the option value tab; both receive this panel as
        // PARENT along with the current gear.
        _optionChangeTabPanel.SetTabEnterRefresh(0, intent);
    }

    public void OnOptionValueTab()
    {
        if (_optionChangeTabPanel == null)
        {
            return;
        }
        Intent intent = new Intent();
        intent["PARENT"] = this;
        intent["GEAR_ITEM"] = _gearItem;
        _optionChangeTabPanel.SetTabEnterRefresh(1, intent);
    }

    public override Champion.IBackup Backup()
    {
        UIGearOptionChangePanel.BackupData backupData = new UIGearOptionChangePanel.BackupData();
        backupData.tab = _optionChangeTabPanel.GetCurTabIdx();
        return backupData;
    }

    public override void Restore(Champion.IBackup backup)
    {
        UIGearOptionChangePanel.BackupData backupData = backup as UIGearOptionChangePanel.BackupData;
        if (backupData == null)
        {
            return;
        }

        // Any saved index other than 0 reopens the option value tab.
        if (backupData.tab == 0)
        {
            this.OnOptionTab();
        }
        else
        {
            this.OnOptionValueTab();
        }
    }
}
