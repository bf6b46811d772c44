/*
 * Hosts a set of tabs, each pairing a button with a UITabActivity page, and keeps at most one page
 * active. curTabIdx tracks the selected tab, with null meaning none. SetTab leaves the previous
 * page and hides and unchecks everything. It then checks and shows the new tab and hands its page
 * the intent before OnEnterPanel. OnEnter hides all tabs; OnExit leaves and closes the current
 * page and clears the selection.
 */
using System;
using Evdebex;
using UnityEngine;

public class UITabPanelActivity : UIPanelActivity
{
    /// <summary>
    /// Serializable so the tab list can be filled in the inspector; AddTabMenu builds the same
    /// pairs at runtime.
    /// </summary>
    [Serializable]
    protected class TabMenu
    {
        [SerializeField]
        private string _tabName;

        [SerializeField]
        private UITabButton _tabButton;

        [SerializeField]
        private UITabActivity _tabPanel;

        public TabMenu(string name, UITabButton button, UITabActivity panel)
        {
            _tabName = name;
            _tabButton = button;
            _tabPanel = panel;
        }

        public UITabButton TabButton
        {
            get
            {
                return _tabButton;
            }
        }

        public UITabActivity TabPanel
        {
            get
            {
                return _tabPanel;
            }
        }
    }

    [SerializeField]
    private TabMenu[] _tabs;

    [SerializeField]
    private int _defaultTab;

    /// <summary>
    /// Null until a tab is selected, and null again after OnExit or ClearTabMenu. An out-of-range
    /// index can also be stored, and then currentTab is null.
    /// </summary>
    protected int? curTabIdx;

    public int GetCurTabIdx()
    {
        // Reading Value on a null index throws InvalidOperationException, so a tab must be
        // selected first.
        return curTabIdx.Value;
    }

    protected TabMenu currentTab
    {
        get
        {
            if (curTabIdx.HasValue == false)
            {
                return null;
            }

            return GetTab(curTabIdx.Value);
        }
    }

    protected int DefaultTab
    {
        get
        {
            return _defaultTab;
        }

        set
        {
            _defaultTab = value;
        }
    }

    protected int tabCount
    {
        get
        {
            return (_tabs != null ? _tabs.Length : 0);
        }
    }

    protected TabMenu GetTab(int index)
    {
        if (_tabs == null || index < 0 || index >= _tabs.Length)
        {
            return null;
        }

        return _tabs[index];
    }

    public override void OnEnter()
    {
        base.OnEnter();
        HideTabs();
    }

    public override void OnExit()
    {
        base.OnExit();

        if (currentTab != null)
        {
            currentTab.TabPanel.OnLeavePanel();
            currentTab.TabPanel.OnClose();
        }

        curTabIdx = null;
    }

    public virtual void SelectDefaultTab()
    {
        // Clamps into range, e.g. default 5 with 3 tabs selects tab 2. With no tabs Mathf.Clamp
        // returns -1, which GetTab rejects, so nothing is shown.
        DefaultTab = Mathf.Clamp(DefaultTab, 0, tabCount - 1);
        SetTab(DefaultTab);
    }

    /// <summary>
    /// This only unchecks buttons and deactivates pages. It does not call OnLeavePanel, so callers
    /// leave the current page themselves.
    /// </summary>
    protected void HideTabs()
    {
        for (int i = 0; i < tabCount; i++)
        {
            SetTabButton(i, false);
            SetTabPanel(i, false);
        }
    }

    protected void AllLeavePanel()
    {
        if (_tabs == null)
        {
            return;
        }

        // Leaves every page, not only the current one, and does not reset curTabIdx.
        for (int i = 0; i < _tabs.Length; i++)
        {
            _tabs[i].TabPanel.OnLeavePanel();
            _tabs[i].TabPanel.gameObject.SetActive(false);
            _tabs[i].TabPanel.SetParcel(null);
        }
    }

    public override void Refresh()
    {

    }

    public void SetTab(int index, Intent it = null)
    {
        // Selecting the current tab again does nothing; SetTabEnterRefresh is the variant without
        // this check.
        if (curTabIdx.HasValue && curTabIdx.Value == index)
        {
            return;
        }

        // newTabMenu captures the tab selected before the switch, so it can still be left after
        // curTabIdx moves.
        TabMenu newTabMenu = currentTab;

        curTabIdx = index;

        if (newTabMenu != null)
        {
            newTabMenu.TabPanel.OnLeavePanel();
            newTabMenu.TabPanel.gameObject.SetActive(false);
            newTabMenu.TabPanel.SetParcel(null);
        }

        HideTabs();

        if (currentTab != null)
        {
            // The button is shown first, which repositions the grid if it was hidden; then it is
            // checked and its page activated.
            ShowTabButton(index, true);
            SetTabButton(curTabIdx.Value, true);
            SetTabPanel(curTabIdx.Value, true);

            // The parcel must be set before OnEnterPanel, since pages read it there.
            currentTab.TabPanel.SetParcel(it);
            currentTab.TabPanel.OnEnterPanel();
        }
    }

    public void SetTabEnterRefresh(int index, Intent it = null)
    {
        // Same sequence as SetTab without the same-index check, so passing the current index
        // leaves and re-enters that page with the new intent.
        TabMenu newTabMenu = currentTab;

        curTabIdx = index;

        if (newTabMenu != null)
        {
            newTabMenu.TabPanel.OnLeavePanel();
            newTabMenu.TabPanel.gameObject.SetActive(false);
            newTabMenu.TabPanel.SetParcel(null);
        }

        HideTabs();

        if (currentTab != null)
        {
            ShowTabButton(index, true);
            SetTabButton(curTabIdx.Value, true);
            SetTabPanel(curTabIdx.Value, true);

            currentTab.TabPanel.SetParcel(it);
            currentTab.TabPanel.OnEnterPanel();
        }
    }

    public void SetTab(UITabButton tabButton, Intent it = null)
    {
        // The first tab whose button matches is selected; an unknown button changes nothing.
        for (int i = 0; i < _tabs.Length; i++)
        {
            if (_tabs[i].TabButton == tabButton)
            {
                SetTab(i, it);
                break;
            }
        }
    }

    protected void SetTabButton(int index, bool selected)
    {
        TabMenu tabMenu = GetTab(index);
        if (tabMenu == null || tabMenu.TabButton == null)
        {
            return;
        }

        tabMenu.TabButton.isChecked = selected;
    }

    protected void SetTabPanel(int index, bool selected)
    {
        TabMenu tabMenu = GetTab(index);
        if (tabMenu == null || tabMenu.TabPanel == null)
        {
            return;
        }

        tabMenu.TabPanel.gameObject.SetActive(selected);
    }

    [SerializeField]
    private UIGrid tabGrid;

    public void ShowTabButton(int index, bool show)
    {
        TabMenu tabMenu = GetTab(index);
        if (tabMenu == null || tabMenu.TabButton == null)
        {
            return;
        }

        GameObject tabButtonObj = tabMenu.TabButton.gameObject;
        // Returning early when visibility is unchanged avoids repositioning the grid for nothing.
        if (tabButtonObj.activeSelf == show)
        {
            return;
        }

        tabButtonObj.SetActive(show);
        RepostionTabButtons();
    }

    public bool GetShowTabButton(int index)
    {
        TabMenu tabMenu = GetTab(index);
        if (tabMenu == null || tabMenu.TabButton == null)
        {
            return false;
        }

        return tabMenu.TabButton.gameObject.activeSelf;
    }

    protected void RepostionTabButtons()
    {
        if (tabGrid == null)
        {
            return;
        }

        tabGrid.Reposition();
    }

    protected void AddTabMenu(TabMenu tabMenu)
    {
        // Arrays are fixed size, so the tabs are copied into a list, the new tab is appended, and
        // the result becomes a new array.
        var tabs = new System.Collections.Generic.List<TabMenu>();
        tabs.AddRange(_tabs);
        tabs.Add(tabMenu);

        _tabs = tabs.ToArray();

        if (tabGrid != null)
        {
            tabMenu.TabButton.transform.SetParent(tabGrid.transform);
            RepostionTabButtons();
        }
    }

    public void AddTabMenu(string tabName, UITabButton tabButton, UITabActivity tabPanel)
    {
        TabMenu tabMenu = new TabMenu(tabName, tabButton, tabPanel);

        AddTabMenu(tabMenu);
    }

    public void ClearTabMenu()
    {
        // An empty array rather than null keeps tabCount and GetTab working.
        _tabs = new TabMenu[0];
        curTabIdx = null;
    }
}
