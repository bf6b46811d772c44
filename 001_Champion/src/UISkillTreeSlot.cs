using Champion.Skill;
using Champion.UI;
using Evdebex.Skill;
using UnityEngine;

/// <summary>
/// One skill slot of the skill tree: shows the skill equipped there in the current preset, or a lock
/// with the unlock price when the preset lacks the slot; a click goes to the panel.
/// </summary>
public class UISkillTreeSlot : MonoBehaviour
{
    [SerializeField] private UITexture skillIcon;
    [SerializeField] private GameObject lockRoot;
    [SerializeField] private UILabel priceLabel;
    [SerializeField] private GameObject selectButton;

    private UISkillTreePanel panel;

    public int slotIndex { get; private set; }
    public bool isLock { get; private set; }
    public bool stance { get { return slotIndex == SkillManager.StanceSlotIdx; } }

    /// <summary>The player's skill equipped in this slot, or null.</summary>
    public SkillItem SlotSkill { get; private set; }

    public void Init(int slotIdx, UISkillTreePanel owner)
    {
        slotIndex = slotIdx;
        panel = owner;
        Refresh();
    }

    public void Refresh()
    {
        SkillPreset preset = MonoSingleton<PCDataManager>.instance.GetSkillPreset();
        SkillSlotItem slot = preset != null ? preset.Get((byte)slotIndex) : null;
        isLock = slot == null;
        SlotSkill = slot != null ? MonoSingleton<PCDataManager>.instance.GetSkill(slot.EquippedSkillId) : null;
        if (lockRoot != null) lockRoot.SetActive(isLock);
        if (skillIcon != null)
        {
            skillIcon.gameObject.SetActive(SlotSkill != null);
            if (SlotSkill != null) skillIcon.Set(SlotSkill.data);
        }
    }

    public void SetUnlockPrice(int price)
    {
        if (priceLabel != null) priceLabel.text = price.ToString();
    }

    public void SetSelectable(bool on)
    {
        if (selectButton != null) selectButton.SetActive(on);
    }

    public void OnClick()
    {
        if (panel != null) panel.SelectedSkillSlot(this);
    }
}
