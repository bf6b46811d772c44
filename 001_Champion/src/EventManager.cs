using System;
using System.Collections.Generic;
using Champion.Network;
using Evdebex.Event;
using Evdebex.TicketEvent;
using Evdebex.Tutorial;
using UnityEngine;

/// <summary>
/// The game events (login attendance, web notices...) from the player's data and from
/// Game/RequestGameEvent. A login event is an attendance that rewarded this login; it is shown
/// once in the event popup ("EventPopup"). StateChanged tells when the events were fetched again.
/// </summary>
public class EventManager : MonoSingleton<EventManager>
{
	public event Action StateChanged;

	public List<GameEvent> leventData { get; private set; } = new List<GameEvent>();

	/// <summary>Attendance state by event uid.</summary>
	public Dictionary<int, GameEventAttendReward> dicGameEventAttendReward { get; private set; } = new Dictionary<int, GameEventAttendReward>();

	bool loginEventShown;

	/// <summary>The ticket event (TICKETEVENT_INFO of the player's data); null when none runs.</summary>
	public TicketEventInfo tkEventInfo { get; private set; }

	/// <summary>The ticket event's shop (TICKETEVENT_REWARD).</summary>
	public List<TicketEventReward> tkEventRewards { get; private set; } = new List<TicketEventReward>();

	/// <summary>The player's tickets, from the last Event/RequestTicketEventInfo or exchange; null before.</summary>
	public TicketEventMyInfo tkEventMyInfo { get; private set; }

	/// <summary>Raised when tkEventMyInfo was answered again.</summary>
	public event Action tkEventInfoEvent;

	/// <summary>The game event of type "Ticket" (its dates); null when there is none.</summary>
	public GameEvent tkEventData
	{
		get { return leventData.Find(ev => ev.event_type == "Ticket"); }
	}

	/// <summary>Takes GAME_EVENT, GAME_EVENT_ATTEND_REWARD, TICKETEVENT_INFO and TICKETEVENT_REWARD of the player's data.</summary>
	public override void Init(Intent it)
	{
		Set(it["GAME_EVENT"] as List<GameEvent>, it["GAME_EVENT_ATTEND_REWARD"] as List<GameEventAttendReward>);
		tkEventInfo = it["TICKETEVENT_INFO"] as TicketEventInfo;
		tkEventRewards = it["TICKETEVENT_REWARD"] as List<TicketEventReward> ?? new List<TicketEventReward>();
	}

	/// <summary>Asks the server for the player's tickets (Event/RequestTicketEventInfo).</summary>
	public void RefreshTicketEventMyInfo()
	{
		EventService.RequestTicketEvent((result, myInfo) =>
		{
			if (result.isSuccess)
				SetTicketMyInfo(myInfo);
		});
	}

	/// <summary>Exchanges tickets for the selected shop item (Event/RequestChangeTicket).</summary>
	public void RequestBuyTicketItem()
	{
		UITicketEventMissionShopItem selected = UITicketEventMissionShopItem.selectedTicketShopItem;
		if (selected == null)
			return;
		EventService.RequestBuyTicketItem(selected.index, (result, myInfo, success) =>
		{
			if (result.isSuccess)
				SetTicketMyInfo(myInfo);
		});
	}

	void SetTicketMyInfo(TicketEventMyInfo myInfo)
	{
		if (myInfo != null)
			tkEventMyInfo = myInfo;
		if (tkEventInfoEvent != null)
			tkEventInfoEvent();
	}

	void Set(List<GameEvent> events, List<GameEventAttendReward> rewards)
	{
		leventData = events ?? new List<GameEvent>();
		dicGameEventAttendReward = new Dictionary<int, GameEventAttendReward>();
		if (rewards != null)
			foreach (GameEventAttendReward reward in rewards)
				dicGameEventAttendReward[reward.event_uid] = reward;
	}

	/// <summary>An attendance event rewarded this login and its popup was not shown yet.</summary>
	public bool IsLoginEvent
	{
		get
		{
			if (loginEventShown)
				return false;
			foreach (GameEvent ev in leventData)
			{
				GameEventAttendReward reward;
				if (ev is GameEventAttend && dicGameEventAttendReward.TryGetValue(ev.event_uid, out reward) && reward.reward_day > 0)
					return true;
			}
			return false;
		}
	}

	public void ShowLoginEventAlarmPopup()
	{
		loginEventShown = true;
		UIPopupUtil.ShowPopup("EventPopup");
	}

	/// <summary>Fetches the events again (after a tutorial step may have opened one).</summary>
	public void RequestEvent(TutorialID tutorialId)
	{
		EventService.RequestEvent((result, events, rewards) =>
		{
			if (!result.isSuccess)
				return;
			Set(events, rewards);
			loginEventShown = false;
			if (StateChanged != null)
				StateChanged();
		});
	}
}
