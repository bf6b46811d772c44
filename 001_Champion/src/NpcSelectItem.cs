using System;
using UnityEngine;

/// <summary>
/// One opponent to pick in the tutorial select panel: shows its name, tells the panel when clicked,
/// and plays a select or deselect look.
/// </summary>
public class NpcSelectItem : MonoBehaviour
{
    [SerializeField] private UILabel _nameLabel;
    [SerializeField] private GameObject _selectedMark;
    [SerializeField] private PlayMakerFSM _fsm;

    private Action<NpcSelectItem> _onSelect;

    public NpcCharacterData _npc { get; private set; }

    public void Init(NpcCharacterData npc, Action<NpcSelectItem> onSelect)
    {
        _npc = npc;
        _onSelect = onSelect;
        if (_nameLabel != null && npc != null) _nameLabel.text = npc.name;
        if (_selectedMark != null) _selectedMark.SetActive(false);
    }

    public void OnClickItem()
    {
        if (_onSelect != null) _onSelect(this);
    }

    public void OnSelectAnimation() { Show(true); }

    public void OnDeselectAnimation() { Show(false); }

    private void Show(bool selected)
    {
        if (_selectedMark != null) _selectedMark.SetActive(selected);
        if (_fsm != null) _fsm.SendEvent(selected ? "Select" : "Deselect");
    }
}
