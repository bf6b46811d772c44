using System.Collections.Generic;
using Evdebex.AI;
using Evdebex.MatchRound;
using Evdebex.Npc;
using Evdebex.NpcMission;
using Evdebex.StringTable;
using Evdebex.UserData;
using UnityEngine;

/// <summary>
/// The opponent of the coming fight: an arcade NPC from ArcadeNpcTable (by id, with its mission) or
/// another player's data fought by the AI; also the arcade NPC picked on the world map, the
/// opponent's play log and break-time habits, and the bot play records made up for profiles.
/// </summary>
public class Npc : MonoSingleton<Npc>
{
	// Built once per id: building one adds the VIP level to its table gears.
	private readonly Dictionary<int, NpcCharacterData> _npcs = new Dictionary<int, NpcCharacterData>();
	private readonly Dictionary<long, List<long>> _botLogs = new Dictionary<long, List<long>>();
	private List<PlayLog> _playLogs;

	public NpcCharacterData selected { get; private set; }

	/// <summary>The arcade NPC's mission in the coming fight (null for other opponents).</summary>
	public NpcMissionData selectedMission { get; private set; }

	/// <summary>The arcade NPC chosen on the world map.</summary>
	public int selectArcadeNpcID { get; set; }

	/// <summary>The best grade the player has on the chosen arcade NPC (Fail when none).</summary>
	public MatchResultGrade selectArcadeNpcGrade
	{
		get
		{
			MatchResultGradeData grade = ArcadeRewardData.GetMatchResultGrade(selectArcadeNpcID);
			return grade != null ? grade.Grade : MatchResultGrade.Fail;
		}
	}

	public override void OnReset()
	{
		selected = null;
		selectedMission = null;
		selectArcadeNpcID = 0;
		_npcs.Clear();
		_botLogs.Clear();
		_playLogs = null;
	}

	/// <summary>The arcade NPC with this id, or null when the table has none.</summary>
	public NpcCharacterData GetNpcData(int npcId)
	{
		NpcCharacterData data;
		if (_npcs.TryGetValue(npcId, out data))
			return data;

		ArcadeNpcData row = ArcadeNpcTable.Instance.GetNpcData(npcId);
		if (row == null)
			return null;
		data = new NpcCharacterData(row);
		_npcs[npcId] = data;
		return data;
	}

	/// <summary>An arcade NPC, with its mission; it uses its own AI's break-time choices.</summary>
	public void SelectNpc(int npcId)
	{
		selected = GetNpcData(npcId);
		selectedMission = selected != null ? selected.missionData : null;
		NpcBreakTimeFunctionDetermined.instance.Set(null);
	}

	/// <summary>Another player's data, fought by the AI.</summary>
	public void SelectNpc(PcCharacterData pc)
	{
		if (pc == null)
		{
			selected = null;
			selectedMission = null;
			return;
		}
		NpcCharacterData data = new NpcCharacterData();
		data.Set(pc);
		data.memberIdx = pc.memberIdx;
		selected = data;
		selectedMission = null;
	}

	/// <summary>
	/// The opponent player's break-time habits (how often they chose health and rage) become the
	/// weights of the AI's choice; with none recorded, the AI keeps its own.
	/// </summary>
	public void ApplyBreakTimeAction(short hpRecoveryCount, short rageCount)
	{
		if (hpRecoveryCount + rageCount <= 0)
		{
			NpcBreakTimeFunctionDetermined.instance.Set(null);
			return;
		}
		BreakTimeData data = new BreakTimeData();
		data.weightHP = hpRecoveryCount;
		data.weightRage = rageCount;
		data.weightNextRound = hpRecoveryCount + rageCount;
		NpcBreakTimeFunctionDetermined.instance.Set(data);
	}

	/// <summary>The opponent's play log, handed to the AI that fights as them.</summary>
	public void SetPlayLog(List<PlayLog> logs)
	{
		_playLogs = logs;
		if (GameManager.enemy != null && AiManager.available)
			AiManager.instance.SetPlayLog(GameManager.enemy, _playLogs);
	}

	/// <summary>A line of the selected arcade NPC's scripts (string keys in its table row), or null.</summary>
	public string GetNextRoundMessage()
	{
		if (selected == null)
			return null;
		ArcadeNpcData row = ArcadeNpcTable.Instance.GetNpcData(selected.npcID);
		if (row == null || string.IsNullOrEmpty(row.Scripts) || row.Scripts == "0")
			return null;
		string[] keys = row.Scripts.Split(',');
		return StringTable.Instance.GetItem(keys[Random.Range(0, keys.Length)].Trim());
	}

	public bool IsHaveCachedBotLog(long memberIdx)
	{
		List<long> log;
		return _botLogs.TryGetValue(memberIdx, out log) && log.Count > 0;
	}

	/// <summary>The made-up play record of a bot, kept so its profile shows the same figures each time.</summary>
	public List<long> GetCachedBotLog(long memberIdx)
	{
		List<long> log;
		if (!_botLogs.TryGetValue(memberIdx, out log))
			_botLogs[memberIdx] = log = new List<long>();
		return log;
	}
}
