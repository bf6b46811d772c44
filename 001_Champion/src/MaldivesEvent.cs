/*
 * Holds the in-game event data passed in at initialisation and answers which events are running.
 * Init takes the event list from the intent and sorts it by remaining time. IsEventEnable filters
 * EventItem entries by type and checks their times against UTC now. GetSubType uses EventKeyToType
 * to find an event key's type, then reads a numeric id from the rest of the key.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Evdebex;
using Evdebex.Event;
using Evdebex.Npc;
using Evdebex.Xml;
using TelteRex.Util;
using TelteRex;
	
public class  EventItem
{
	public eEventType type;
	public int eventId;
	public string eventValue;
	public DateTime eventTime;
	public int subType;

	public override bool Equals(object obj)
	{
		// Two items count as equal when their summed hash codes match, so equality rests entirely
		// on GetHashCode.
		return obj != null && obj.GetHashCode() == GetHashCode();
	}

	public override int GetHashCode()
	{
		// eventValue must not be null, since its GetHashCode is called directly; eventTime plays
		// no part in the hash.
		return type.GetHashCode() + eventId.GetHashCode() + eventValue.GetHashCode() + subType.GetHashCode();
	}
}

public class MaldivesEvent : MaldivesBase<MaldivesEvent>
{
	private List<InGameEventInfo> eventList;
	private List<string> typeNameList;
	private List<EventItem> nowEvents;

	public override void Init(Intent it)
    {
		base.Init(it);
		typeNameList = new List<string>(Enum.GetNames(typeof(eEventType)));
		eventList = it["INGAME_EVENT_LIST"] as List<InGameEventInfo>;
		nowEvents = new List<EventItem>();

		for(int i = 0; i < eventList.Count; i++)
		{
			if(!eventList[i].CheckValid()) continue;
		}

		// Events are sorted ascending by remaining time, so those closest to ending come first;
		// inactive events report zero and sort to the front.
		eventList.Sort((a, b) =>
        {
            return a.GetRemainTime().CompareTo(b.GetRemainTime());
        });
		
		isLoaded = true;
    }

	private int GetSubType(string eventKey)
	{
		eEventType type = EventKeyToType(eventKey);
		eventKey = eventKey.Replace("TC_", string.Empty);
		switch(type)
		{
		case eEventType.FRIEND_CHALLENGER:
		case eEventType.WANTED:
		{
			string npcGroupID = eventKey.Replace(type.ToString(), string.Empty).Replace("_",string.Empty);
			int groupID = int.Parse(npcGroupID);
			NpcGroupData npctable = BaseTable<int, ArcadeNpcData, ArcadeNpcContainer, ArcadeNpcTable>.Instance.GetOpponentGroup(groupID);
			return npctable.GroupID;
		}
		case eEventType.FORTUNE_COOKIE:
		case eEventType.FEVER_TIME:
		case eEventType.LUCKY_MODE:
		case eEventType.PLAY_100:
		case eEventType.PLAY_300:
		case eEventType.TRIPLE_AP_AP:
		case eEventType.DOUBLE_AP_AP:
		case eEventType.WANTED_NPC_SCORE:
		{
			// For example, a key TC_FEVER_TIME_3 that resolves to FEVER_TIME becomes FEVER_TIME_3,
			// then _3, then 3; int.Parse throws if anything non-numeric is left.
			string GroupID  = eventKey.Replace(type.ToString(), string.Empty).Replace("_",string.Empty);
			return int.Parse(GroupID);
		}

		}

		return 0;
	}
	
	private eEventType EventKeyToType(string eventkey)
	{
		// The first enum name, in declaration order, that appears anywhere in the key decides the
		// type.
		string typeName = typeNameList.Find(o => eventkey.Contains(o));

		if(string.IsNullOrEmpty(typeName)) return eEventType.NONE;
		return EnumUtil<eEventType>.Instance.Parse(typeName);
	}

	public List<EventItem> GetEventItemList()
	{
		return nowEvents;
	}
	
	public List<InGameEventInfo> GetEventList()
	{
		return eventList;
	}

	public List<EventItem> GetFindAll(eEventType type)
	{
		return nowEvents.FindAll(o=>o.type == type);
	}

	public bool IsEventEnable(eEventType type)
	{
		List<EventItem> items = GetFindAll(type);

		for(int i = 0; i < items.Count; i++)
		{
			if(!IsExpired(items[i].eventTime))
				return true;
		}

		return false;
	}

	public bool IsExpired(DateTime dateTime)
	{
		// True when the time is at or before the current UTC time.
		return (dateTime - CommonUtil.UTCNow <= TimeSpan.Zero);
	}
}
