/*
 * When fired, spawns effect prefabs on the affected object, one per configured info. Each info's
 * max-level prefab replaces its normal one when the boxer's skill has reached the skill table's
 * MaxLevel. FireEvent does all the work and ProcessEvent does nothing.
 */
using System;
using UnityEngine;
using JaltaVan;

namespace Champion.NewReplay
{
    /// <summary>
    /// A sequence event that puts a skill's effect on its boxer (the affected object): each info's prefab, or its
    /// max-level prefab when the boxer's skill of that id is at its top level.
    /// </summary>
    [USequencerFriendlyName("Spawn Skill Effect")]
    [USequencerEvent("Custom/Spawn/Skill Effect")]
    public class USSpawnSkillEffectEvent : USEventBase
    {
        [Serializable]
        public class SpawnSkillEffectInfo
        {
            public int skillId;
            public string spawnPrefabName;
            public string maxLvSpawnPrefabName;
        }

        public SpawnSkillEffectInfo[] SpawnSkillEffectInfos = new SpawnSkillEffectInfo[0];

        public override void FireEvent()
        {
            GameObject owner = AffectedObject;
            if (owner == null)
                return;
            // boxer is null when the object has no Character; IsMaxLevel then returns false, so
            // the normal prefab is used.
            Character boxer = owner.GetComponent<Character>();
            foreach (SpawnSkillEffectInfo info in SpawnSkillEffectInfos)
            {
                string name = info.spawnPrefabName;
                // The max-level prefab is chosen only when one is named, and an info with neither
                // name spawns nothing.
                if (!string.IsNullOrEmpty(info.maxLvSpawnPrefabName) && IsMaxLevel(boxer, info.skillId))
                    name = info.maxLvSpawnPrefabName;
                if (!string.IsNullOrEmpty(name))
                    EffectObject.Create(owner, name);
            }
        }

        public override void ProcessEvent(float runningTime) { }

        private static bool IsMaxLevel(Character boxer, int skillId)
        {
            if (boxer == null || boxer.skillSystem == null)
                return false;
            // The table row is read before the loop. A matching skill with no row counts as not at
            // max level.
            Evdebex.Skill.SkillItemData data = Evdebex.Xml.BaseTable<int, Evdebex.Skill.SkillItemData, Evdebex.Skill.SkillContainer, Evdebex.Skill.SkillTable>.Instance.Get(skillId);
            // The first item with a matching Skill_ID decides. For example, a total level of 5
            // against a MaxLevel of 5 gives true, and 4 gives false.
            foreach (Evdebex.Skill.BaseSkillItem skill in boxer.skillSystem.GetAllSkillItem())
                if (skill != null && skill.Skill_ID == skillId)
                    return data != null && skill.GetSkillTotalLevel() >= data.MaxLevel;
            // A boxer without that skill is never at max level.
            return false;
        }
    }
}
