using Evdebex.Xml;
using UnityEngine;

/// <summary>
/// One opponent on the arcade world map: made from the group's item prefab, it keeps the NPC's data,
/// drives the card (UINpcItem) through locked, open and cleared looks, and reports clicks to its
/// group. The last NPC of a group is its boss.
/// </summary>
public class CharacterListItem : MonoBehaviour
{
    [SerializeField] private UINpcItem _card;
    [SerializeField] private GameObject _selectedMark;

    private UINpcGroup _group;

    public NpcCharacterData npcData { get; private set; }
    public bool isBoss { get; private set; }

    public bool isUnlocked
    {
        get { return npcData != null && MonoSingleton<PCDataManager>.instance.isUnlockNpc(npcData.npcID); }
    }

    private UINpcItem card
    {
        get
        {
            if (_card == null) _card = GetComponentInChildren<UINpcItem>();
            return _card;
        }
    }

    public static CharacterListItem Create(GameObject prefab, UINpcGroup group, NpcCharacterData data, Transform parent, bool isFinal)
    {
        GameObject go = (GameObject)Instantiate(prefab, parent);
        CharacterListItem item = go.GetComponent<CharacterListItem>();
        if (item == null) item = go.AddComponent<CharacterListItem>();
        item.Init(group, data, isFinal);
        return item;
    }

    public void Init(UINpcGroup group, NpcCharacterData data, bool isFinal)
    {
        _group = group;
        npcData = data;
        isBoss = isFinal;
        Deselect();
        RefreshToLevel();
    }

    /// <summary>Shows the card as the current progress has it: name, boss mark, lock and clear.</summary>
    public void RefreshToLevel()
    {
        if (card == null || npcData == null) return;
        card.SetNpcUI(npcData.name, null);
        card.SetBossMark(isBoss);
        card.Unlock(isUnlocked, "128,128,128,255");
        card.Clear(MonoSingleton<PCDataManager>.instance.IsClearNpc(npcData.npcID), npcData);
    }

    public void OnClick()
    {
        if (_group != null) _group.OnItemClick(this);
    }

    public void Select() { Select(false); }

    public void Select(bool force)
    {
        if (_selectedMark != null) _selectedMark.SetActive(true);
    }

    public void Deselect()
    {
        if (_selectedMark != null) _selectedMark.SetActive(false);
    }

    public void PlayClear()
    {
        if (card != null)
        {
            card.TweenRestart(UINpcItem.TweenType.Clear);
            card.Clear(true, npcData);
        }
        MonoSingleton<UIPanelManager>.instance.BroadcastToPanel("ArcadeWorldMap", "OnNpcClearEnd");
    }

    public void PlayUnlock()
    {
        if (card != null)
        {
            card.TweenRestart(UINpcItem.TweenType.UnLock);
            card.Unlock(true);
        }
        MonoSingleton<UIPanelManager>.instance.BroadcastToPanel("ArcadeWorldMap", "OnNpcUnlockEnd");
    }
}
