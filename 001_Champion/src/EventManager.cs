using System;
using System.Collections.Generic;
using Champion.Network;
using Evdebex.Event;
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

	/// <summary>Takes GAME_EVENT and GAME_EVENT_ATTEND_REWARD of the player's data.</summary>
	public override void Init(Intent it)
	{
		Set(it["GAME_EVENT"] as List<GameEvent>, it["GAME_EVENT_ATTEND_REWARD"] as List<GameEventAttendReward>);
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
