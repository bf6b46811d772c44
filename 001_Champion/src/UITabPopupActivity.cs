/*
 * Runs a popup as a set of tabs, each binding an optional button, a panel and a label, with at
 * most one panel shown at a time and tracked by curTabIdx, where -1 means none. OnCreate clamps
 * the configured default tab and opens it through SetTab, or hides every panel when the default is
 * below -1. SetTab first leaves the current panel, by calling OnLeavePanel, hiding it and clearing
 * its parcel. It then activates the chosen one, passes it the Intent and calls OnEnterPanel.
 * OnClose forwards to the current panel by SendMessage.
 */
using UnityEngine;
using Evdebex.StringTable;


[System.Serializable]
public class TabMenu
{
    [SerializeField]
    string _tabName;       // 탭 이름=> 디버깅용

    [SerializeField]
    UITabButton _tabButton; // 탭 버튼 UITabButton(연결 안되는 경우도 있음)

    [SerializeField]
    UITabActivity _tabPanel; // 탭 패널 UITabActivity(default는 active:false, 패널 전환시 true)

    [SerializeField]
    UILabel _tabNameLabel; // 탭 버튼 안의 Label(ON/OFF 될 때 다른 색깔로 바꾸기 위함)

    [SerializeField]
    string _tabOnStringColorID;  // String ColorID SET(Fail시 Default color)

    [SerializeField]
    string _tabOffStringColorID; // String ColorID SET(Fail시 Default color)

    [SerializeField]
    string _tabNameStringID; // 탭 이름 String ID

    /// <summary>
    /// Reading this is false when no button is linked. Setting it also redraws the label: with a
    /// color string ID for the new state, the localized tab name is passed through
    /// StringTable.Format under that ID; without one, the plain name is shown.
    /// </summary>
    public bool TabChecked
    {
        get
        {
            if (_tabButton == null) return false;
            return _tabButton.isChecked;
        }
        set
        {
            if (_tabButton != null)
                _tabButton.isChecked = value;

            if (_tabNameLabel != null)
            {
                string strColorID = value ? _tabOnStringColorID : _tabOffStringColorID;
                if( string.IsNullOrEmpty(strColorID) )
                    _tabNameLabel.text = StringTable.Instance.GetItem( _tabNameStringID );
                else
                    _tabNameLabel.text = StringTable.Instance.Format(strColorID, StringTable.Instance.GetItem( _tabNameStringID ) );
            }
        }
    }

    public bool IsTabLinked
    {
        get
        {
            if (_tabButton == null) return false;
            return true;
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

public class UITabPopupActivity : UIPopupActivity
{
    [SerializeField]
    protected TabMenu[] _tabs;     // Tab배열

    [SerializeField]
    int _defaultTab;        // 기본 설정 Tab

    /// <summary>
    /// Starts at -1 so that no panel is left on the first SetTab.
    /// </summary>
    protected int	curTabIdx = -1;
	
	protected TabMenu currentTab
	{
		get
		{
			return _tabs[curTabIdx];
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
            return _tabs != null ? _tabs.Length : 0; 
        }
    }

    public override void OnCreate(Intent it)
    {
        // A default past the last index falls back to 0; for example, with 3 tabs a default of 5
        // exceeds 2.
        if( _tabs.Length-1 < _defaultTab )
            _defaultTab = 0;
        
        // A default of exactly -1 reaches SetTab(-1), which returns at once because curTabIdx is
        // already -1, so no panel is toggled.
        if ( DefaultTab < -1 )
        {
            foreach (TabMenu tab in  _tabs)
            {
                if (tab.TabPanel == null) continue;
                tab.TabPanel.gameObject.SetActive(false);
            }
        }
        else
        {
            SetTab(DefaultTab);
        }
    }

    public override void OnClose()
    {
        // curTabIdx is checked first because currentTab indexes _tabs and would throw at -1.
        if (curTabIdx < 0 || currentTab == null || currentTab.TabPanel == null) return;
        currentTab.TabPanel.SendMessage("OnClose");
    }

    public virtual void SetTab(int index, Intent it = null)
    {
		// Choosing the current tab again does nothing, so enter and leave are not run twice.
		if (curTabIdx == index)
		{
			return;
		}
        if ( curTabIdx >= 0 )
        {
            _tabs[curTabIdx].TabPanel.OnLeavePanel();
            _tabs[curTabIdx].TabPanel.gameObject.SetActive(false);
            _tabs[curTabIdx].TabPanel.SetParcel(null);
        }

        for (int idx = 0; idx < _tabs.Length; ++idx)
        {
            if (idx == index )
            {
                curTabIdx = idx;
				if (_tabs[idx].IsTabLinked)
				{
					_tabs[idx].TabChecked = true;
				}
				// The panel is activated before it gets the Intent and OnEnterPanel, so its enter
				// logic runs on an active object.
				_tabs[idx].TabPanel.gameObject.SetActive(true);
                _tabs[idx].TabPanel.SetParcel(it);
				_tabs[idx].TabPanel.OnEnterPanel();
            }
            else
            {
                // Only linked tabs are unchecked and hidden here; an unlinked panel is hidden only
                // when it is left as the current tab.
                if (_tabs[idx].IsTabLinked)
                {
                    _tabs[idx].TabChecked = false;
                    _tabs[idx].TabPanel.gameObject.SetActive(false);
                }
            }
        }
    }
}
