/*
 * Keeps the event league state. Init fetches the league, its difficulties, opponents and progress,
 * and SelectEventLeagueIdx keeps the event only while now lies inside its dates. The screens then
 * call SelectDifficulty and SelectNpcId. The stored difficulty and npcId feed SelectedDifficulty
 * and SelectedNpc, the display properties, StartGame and GameResult. Progress is replaced by each
 * successful progress or result answer.
 */
using System;
using System.Collections.Generic;
using Evdebex.EventLeague;
using Evdebex.StringTable;
using TelteRex;
using TelteRex.Util;

/// <summary>
/// The event league (EventLeague/RequestEventLeague): the event running now, the difficulty and
/// opponent the player picked, and the start and result requests of its fights.
/// </summary>
public class EventLeagueManager : MonoSingleton<EventLeagueManager>
{
	EventLeague league;
	List<EventLeagueProgress> progress = new List<EventLeagueProgress>();
	byte difficulty;
	int npcId;

	public EventLeagueInfo selectedEventLeagueInfo { get; private set; }

	public override void Init(Intent it)
	{
		EventLeagueService.GetEventLeague((result, info, difficulties, npcs, progressList) =>
		{
			// On failure or with no info, the league stays as it was (null at first), so the
			// lookups below give empty values.
			if (!result.isSuccess || info == null)
				return;
			league = new EventLeague(info, difficulties ?? new List<EventLeagueDifficultyInfo>(), npcs ?? new List<EventLeagueNpc>());
			progress = progressList ?? new List<EventLeagueProgress>();
			SelectEventLeagueIdx();
		});
	}

	/// <summary>Selects the event running now (none outside its dates).</summary>
	public void SelectEventLeagueIdx()
	{
		DateTime now = CommonUtil.UTCNow;
		EventLeagueInfo info = league != null ? league.EventLeagueData : null;
		// The start is inclusive and the end exclusive: at exactly EventEndDate no event is
		// selected.
		selectedEventLeagueInfo = info != null && info.EventStartDate <= now && now < info.EventEndDate ? info : null;
	}

	public string eventLeagueName
	{
		get { return selectedEventLeagueInfo != null ? StringTable.Instance.GetItem(selectedEventLeagueInfo.EventTItle) : string.Empty; }
	}

	public string remainTimeString
	{
		get
		{
			TimeSpan remain = selectedEventLeagueInfo != null ? selectedEventLeagueInfo.EventEndDate - CommonUtil.UTCNow : TimeSpan.Zero;
			// The time left is clamped to zero, so an event past its end shows zero rather than a
			// negative time.
			return StringTable.Instance.GetRemainTimeString(remain < TimeSpan.Zero ? TimeSpan.Zero : remain);
		}
	}

	EventLeagueDifficultyInfo SelectedDifficulty
	{
		get { return league != null ? league.GetEventLeague(difficulty) : null; }
	}

	EventLeagueNpc SelectedNpc
	{
		get
		{
			EventLeagueDifficultyInfo d = SelectedDifficulty;
			// The opponent is looked up by id within the selected difficulty. Before SelectNpcId
			// is called, npcId is 0.
			return d != null && d.EventLeagueNpc != null ? d.EventLeagueNpc.Find(n => n.EventNpcID == npcId) : null;
		}
	}

	public string difficultyName
	{
		get { return SelectedDifficulty != null ? StringTable.Instance.GetItem(SelectedDifficulty.DifficultyName) : string.Empty; }
	}

	public int currRequireAP { get { return SelectedNpc != null ? SelectedNpc.RequireAP : 0; } }

	/// <summary>Picks a difficulty, reads the player's progress in the event and opens its opponent list.</summary>
	public void SelectDifficulty(byte newDifficulty, Action<MaldivesResult> callback)
	{
		// The difficulty is stored before the request, so it stays set even when the request
		// fails; only success changes the game mode.
		difficulty = newDifficulty;
		EventLeagueService.GetEventLeagueProgress((result, progressList) =>
		{
			if (result.isSuccess)
			{
				progress = progressList ?? new List<EventLeagueProgress>();
				MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.EventCharacterSelectMode);
			}
			else
				UIPopupShortcut.CreateServerRequestFailed(result);
			if (callback != null)
				callback(result);
		});
	}

	public void SelectNpcId(int eventNpcId)
	{
		npcId = eventNpcId;
	}

	/// <summary>Leaves the event screens for the menu when the event has ended; false then.</summary>
	public bool CheckSelectedEventLeague()
	{
		SelectEventLeagueIdx();
		if (selectedEventLeagueInfo == null)
			MonoSingleton<GameManager>.instance.Goto("Menu");
		return selectedEventLeagueInfo != null;
	}

	public void StartGame(EventLeagueService.OnStartGame callback)
	{
		// With no event selected, eventId 0 is sent.
		int eventId = selectedEventLeagueInfo != null ? selectedEventLeagueInfo.EventID : 0;
		EventLeagueService.StartGame(eventId, difficulty, npcId, callback);
	}

	/// <summary>Sends the fight's result with the next opponent of the difficulty (0 after the last).</summary>
	public void GameResult(EventLeagueService.OnGameResult callback)
	{
		int eventId = selectedEventLeagueInfo != null ? selectedEventLeagueInfo.EventID : 0;
		int nextNpcId = 0;
		EventLeagueDifficultyInfo d = SelectedDifficulty;
		if (d != null && d.EventLeagueNpc != null)
		{
			// With opponents 11, 12, 13 and npcId 12, index is 1 and nextNpcId is 13. With npcId
			// 13, or an id not in the list, nextNpcId stays 0.
			int index = d.EventLeagueNpc.FindIndex(n => n.EventNpcID == npcId);
			if (index >= 0 && index + 1 < d.EventLeagueNpc.Count)
				nextNpcId = d.EventLeagueNpc[index + 1].EventNpcID;
		}
		EventLeagueService.GameResult(eventId, difficulty, npcId, nextNpcId, (result, playLogs, matchResult, clearProgress) =>
		{
			// The old progress is kept when the answer fails or carries none.
			if (result.isSuccess && clearProgress != null)
				progress = clearProgress;
			if (callback != null)
				callback(result, playLogs, matchResult, clearProgress);
		});
	}
}
