using Evdebex;
using Evdebex.MatchRound;
using Evdebex.Npc;
using Evdebex.NpcMission;
using Evdebex.Xml;
using UnityEngine;

/// <summary>
/// Shows the NPCs of the training group as tutorial choices, with the selected NPC's name and
/// mission description. It then starts the chosen tutorial match through the current
/// InGameTutorialSelectMode. OnEnter fills and activates as many entry slots as both the slot array
/// and the group's NPC list allow, and hides the rest. Selecting an entry swaps the select
/// animations, refreshes the text and enables the start button.
/// </summary>
public class UITutorialSelectPanel : UIPanelActivity
{
    [SerializeField] private NpcSelectItem[] NpcList;
    [SerializeField] private UILabel PanelTitle;
    [SerializeField] private UILabel NpcName;
    [SerializeField] private UILabel MissionDesc;
    [SerializeField] private TCImageButton startBtn;

    private NpcGroupData _npcGroup;
    private NpcSelectItem selectedNpc;

    public override void OnEnter()
    {
        base.OnEnter();

        _npcGroup = BaseTable<int, ArcadeNpcData, ArcadeNpcContainer, ArcadeNpcTable>.Instance
            .trainingGroup;

        if (NpcList == null) return;
        
        PanelTitle.text = BaseTable<Evdebex.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem(_npcGroup.GroupNameID);

        // Example: 6 slots and 4 NPCs in the group fill slots 0 to 3 and hide slots 4 and 5.
        int curActiveNpcCount = Mathf.Min(NpcList.Length, _npcGroup.NpcIdxList.Length);

        for (int i = 0; i < curActiveNpcCount; ++i)
        {
            NpcCharacterData data = MonoSingleton<Npc>.instance.GetNpcData(_npcGroup.NpcIdxList[i]);
            NpcList[i].gameObject.SetActive(true);
            NpcList[i].Init(data, OnSelectItem);
        }

        if (curActiveNpcCount < NpcList.Length)
        {
            for (int i = curActiveNpcCount; i < NpcList.Length; ++i)
                NpcList[i].gameObject.SetActive(false);
        }

        // Disables the start button until an NPC is selected.
        startBtn.isEnabled = selectedNpc != null;

        // Calls OnClickItem on the first entry only after every entry has been given its callback.
        if (NpcList != null && NpcList.Length > 0) NpcList[0].OnClickItem();
    }

    public override void OnExit()
    {
        base.OnExit();
    }

    public override void Refresh()
    {
        
    }

    private void OnSelectItem(NpcSelectItem selectItem)
    {
        // Plays the deselect animation on the previous choice before the new one is stored, so
        // only one entry looks selected.
        if (selectedNpc != null) selectedNpc.OnDeselectAnimation();

        selectedNpc = selectItem;

        selectedNpc.OnSelectAnimation();

        RefreshUI();
    }

    private void RefreshUI()
    {
        if (selectedNpc == null) return;

        // The mission text is looked up by the selected NPC's id in the NPC mission table.
        NpcMissionData temp = BaseTable<int, NpcMissionData, NpcMissionContainer,NpcMissionTable>.Instance.GetMissionData(selectedNpc._npc.npcID);

        MissionDesc.text =
            BaseTable<Evdebex.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem(temp.DescStringID);

        NpcName.text = selectedNpc._npc.name;

        startBtn.isEnabled = selectedNpc != null;
    }

    public void OnMissionStart()
    {
        // Requires room for one gear item before anything else is checked.
        if (!UIPopupShortcut.CheckGearInventory(1)) return;

        InGameTutorialSelectMode mode = MonoSingleton<GameManager>.instance.curGameMode as InGameTutorialSelectMode;

        if (selectedNpc == null)
        {
            return;
        }

        // The match type must be TUTORIAL before the mode receives the chosen NPC.
        MonoSingleton<GameManager>.instance.SetMatchType(MatchType.TUTORIAL);
        mode.OnSelected(selectedNpc._npc);
    }
}
