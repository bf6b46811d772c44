using System;
using UnityEngine;

/// <summary>
/// A popup of tabs: one page (UITabPanel) shows at a time, its button checked. It opens on
/// DefaultTab; SetTab changes page, handing the new one an Intent.
/// </summary>
public class UITabPopup : UIPopupActivity
{
	[Serializable]
	public class Tab
	{
		[SerializeField]
		UITabButton _tabButton;

		[SerializeField]
		UITabPanel _tabPanel;

		public UITabButton TabButton { get { return _tabButton; } }

		public UITabPanel TabPanel { get { return _tabPanel; } }
	}

	[SerializeField]
	protected Tab[] _tabs = new Tab[0];

	[SerializeField]
	int _defaultTab;

	/// <summary>-1 until a tab is chosen.</summary>
	protected int curTabIdx = -1;

	protected Tab currentTab { get { return curTabIdx >= 0 && curTabIdx < _tabs.Length ? _tabs[curTabIdx] : null; } }

	protected int DefaultTab
	{
		get { return _defaultTab; }
		set { _defaultTab = value; }
	}

	/// <summary>Hides every page, then opens the default tab (the first when out of range) with the popup's Intent.</summary>
	public override void OnCreate(Intent it)
	{
		foreach (Tab tab in _tabs)
			if (tab.TabPanel != null)
				tab.TabPanel.gameObject.SetActive(false);
		if (_tabs.Length > 0)
			SetTab(_defaultTab >= 0 && _defaultTab < _tabs.Length ? _defaultTab : 0, it);
	}

	public virtual void SetTab(int index, Intent it = null)
	{
		if (index == curTabIdx || index < 0 || index >= _tabs.Length)
			return;
		Tab prev = currentTab;
		if (prev != null && prev.TabPanel != null)
			prev.TabPanel.Leave();
		curTabIdx = index;
		for (int i = 0; i < _tabs.Length; ++i)
			if (_tabs[i].TabButton != null)
				_tabs[i].TabButton.isChecked = i == index;
		if (currentTab.TabPanel != null)
			currentTab.TabPanel.Enter(it ?? new Intent());
	}

	public override void OnClose()
	{
		if (currentTab != null && currentTab.TabPanel != null)
			currentTab.TabPanel.Close();
	}

	/// <summary>Keeps the open tab ("TAB").</summary>
	public override Intent Backup()
	{
		Intent it = new Intent();
		it["TAB"] = curTabIdx;
		return it;
	}
}
