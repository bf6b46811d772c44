/*
 * Builds one selectable item for each NPC of a group, places each under its matching spot
 * transform, and keeps an ID lookup so callers can select, refresh, or play clear and unlock
 * effects by NPC ID. Every selection goes through Select(item, force), which raises onSelectNpc,
 * updates the item and deselects the previous one; _prevSelected holds the only selection state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Evdebex.Npc;


public class UINpcGroup : MonoBehaviour
{
    [SerializeField]
    GameObject _NpcItemPrefab;
    [SerializeField]
    Transform[] _Spots;

    public int level { get; protected set; }

    CharacterListItem[] _npcs;

    public System.Action<CharacterListItem> onSelectNpc;

    CharacterListItem _prevSelected;

    Dictionary<int, CharacterListItem> _table = new Dictionary<int, CharacterListItem>();

    public void Init(NpcGroupData groupData)
    {        
        level = groupData.Difficult;

        int npcCount = groupData.npcCount;
        _npcs = new CharacterListItem[npcCount];
        _table.Clear();

        for (int i = 0; i < npcCount; i++)
        {
            int npcId = groupData.NpcIdxList[i];

            NpcCharacterData data = Npc.instance.GetNpcData(npcId);
            Transform parent = this.transform;
            // NPCs beyond the number of spots are parented to the group object itself.
            if (i < _Spots.Length)
                parent = _Spots[i];

            // An NPC with no data leaves a null entry in _npcs, and RefreshGroup skips that entry.
            if (data != null)
            {
                bool isFinal = ((i + 1) == npcCount);
                var item = CharacterListItem.Create(_NpcItemPrefab, this, data, parent, isFinal);
                _npcs[i] = item;

                // With duplicate IDs the first item stays in the lookup, so selecting by ID
                // reaches only that item.
                if (_table.ContainsKey(data.npcID))
                    continue;

                _table.Add(data.npcID, item);
            }
        }
    }
    public void Select(int npcID)
    {
        var item = GetNpcItem(npcID);
        if (item == null)
        {
            Deselect();
            return;
        }

        Select(item, false);
    }

    protected CharacterListItem GetNpcItem(int npcID)
    {
        CharacterListItem ret = null;
        _table.TryGetValue(npcID, out ret);

        return ret;
    }

    public void RefreshGroup(NpcGroupData groupData, int selected_level)
    {
        level = selected_level;

        // Items are matched to NPC IDs by index, so the list must be in the same order as it was
        // at Init.
        for (int i = 0; i < groupData.NpcIdxList.Length; i++)
        {
            int npcId = groupData.NpcIdxList[i];

            NpcCharacterData data = Npc.instance.GetNpcData(npcId);
            if (_npcs[i] == null)
                continue;
            _npcs[i].Init(this, data, ((i + 1) == groupData.NpcIdxList.Length));
        }

        if (_prevSelected != null)
        {
            if (_prevSelected.isUnlocked)
            {
                _prevSelected.Select();
            }
            else
            {
                _prevSelected.Deselect();
            }
        }
    }

    public void PlayClear(int npcID)
    {
        var item = GetNpcItem(npcID);
        if (item == null)
        {
            // A missing item still reports the end to the world map panel, so its sequence can
            // finish.
            MonoSingleton<UIPanelManager>.instance.BroadcastToPanel("ArcadeWorldMap", "OnNpcClearEnd");
            return;
        }

        item.PlayClear();
    }

    public void PlayUnlock(int npcID)
    {
        var item = GetNpcItem(npcID);
        if (item == null)
        {
            MonoSingleton<UIPanelManager>.instance.BroadcastToPanel("ArcadeWorldMap", "OnNpcUnlockEnd");
            return;
        }

        item.PlayUnlock();
    }

    public void OnItemClick(CharacterListItem item)
    {
        // Clicks are ignored while the world-map input lock is on.
        if (UIArcadeWorldMap.locked)
            return;

        Select(item, true);
    }

    protected void Select(CharacterListItem item, bool force)
    {
        // The callback fires on every call, including a reselection of the same item and a
        // deselection with null.
        if (onSelectNpc != null)
            onSelectNpc(item);

        if (item != null)
            item.Select(force);

        if (_prevSelected == item)
            return;

        if (_prevSelected != null)
            _prevSelected.Deselect();

        _prevSelected = item;
    }

    public void Deselect()
    {
        Select(null, true);
    }
}
