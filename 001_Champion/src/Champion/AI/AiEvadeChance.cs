/*
 * Resolves the chance that an AI evades a given attack, keyed by the attack's ID string. The AI's
 * evade table from AiTable forms the base. When play data is set, per-attack-type values are
 * derived from it, scaled by handler multipliers and a staff bonus, and capped by per-type maxima.
 * The setters only mark the cache dirty, and Get rebuilds it lazily before looking up. Handler and
 * maximum arrays are static and are loaded once from AiTable on first use.
 */
using TelteRex;
using Evdebex;
using Evdebex.AI;
using Evdebex.Shop;
using Evdebex.UserData;
using Evdebex.Xml;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Champion.AI
{
    public class AiEvadeChance : IPlayDataSet
    {
        /// <summary>
        /// Maps attack IDs or attack-type names to chances. It also gains entries for full IDs that
        /// were resolved through a fallback in Get.
        /// </summary>
        Dictionary<string, float> chances = new Dictionary<string, float>();
        /// <summary>
        /// Every setter raises this flag. Validate clears it only when AI data is present.
        /// </summary>
        bool dirty;
        AiData data;
        GamePlayData playData;

        public void Set(AiData newData)
        {
            data = newData;
            dirty = true;
        }

        public void Set(GamePlayData newData)
        {
            playData = newData;
            dirty = true;
        }

        /// <summary>
        /// Clears only the play data, so the next rebuild skips the play-data step while the AI
        /// data stays.
        /// </summary>
        public void Reset()
        {
            playData = null;
            dirty = true;
        }

        [Obsolete("클랜전에서 사용하던 기능으로 사용 방법이 결정 되지 않아 비활성화된 상태입니다.")]
        public void Set(float extraChance)
        {
            throw new NotImplementedException("[클랜전] 회피율 증가 브레이크 타임 선택지에 대한 처리 필요");
        }

        public float Get(Champion.Game.IAttackAttribute attack)
        {
            // A null attack yields 0 without triggering a rebuild.
            if(attack == null) return 0;

            float result = 0;

            if(dirty) Validate();
            // Lookup order is the exact ID, then the ID with a trailing _L or _R removed, then the
            // enum name of the attack type. For example, a missing "Jab_L" falls back to "Jab".
            if(chances.TryGetValue(attack.ID, out result) == false)
            {
                if(exSide.IsMatch(attack.ID) == true)
                {
                    string id = exSide.Replace(attack.ID, string.Empty);

                    if(chances.TryGetValue(id, out result) == true)
                    {
                        // The resolved value is cached under the full ID, so later calls for it
                        // hit the first lookup directly.
                        chances.Add(attack.ID, result);
                        return result;
                    }
                }

                if(attack.type != AttackType.Unknown)
                {
                    var EnumUtil = EnumUtil<AttackType>.Instance;

                    string id = EnumUtil.GetEnumString(attack.type);

                    if(chances.TryGetValue(id, out result) == true)
                    {
                        chances.Add(attack.ID, result);
                        return result;
                    }
                }
            }

            // If nothing matched, this is 0, because a failed TryGetValue leaves the default value
            // in result.
            return result;
        }

        void Validate()
        {
            // Without AI data nothing is rebuilt and the dirty flag stays set, so every Get tries
            // again.
            if(dirty == false || data == null) return;

            var chances = AiTable.Instance.GetEvadeChances(data.evadeId);

            // The table result is copied into a new dictionary. If the table returns null or
            // nothing, the previous entries remain.
            if (chances != null && chances.Count > 0)
                this.chances = chances.ToDictionary(p => p.Key, p => p.Value);

            if (playData != null)
            {
                var EnumUtil = EnumUtil<AttackType>.Instance;

                foreach (AttackType type in EnumUtil.EnumValues)
                {
                    if(type == AttackType.Unknown) continue;

                    int idx = (int)type - 1;     // AttackType.Jab = 1 부터 시작하니까
                    float evade1 = playData.GetEvadeChance01(idx);
                    float adjustStaff = 1;
                    //팀 스탯에서 방어 회피 스탯 보너스가 있다면, 전체 보너스 강화 회피스탯 추가
                    if(StaffManager.instance.IsEnemyStaffOfTypeActive(StaffOptionType.DEFENSE_EVASION))
                    {
                        // The constant is a percentage, so a value of 10 makes the multiplier 1.1.
                        adjustStaff += (Constants.instance.StaffIncreaseDefenceEvasionValue*0.01f);
                    }
                    // Example: evade 0.3 × handler 1.5 × staff 1.1 = 0.495. With a maximum of 0.4,
                    // the stored value is 0.4.
                    float value = Mathf.Min(evade1 * GetHandler(type) * adjustStaff, GetMaxValue(type));

                    // A non-positive result leaves the table's entry for that type in place.
                    if (value > 0)
                        this.chances[EnumUtil.GetEnumString(type)] = value;
                }

                // The clinch entry is always overwritten from play data, even with zero.
                this.chances[AttackAttributeTable.instance.clinchAttribute.ID] = playData.GetClinchEvadeChance();
            }

            dirty = false;
        }

        /// <summary>
        /// On the first call this fills three entries, starting at Jab and stepping the enum by one
        /// each time, from handler values named "EvadeChanceMax" plus the type name. Any missing
        /// key keeps a default of 1.
        /// </summary>
        static float GetMaxValue(AttackType type)
        {
            if (EvadeChanceMaxValues == null)
            {
                EvadeChanceMaxValues = new float[] { 1, 1, 1 };

                var attackType = AttackType.Jab;
                var EnumUtil = EnumUtil<AttackType>.Instance;
                var aiTable = AiTable.Instance;

                for (int i = 0; i < EvadeChanceMaxValues.Length; ++i)
                {
                    string name = string.Format("EvadeChanceMax{0}", EnumUtil.GetEnumString(attackType));

                    if (aiTable.HasHandlerValue(name) == true)
                        EvadeChanceMaxValues[i] = aiTable.GetHandlerValue<float>(name); // 회피 상승값의 Max 수치 적용

                    attackType = attackType + 1;
                }
            }

            // Types past the third index map to the last entry. For example, enum value 5 gives 4,
            // which clamps to 2.
            int idx = Mathf.Clamp((int)type - 1, 0, 2);    // AttackType.Jab = 1 부터 시작하니까

            return EvadeChanceMaxValues[idx];
        }

        /// <summary>
        /// This uses the same loading scheme as GetMaxValue, reading keys prefixed
        /// "EvadeChanceHandler". The default of 1 leaves the play-data chance unscaled.
        /// </summary>
        static float GetHandler(AttackType type)
        {
            if (EvadeChanceHandlers == null)
            {
                EvadeChanceHandlers = new float[] { 1, 1, 1 };

                var attackType = AttackType.Jab;
                var EnumUtil = EnumUtil<AttackType>.Instance;
                var aiTable = AiTable.Instance;

                for (int i = 0; i < EvadeChanceHandlers.Length; ++i)
                {
                    string name = string.Format("EvadeChanceHandler{0}", EnumUtil.GetEnumString(attackType));

                    if (aiTable.HasHandlerValue(name) == true)
                        EvadeChanceHandlers[i] = aiTable.GetHandlerValue<float>(name);

                    attackType = attackType + 1;
                }
            }

            int idx = Mathf.Clamp((int)type - 1, 0, 2);    // AttackType.Jab = 1 부터 시작하니까

            return EvadeChanceHandlers[idx];
        }

        /// <summary>
        /// These are shared by all instances and loaded once, so table changes after the first use
        /// are not picked up.
        /// </summary>
        static float[] EvadeChanceMaxValues;
        static float[] EvadeChanceHandlers;
        /// <summary>
        /// Matches a trailing "_L" or "_R" side suffix on an attack ID.
        /// </summary>
        static Regex exSide = new Regex("_(L|R)$");
    }
}
