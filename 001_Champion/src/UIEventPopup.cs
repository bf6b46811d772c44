/*
 * Builds the event popup's tabs from the event manager's list and switches between them.
 * EventListTabSetData clones a tab button and a type-specific panel for each GameEvent and stores
 * them in dicTabEvents under the event's list position. EventTabInit then hands each panel an
 * Intent built for its type and calls init. OnEventTab marks the chosen tab and recolours every
 * tab label. OnCreate runs these three in that order, and OnCancel clears and nulls dicTabEvents,
 * so no tab switching may follow it.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Evdebex.Event;
using Evdebex.Xml;

public class UIEventPopup : UIPopupActivity
{
    [SerializeField]
    private UITabPanelActivity tabPanelActivity;

    /// <summary>
    /// Keys are list positions 0 to n-1, which OnEventTab's loop relies on when it indexes by i.
    /// </summary>
    Dictionary<int, EventData> dicTabEvents = new Dictionary<int, EventData>(); 
    /// <summary>
    /// Filled by addTabName; a second Add with a key already present throws ArgumentException.
    /// </summary>
    Dictionary<string, string> dicTabString = new Dictionary<string, string>();
    

    /// <summary>
    /// A struct, so lookups return copies. Its button and panel fields are references, though, so
    /// changing a button's text through a copy still changes the shared button.
    /// </summary>
    protected struct EventData
    {
        public UITabButton tabButtons;
        public UITabActivity tabPanel;
        public string stabName;
        public GameEvent kGameEventData;
        public eGameEventType tabType;

    }

    UITabActivity currentTab;

    public override void OnCreate(Intent it)
    {
        // Stays 0 when the intent has no "ITEMS" entry, which selects the first tab. A value that
        // is not a key in dicTabEvents throws KeyNotFoundException in OnEventTab.
        int itemId = 0;

        EventListTabSetData(tabPanelActivity, MonoSingleton<EventManager>.instance.leventData);
        
        EventTabInit();

        if (it.Contains("ITEMS"))
            itemId = it.GetValue<int>("ITEMS");

        OnEventTab(itemId);
        

    }

    public override void OnCancel() {
        base.OnCancel();

        dicTabEvents.Clear();
        dicTabEvents = null;
    }

    public override void OnClose()
    {
    }

    public void OnEventTab(int nEventuid)
    {
        UITabActivity prevTab = currentTab;
        currentTab = dicTabEvents[nEventuid].tabPanel;

        tabPanelActivity.SetTab(dicTabEvents[nEventuid].tabButtons, null);

        for (int i = 0; i < dicTabEvents.Count; i++)
        {

            string sEventType = getEventType(dicTabEvents[i].kGameEventData);

            // A string-table result of "[ERROR]" is treated as a missing entry, so the raw event
            // title is shown instead. Otherwise the localized text is used.
            string sStringType = Evdebex.StringTable.StringTable.Instance.GetItem(sEventType).Equals("[ERROR]") ? sEventType : Evdebex.StringTable.StringTable.Instance.GetItem(sEventType);

            if (i == nEventuid)
            {
                // Only the first text of each button is rewritten: the On format for the selected
                // index and the Off format for all others.
                dicTabEvents[i].tabButtons._buttonText[0].text = Evdebex.StringTable.StringTable.Instance.Format("EventPopup_Tab_Color_On", sStringType);
            }
            else
            {
                dicTabEvents[i].tabButtons._buttonText[0].text = Evdebex.StringTable.StringTable.Instance.Format("EventPopup_Tab_Color_Off", sStringType);
            }
        }
    }
    private void EventListTabSetData(UITabPanelActivity TabComponent,List<GameEvent> lEventList)
    {
        GameObject _tabButtons = ResourceManager.LoadPrefab(MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.UIITEM, "EventTabButton"));

        Transform _tabView = tabPanelActivity.transform;

        int _nEventIndex = 0;
        foreach (GameEvent kGameEvent in lEventList)
        {
            // A fresh copy is made each iteration because the lambda below captures nPanelIndex.
            // Capturing _nEventIndex instead would give every button the final count.
            int nPanelIndex = _nEventIndex;
            EventData kEventData;


            eGameEventType eEventType;
            
            EnumUtil<eGameEventType>.Instance.TryParse(kGameEvent.event_type, out eEventType);

            GameObject goTabButtons = GameObject.Instantiate(_tabButtons, _tabView);

            // LoadTabPanelObject returns null for any type it does not list, and Instantiate
            // throws for a null original, so every event type in the list needs a panel prefab.
            GameObject goTabPanel = GameObject.Instantiate(LoadTabPanelObject(kGameEvent.event_type), this.transform);

            kEventData = new EventData();
            kEventData.tabButtons = goTabButtons.GetComponent<UITabButton>();
            kEventData.tabButtons.target = this.gameObject;
            kEventData.tabButtons.onTrigger = () => { OnEventTab(nPanelIndex); };
            kEventData.tabButtons.SetButtonText(kGameEvent.event_type);

            kEventData.tabPanel = (goTabPanel.GetComponent(typeof(UITabActivity)) as UITabActivity);
            kEventData.tabType = eEventType;
            kEventData.stabName = kGameEvent.event_type;
            kEventData.kGameEventData = kGameEvent;

            // Registered with the tab container under the raw event type string.
            tabPanelActivity.AddTabMenu(kEventData.stabName, kEventData.tabButtons, kEventData.tabPanel);
                
            dicTabEvents.Add(_nEventIndex, kEventData);

            _nEventIndex++;
        }


        
        
    }

    private void EventTabInit()
    {
        foreach (KeyValuePair<int, EventData> _data in dicTabEvents)
        {
                // Stays null for "Ticket" and unlisted types, so those panels receive a null
                // parcel.
                Intent it = null;
            switch (_data.Value.kGameEventData.event_type)
            {
                case "Login":
                    it = new Intent();
                    // These keys match what the attendance panel's init reads. The reward entry is
                    // added only when the event manager holds one for this event_uid.
                    it["GAME_EVENT_ATTEND"] = _data.Value.kGameEventData as GameEventAttend;
                    it["END_DATE"] = _data.Value.kGameEventData.end_date;
                    it["START_DATE"] = _data.Value.kGameEventData.start_date;
                    Evdebex.Event.GameEventAttendReward attendReward = GetEventAttendReward(_data.Value.kGameEventData.event_uid);
                    if(attendReward != null)
                    {
                        it["GAME_EVENT_ATTEND_REWARD"] = attendReward;
                    }

                    break;
                case "NoticeBorad":
                    it = new Intent();
                    it["EVENT_WEBWIEW"] = _data.Value.kGameEventData;

                    break;
                case "WebImage":
                    it = new Intent();
                    it["NOTICEBORADEVENT"] = _data.Value.kGameEventData as GameEventWeb;
                    it["END_DATE"]         = _data.Value.kGameEventData.end_date;
                    it["START_DATE"]       = _data.Value.kGameEventData.start_date;
                    break;
                case "Ticket":

                    break;
            }


            // The parcel is set before init because the panels read it during init.
            _data.Value.tabPanel.SetParcel(it);
            _data.Value.tabPanel.init();
        }


    }

    /// <summary>
    /// Returns null when the event manager has no reward for the uid.
    /// </summary>
    private Evdebex.Event.GameEventAttendReward GetEventAttendReward(int nEventUid)
    {
        Evdebex.Event.GameEventAttendReward attendReward = null;
        if (MonoSingleton<EventManager>.instance.dicGameEventAttendReward.ContainsKey(nEventUid))
        {
            attendReward = MonoSingleton<EventManager>.instance.dicGameEventAttendReward[nEventUid];
        }
        return attendReward;

    }

    /// <summary>
    /// Maps the event type to a prefab name. Login uses EventAttendPanel, NoticeBorad uses
    /// EventWebNoticePanel, WebImage uses EventNoticeBorad and Ticket uses EventMissionPanel; any
    /// other type returns null.
    /// </summary>
    private GameObject LoadTabPanelObject(string eEventType)
    {
        GameObject goTabPanel = null;
        switch (eEventType)
        {
            case "Login":
                goTabPanel = ResourceManager.LoadPrefab(MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.UIITEM, "EventAttendPanel"));
                break;
            case "NoticeBorad":
                goTabPanel = ResourceManager.LoadPrefab(MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.UIITEM, "EventWebNoticePanel"));
                break;
            case "WebImage":
                goTabPanel = ResourceManager.LoadPrefab(MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.UIITEM, "EventNoticeBorad"));
                break;
            case "Ticket":
                goTabPanel = ResourceManager.LoadPrefab(MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.UIITEM, "EventMissionPanel"));
                break;
        }

        return goTabPanel;
    }

    
    private string getEventType(GameEvent kGameEvent)
    {
        string eType;
        // For Login the title is read through the GameEventAttend cast, so that class's
        // event_title member is used. Other types use the base member.
        if (kGameEvent.event_type.Equals("Login"))
        {
            GameEventAttend kGameEventAttend = kGameEvent as GameEventAttend;
            eType = kGameEventAttend.event_title;
        }
        else
        {
            eType = kGameEvent.event_title;
        }
        return eType;
    }

    private void addTabName()
    {
        foreach (KeyValuePair<int, EventData> _data in dicTabEvents)
        {
            switch (_data.Value.kGameEventData.event_type)
            {
                case "Login":
                    Evdebex.Event.GameEventAttend kGameEventAttend = (_data.Value.kGameEventData as GameEventAttend);
                    addLoginTabName(kGameEventAttend);
                    break;
                case "NoticeBorad":
                    dicTabString.Add("NoticeBorad", "EventPopup_Tab_EventList");

                    break;
                case "WebImage":
                    dicTabString.Add("WebImage", "EventPopup_Tab_WebImage");
                    break;
                case "Ticket":
                    dicTabString.Add("Ticket", "EventPopup_Tab_Ticket");
                    break;
            }
        }
    }

    private void addLoginTabName(GameEventAttend kGameEventAttend)
    {
        // Any condition other than Normal or NewUser falls through to the comeback key.
        if (kGameEventAttend.condition.Equals("Normal"))
        {
            dicTabString.Add("Normal", "EventPopup_Tab_Login");
            return;
        }

        if (kGameEventAttend.condition.Equals("NewUser"))
        {
            dicTabString.Add("NewUser", "EventPopup_Tab_NewLogin");
            return;
        }

        dicTabString.Add("CombackUser", "EventPopup_Tab_ReturnLogin");
    }

    public void OnReadEventSuccess(List<GameEvent> lEventList)
    {
        UITabPanelActivity tabPanel = GetComponent<UITabPanelActivity>();

        // Tabs are built in exposure order, then by end date.
        var orderQuery = lEventList
            .OrderBy(t => t.exposure_order)
            .ThenBy(t => t.end_date);
        
        // OrderBy and ThenBy are stable, so events equal in both order and end date keep their
        // list order.
        EventListTabSetData(tabPanel, orderQuery.ToList());
    }
}
