using System.Collections.Generic;
using Evdebex.Npc;
using Evdebex.Storytelling;
using TelteRex.Core;

/// <summary>
/// The player's progress through the arcade opponents, in the table's order (difficulty by
/// difficulty, group by group). An opponent is cleared when the server has a clear row for it, and
/// unlocked when it is cleared, is the very first opponent, or the one before it is cleared. A clear
/// that is new marks that opponent as the first clear and the opponent it opens as the unlock, until
/// the world map has shown them.
/// </summary>
public class ArcadeProgressManager
{
    private readonly Dictionary<int, ArcadeClearProgress> _progress = new Dictionary<int, ArcadeClearProgress>();
    private ArcadeNpcData _selected;

    public ArcadeNpcData clearOpponent { get; private set; }
    public ArcadeNpcData unlockOpponent { get; private set; }

    public bool hasFirstClear { get { return clearOpponent != null; } }

    private static ArcadeNpcTable table { get { return ArcadeNpcTable.Instance; } }

    public void Init(Intent it)
    {
        _progress.Clear();
        clearOpponent = null;
        unlockOpponent = null;
        _selected = null;
        List<ArcadeClearProgress> list = it != null && it.Contains("ARCADE_PROGRESS") ? it["ARCADE_PROGRESS"] as List<ArcadeClearProgress> : null;
        if (list == null) return;
        foreach (ArcadeClearProgress clear in list)
            if (clear != null) _progress[clear.NpcID] = clear;
    }

    public void RefreshProgress(ArcadeClearProgress clear)
    {
        bool isNew = !IsOpponentClear(clear.NpcID);
        ArcadeNpcData next = table.GetNextOpponent(clear.NpcID);
        bool nextWasUnlocked = next != null && IsOpponentUnlock(next.NpcID);
        _progress[clear.NpcID] = clear;
        if (!isNew) return;
        clearOpponent = table.GetNpcData(clear.NpcID);
        if (next != null && !nextWasUnlocked && IsOpponentUnlock(next.NpcID))
            unlockOpponent = next;
        _selected = null;
    }

    public void ResetFirstClearOpponent() { clearOpponent = null; }

    public void ResetUnlockOpponent() { unlockOpponent = null; }

    public bool IsOpponentClear(int npcId)
    {
        return _progress.ContainsKey(npcId);
    }

    public bool IsOpponentUnlock(int npcId)
    {
        if (IsOpponentClear(npcId)) return true;
        int index = table.GetOpponentIndex(npcId);
        if (index == ArcadeNpcTable.InvalidIndex) return false;
        if (index == 0) return true;
        ArcadeNpcData prev = table.GetOpponent(index - 1);
        return prev != null && IsOpponentClear(prev.NpcID);
    }

    /// <summary>The first opponent not yet cleared (the last one when all are).</summary>
    public ArcadeNpcData nextOpponent
    {
        get
        {
            ArcadeNpcData last = null;
            for (int i = 0; i < table.opponentCount; i++)
            {
                last = table.GetOpponent(i);
                if (last != null && !IsOpponentClear(last.NpcID)) return last;
            }
            return last;
        }
    }

    /// <summary>The opponent picked last on the map, else the next one to beat.</summary>
    public ArcadeNpcData currentOpponent
    {
        get { return _selected ?? nextOpponent; }
    }

    public void SetNextOpponent(int npcId)
    {
        _selected = table.GetNpcData(npcId);
    }

    public bool IsGroupClear(int groupId, int difficulty)
    {
        NpcGroupData group = table.GetGroupData(difficulty, groupId);
        if (group == null) return false;
        foreach (int npcId in group.NpcIdxList)
            if (!IsOpponentClear(npcId)) return false;
        return true;
    }

    public bool IsGroupUnlock(int groupId, int difficulty)
    {
        NpcGroupData group = table.GetGroupData(difficulty, groupId);
        return group != null && group.NpcIdxList.Length > 0 && IsOpponentUnlock(group.NpcIdxList[0]);
    }

    public bool IsDifficultyClear(int difficulty)
    {
        int count = table.GetGroupCount(difficulty);
        if (count == 0) return false;
        for (int i = 0; i < count; i++)
        {
            NpcGroupData group = table.GetGroupDataByIndex(difficulty, i);
            if (group != null && !IsGroupClear(group.GroupID, difficulty)) return false;
        }
        return true;
    }

    public bool IsDifficultyUnlock(int difficulty)
    {
        return difficulty <= table.difficultyMin || IsDifficultyClear(difficulty - 1);
    }

    /// <summary>The opponent to select in a group: its first unlocked, uncleared one, else its last unlocked one, else its first.</summary>
    public int FindOpponent(NpcGroupData group)
    {
        if (group == null || group.NpcIdxList.Length == 0) return ArcadeNpcTable.InvalidNpcId;
        int lastUnlocked = group.NpcIdxList[0];
        foreach (int npcId in group.NpcIdxList)
        {
            if (!IsOpponentUnlock(npcId)) break;
            if (!IsOpponentClear(npcId)) return npcId;
            lastUnlocked = npcId;
        }
        return lastUnlocked;
    }

    /// <summary>The story of a newly cleared opponent is its clear story, that of a newly unlocked one its entry story.</summary>
    public int GetStorytellingId(ArcadeNpcData npc)
    {
        if (npc == null) return 0;
        if (npc == clearOpponent) return npc.StorytellingClearID;
        if (npc == unlockOpponent) return npc.StorytellingEnterID;
        return 0;
    }

    public bool HasStorytelling(ArcadeNpcData npc)
    {
        int id = GetStorytellingId(npc);
        return id > 0 && StorytellingTable.Items.ContainsKey(id);
    }
}
