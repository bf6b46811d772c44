/*
 * Lists in-game events as slots in a grid and keeps each slot's visibility in step with whether
 * its event is active. OnCreate sets up the label, character and notice button, then builds the
 * slots half a second later through InitSlot. Events that are not yet active are parked in
 * reservedEvents. A coroutine checks them every second, turning on and initialising slots whose
 * events have become active. Slots report back through OnEventExpired, which removes an invalid
 * event or parks an inactive one again.
 */
using Evdebex.Event;
using TelteRex;
using NorveVan;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using StringTable = Evdebex.StringTable.StringTable;

public class UIGameEventPopup : UIPopupActivity
{
    [SerializeField]
    private UILabelHelper _descLabel;
    [SerializeField]
    private UIGrid _prefabGrid;
    [SerializeField]
    private string _prefabName;
    [SerializeField]
    private GameObject parentObj;
    [SerializeField]
    private GameObject noticeButton;

    private MaldivesEvent _eventInstance;
    /// <summary>
    /// Maps each registered event to its slot object; an entry is removed only when OnEventExpired
    /// finds the event invalid.
    /// </summary>
    private Dictionary<InGameEventInfo, GameObject> events = new Dictionary<InGameEventInfo, GameObject>();
    /// <summary>
    /// Events whose slots are hidden and waiting to become active.
    /// </summary>
    private HashSet<InGameEventInfo> reservedEvents = new HashSet<InGameEventInfo>();
    /// <summary>
    /// Collects events to drop from reservedEvents after the loop, because a HashSet cannot be
    /// modified while it is being enumerated.
    /// </summary>
    private List<InGameEventInfo> removeCache = new List<InGameEventInfo>();

    /// <summary>
    /// When the event system is unavailable, nothing is set up: no slots and no polling. InitSlot
    /// runs half a second later through Invoke.
    /// </summary>
    public override void OnCreate(Intent it)
    {
        if (!MaldivesEvent.Available)
        {
            return;
        }
        _eventInstance = MaldivesEvent.Instance;
        InitUIData();
        Invoke("InitSlot", 0.5f);
    }

    public override void OnClose()
    {
    }

    /// <summary>
    /// Only events that are now active are shown and given their slot data again; the rest stay
    /// reserved for a later check. The grid is repositioned only when at least one slot changed.
    /// </summary>
    private void CheckReservedEvents()
    {
        if (reservedEvents.Count == 0)
        {
            return;
        }
        HashSet<InGameEventInfo>.Enumerator iter = reservedEvents.GetEnumerator();
        while (iter.MoveNext())
        {
            InGameEventInfo info = iter.Current;
            if (!info.CheckActive())
            {
                continue;
            }

            GameObject obj = null;
            events.TryGetValue(info, out obj);

            obj.SetActive(true);
            UIGameEventSlot slot = obj.GetComponent<UIGameEventSlot>();
            if (slot != null)
            {
                slot.Init(info, OnEventExpired);
            }
            removeCache.Add(info);
        }
        if (removeCache.Count == 0)
        {
            return;
        }
        for (int i = 0; i < removeCache.Count; i++)
        {
            reservedEvents.Remove(removeCache[i]);
        }
        removeCache.Clear();
        Reposition();
    }

    private void InitUIData()
    {
        if (_descLabel != null)
        {
            _descLabel.DoRefresh(new object[]{ PCDataManager.instance.userName });
        }

        if(this.parentObj != null)
        {
            // Creates the character under parentObj, scaled up eleven times, turned 180 degrees
            // about Y, with its mouth switched off.
            GameObject character = Mesh2DAnimation.CreateMesh2DAnimation("Ch_Npc_Ringgirl_01", this.parentObj);
            if(character != null)
            {
                character.transform.localScale = new Vector3(11f,11f,1f );
                character.transform.localRotation = Quaternion.Euler(new Vector3(0f,180f, 0f));

                Mesh2DAnimation ani = character.GetComponent<Mesh2DAnimation>();
                if(ani != null)
                {
                    ani.SetActiveMouth(false);
                }
            }
        }

        // Hides the notice button in this mode and repositions the grid so the layout is rebuilt
        // without it.
        if (NorveVanHelper.IsReveiwVersion && noticeButton != null)
        {
            noticeButton.SetActive(false);
            this.Reposition();
        }
    }

    /// <summary>
    /// Creates a slot for every event flagged isShow. The polling coroutine is stopped before it is
    /// started, so repeated calls keep only one running.
    /// </summary>
    private void InitSlot()
    {
        List<InGameEventInfo> infoList = _eventInstance.GetEventList();

        for (int i = 0; i < infoList.Count; i++)
        {
            InGameEventInfo info = infoList[i];
            if (info.isShow == false)
            {
                continue;
            }
            GameObject slotObject = CreateSlot();
            if(slotObject == null)
            {
                continue;
            }
            AddEvent(slotObject, info);
        }

        Reposition();
        StopCoroutine("UpdateReserveEvent");
        StartCoroutine("UpdateReserveEvent");
    }

    private GameObject CreateSlot()
    {
        if (string.IsNullOrEmpty(_prefabName))
        {
            return null;
        }
        string path = Constants.instance.GetPrefabPath(eUISourceType.UIITEM, _prefabName);
        return _prefabGrid.transform.AttatchObject(path);
    }

    /// <summary>
    /// A slot object without UIGameEventSlot is not registered and stays in the grid as it is. A
    /// registered event is shown and initialised when active, and hidden and reserved otherwise.
    /// </summary>
    private void AddEvent(GameObject obj, InGameEventInfo info)
    {
        UIGameEventSlot slot = obj.GetComponent<UIGameEventSlot>();
        if (slot == null)
        {
            return;
        }
        bool bActive = info.CheckActive();
        obj.SetActive(bActive);

        events.Add(info, obj);

        if (bActive)
        {
            slot.Init(info, OnEventExpired);
        }
        else
        {
            ReserveEvent(obj, info);
        }
    }

    private void ReserveEvent(GameObject obj, InGameEventInfo info)
    {
        reservedEvents.Add(info);
    }

    /// <summary>
    /// Polls the reserved events once per second through WaitForRealSeconds, in a loop that never
    /// ends on its own.
    /// </summary>
    IEnumerator UpdateReserveEvent()
    {
        float updateTermSec = 1f;
        while(true)
        {
            yield return this.WaitForRealSeconds(updateTermSec);
            CheckReservedEvents();
        }
    }

    /// <summary>
    /// A slot calls this when its event expires. An event that is no longer valid has its slot
    /// destroyed and its entry removed. One that is only inactive is hidden and reserved, so
    /// polling can bring it back. A still active event only causes a reposition.
    /// </summary>
    private void OnEventExpired(InGameEventInfo eventInfo)
    {
        if (eventInfo == null)
        {
            return;
        }
        GameObject obj = null;
        events.TryGetValue(eventInfo, out obj);
        if (eventInfo.CheckValid() == false )
        {
            obj.SafeDestroy();
            events.Remove(eventInfo);
        }
        else if(eventInfo.CheckActive() == false)
        {
            obj.SetActive(false);
            ReserveEvent(obj, eventInfo);
        }
        Reposition();
    }

    private void Reposition()
    {
        if(_prefabGrid != null)
        {
            _prefabGrid.Reposition();
        }
    }

    /// <summary>
    /// Without a web notice, local notices are loaded and shown when at least one exists; otherwise
    /// a popup says there are none.
    /// </summary>
    public void OnNoticeClick()
    {
        if (NorveVanHelper.hasWebNotice)
        {
            Evdebex.GameAuth.PlatformType platform = PCDataManager.instance.platform;
            string uid = PCDataManager.instance.UID;
            long key = PCDataManager.instance.MEMBER_IDX;
        }
        else 
        {
            int count = NorveVanHelper.LoadNotices(true);
            if (count > 0)
            {
                NorveVanHelper.ShowNotices(null);
            }
            else
            {
                string title = StringTable.Instance.GetItem("Popup_DontShowNotice_Title");
                string desc = StringTable.Instance.GetItem("Popup_DontShowNotice_Desc");
                UIPopupUtil.ShowCommonPopup(title, desc);
            }
        }
    }

    /// <summary>
    /// Shows a guide popup when the stamp service is unavailable or lacks info or items; otherwise
    /// opens UIStampPopup with CONFIRM set to true.
    /// </summary>
    public void OnAttendClick()
    {
        if (IxbenixsStamp.Available == false || 
            IxbenixsStamp.Instance.stampInfo == null ||
            IxbenixsStamp.Instance.stampItems == null ||
            IxbenixsStamp.Instance.stampItems.Count <= 0)
        {
            UIPopupUtil.ShowCommonPopup(StringTable.Instance.GetItem("Popup_Event_NoneAttendGuide_Title"), 
                                        StringTable.Instance.GetItem("Popup_Event_NoneAttendGuide_Desc"),true,null);
            return;
        }
        Intent it = new Intent();
        it["CONFIRM"] = true;
        UIPopupUtil.ShowPopup("UIStampPopup", it, true);
    }
}
