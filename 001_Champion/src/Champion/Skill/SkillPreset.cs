using System.Collections;
using System.Collections.Generic;
using Evdebex.Skill;

namespace Champion.Skill
{
    /// <summary>
    /// One skill preset: the skill slots that belong to it, by slot index. A slot that exists is
    /// unlocked; its EquippedSkillId is the skill it holds.
    /// </summary>
    public class SkillPreset : IEnumerable<SkillSlotItem>
    {
        private readonly SortedDictionary<byte, SkillSlotItem> slots = new SortedDictionary<byte, SkillSlotItem>();

        public byte presetIdx { get; private set; }

        public int Count { get { return slots.Count; } }

        public SkillPreset(byte presetIdx)
        {
            this.presetIdx = presetIdx;
        }

        /// <summary>
        /// Builds a preset from a profile's slot list, taking the index of its first slot (or the
        /// default preset when there is none). With equippedOnly, slots not flagged IsEquipped are left out.
        /// </summary>
        public SkillPreset(List<SkillSlotItem> slotList, bool equippedOnly)
        {
            presetIdx = (slotList != null && slotList.Count > 0) ? slotList[0].SkillPresetIdx : SkillManager.DefaultPresetId;
            if (slotList == null) return;
            for (int i = 0; i < slotList.Count; i++)
            {
                if (slotList[i] != null && (!equippedOnly || slotList[i].IsEquipped))
                    Set(slotList[i]);
            }
        }

        public SkillSlotItem Get(byte slotIdx)
        {
            SkillSlotItem slot;
            slots.TryGetValue(slotIdx, out slot);
            return slot;
        }

        public void Set(SkillSlotItem slot)
        {
            slots[slot.SlotIdx] = slot;
        }

        /// <summary>Adds an empty slot (a newly unlocked one) unless the preset already has it.</summary>
        public void Create(byte slotIdx)
        {
            if (!slots.ContainsKey(slotIdx))
                slots.Add(slotIdx, new SkillSlotItem { SlotIdx = slotIdx, SkillPresetIdx = presetIdx });
        }

        public SkillSlotItem Find(int skillId)
        {
            foreach (SkillSlotItem slot in slots.Values)
            {
                if (slot.EquippedSkillId != 0 && slot.EquippedSkillId == skillId)
                    return slot;
            }
            return null;
        }

        public bool IsEquipped(int skillId)
        {
            return Find(skillId) != null;
        }

        public List<SkillSlotItem> ToList()
        {
            return new List<SkillSlotItem>(slots.Values);
        }

        public IEnumerator<SkillSlotItem> GetEnumerator() { return slots.Values.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
