/*
 * Static combat rules for a boxing match. Given a hitter and a target Character, the code decides
 * how an attack resolves and how much DP, HP and SP damage it deals, and it derives speeds,
 * timings, recovery amounts and result-screen scores from game constants, gear options and skill
 * abilities. CalcAttackResult is the main path: it ranks evade, mega punch, clinch, block and hit
 * checks into one AttackResultType, adjusts an AttackFlag for counter, critical and armor cases,
 * then calls Damage.CalcDamage. CalcDamage adds base, combo and skill damage and multiplies the
 * sum by passive, state, defense, critical, groggy and block scales. Many per-attack helpers read
 * hitter.curAttack and the type-keyed tables at the top without a null check, so curAttack must be
 * set first. Score and settlement functions read match-wide state from GameManager and the
 * Constants singleton, and the nested Option class turns gear option values, mostly per-mille,
 * into rates.
 */
using Evdebex.InGame;
using Evdebex.Common;
using Evdebex.Constants;
using Evdebex.GameItem;
using Evdebex.MatchRound;
using Evdebex.Replay;
using Evdebex.Security;
using Evdebex.Skill;
using Evdebex.Stat;
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public static class GameLogicFunc
{
    #region CalcShock / CalcStuckChance / CalcAttackSpeedDown / CalcWeavingBlockChance

    /// <summary>
    /// Rate table read by GetDamageRateByHook, slot = attack type value minus one. It scales the
    /// synergy damage in GetSkillSynergyDamage and the advantage value in CalcRateSkillAdvantage.
    /// It is a public mutable array, so any change applies to every later call.
    /// </summary>
    public static float[] DamageRateByHook = new float[] { 0.221f, 1f, 1.4746313f };

    /// <summary>
    /// Converts the attack type to a zero-based slot by subtracting one. A type whose value is zero
    /// or below, or past the end of the three-entry table, yields 0, which cancels any damage it
    /// multiplies.
    /// </summary>
    public static float GetDamageRateByHook(AttackType type)
    {
        var idx = (int)type - 1;
        if (idx < 0 || idx >= DamageRateByHook.Length)
            return 0f;
        return DamageRateByHook[idx];
    }

    /// <summary>
    /// Signature shared by the per-ability chance calculators below, so CalcInvokeChance can pick
    /// one from a table and call it without a switch.
    /// </summary>
    private delegate float CalcInvokeChanceFunc(Character hitter, Character target, SkillItemData skill, SkillAbilityItemData invokeAbility);
    /// <summary>
    /// Keyed by a buff's MainAbilityType. Only these four abilities get resist-aware chance math.
    /// Any other buff falls back to the raw AbilityValue in CalcInvokeChance.
    /// </summary>
    private static Dictionary<SkillAbilityType, CalcInvokeChanceFunc> invokeChanceFuncTable = new Dictionary<SkillAbilityType, CalcInvokeChanceFunc>
    {
        { SkillAbilityType.ShockChange, CalcShockChance },
        { SkillAbilityType.IncreaseTargetAttackSpeedByShockAndSpeed, CalcAttackSpeedDownChance},
        { SkillAbilityType.WeavingBlockChange, CalcWeavingBlockChance},
        { SkillAbilityType.StuckChance, CalcWeavingStuckChance},
    };

    /// <summary>
    /// This map and the ones below translate Jab, Hook and Uppercut into the matching per-type
    /// ability id. The Get helpers start from NONE so callers can skip the target lookup when the
    /// attack type has no entry.
    /// </summary>
    private static Dictionary<AttackType, SkillAbilityType> ShockResistValues = new Dictionary<AttackType, SkillAbilityType>()
    {
        {AttackType.Jab, SkillAbilityType.ShockResistValueJab},
        {AttackType.Hook, SkillAbilityType.ShockResistValueHook},
        {AttackType.Uppercut, SkillAbilityType.ShockResistValueUpper}
    };

    private static SkillAbilityType GetShockResistValueAbility(AttackType attackType)
    {
        var ability = SkillAbilityType.NONE;
        ShockResistValues.TryGetValue(attackType, out ability);
        return ability;
    }

    private static Dictionary<AttackType, SkillAbilityType> ShockResistRates = new Dictionary<AttackType, SkillAbilityType>()
    {
        {AttackType.Jab, SkillAbilityType.ShockResistChanceJab},
        {AttackType.Hook, SkillAbilityType.ShockResistChanceHook},
        {AttackType.Uppercut, SkillAbilityType.ShockResistChanceUpper}
    };

    private static SkillAbilityType GetShockResistRateAbility(AttackType attackType)
    {
        var ability = SkillAbilityType.NONE;
        ShockResistRates.TryGetValue(attackType, out ability);
        return ability;
    }

    private static Dictionary<AttackType, SkillAbilityType> AttackSpeedDownResists = new Dictionary<AttackType, SkillAbilityType>()
    {
        {AttackType.Jab, SkillAbilityType.AttackSpeedDownResistJab},
        {AttackType.Hook, SkillAbilityType.AttackSpeedDownResistHook},
        {AttackType.Uppercut, SkillAbilityType.AttackSpeedDownResistUpper}
    };

    private static SkillAbilityType GetAttackSpeedDownResistAbility(AttackType attackType)
    {
        var ability = SkillAbilityType.NONE;
        AttackSpeedDownResists.TryGetValue(attackType, out ability);
        return ability;
    }

    private static Dictionary<AttackType, SkillAbilityType> WeavingBlockResists = new Dictionary<AttackType, SkillAbilityType>()
    {
        {AttackType.Jab, SkillAbilityType.WeavingBlockResistJab},
        {AttackType.Hook, SkillAbilityType.WeavingBlockResistHook},
        {AttackType.Uppercut, SkillAbilityType.WeavingBlockResistUpper},
    };

    private static SkillAbilityType GetWeavingBlockResistAbility(AttackType attackType)
    {
        var ability = SkillAbilityType.NONE;
        WeavingBlockResists.TryGetValue(attackType, out ability);
        return ability;
    }

    private static Dictionary<AttackType, SkillAbilityType> VampireAbilities = new Dictionary<AttackType, SkillAbilityType>()
    {
        {AttackType.Jab, SkillAbilityType.VampireChanceJab},
        {AttackType.Hook, SkillAbilityType.VampireChanceHook},
        {AttackType.Uppercut, SkillAbilityType.VampireChanceUpper}
    };

    private static Dictionary<AttackType, SkillAbilityType> VampireResistsAbilities = new Dictionary<AttackType, SkillAbilityType>()
    {
        {AttackType.Jab, SkillAbilityType.VampireResistJab},
        {AttackType.Hook, SkillAbilityType.VampireResistHook},
        {AttackType.Uppercut, SkillAbilityType.VampireResistUpper}
    };

    private static SkillAbilityType GetVampireResistAbility(AttackType attackType)
    {
        var ability = SkillAbilityType.NONE;
        VampireResistsAbilities.TryGetValue(attackType, out ability);
        return ability;
    }

    /// <summary>
    /// Three-entry ability lists indexed by attack type value minus one in CalcRateSkillPassive.
    /// Their order must stay aligned with that index, or a hit reads another slot's passive.
    /// </summary>
    private static readonly SkillAbilityType[] _abilities_rage = new SkillAbilityType[] { SkillAbilityType.IncreaseBaseDamageBodyByRage, SkillAbilityType.IncreaseBaseDamageHeadByRage, SkillAbilityType.IncreaseBaseDamageLegByRage };
    private static readonly SkillAbilityType[] _abilities_shock = new SkillAbilityType[] { SkillAbilityType.ShockHitDamagePercent, SkillAbilityType.ShockHookHitDamagePercent, SkillAbilityType.ShockUpperHitDamagePercent };
    private static readonly SkillAbilityType[] _abilities_guard = new SkillAbilityType[] { SkillAbilityType.GuardBodyDamagePercent, SkillAbilityType.GuardHeadDamagePercent, SkillAbilityType.GuardLegDamagePercent };
    private static readonly SkillAbilityType[] _abilities_weaving = new SkillAbilityType[] { SkillAbilityType.WeavingBodyDamagePercent, SkillAbilityType.WeavingHeadDamagePercent, SkillAbilityType.WeavingLegDamagePercent };


    #region CalcAttackSpeedDownChance AttackTypeValueHook
    /// <summary>
    /// Result is the hitter's flat IncreaseBaseDamageBySkill ability plus a state-buff bonus for
    /// the current attack slot. The bonus is reduced by the target's matching
    /// DecreaseTargetAttackSkill passive and never goes below zero.
    /// </summary>
    private static float GetIncreaseBaseDamageBySkill(Character hitter, Character target)
    {
        var ret = hitter.GetSkillExecuteAbility(SkillAbilityType.IncreaseBaseDamageBySkill);
        var skill_value = 0f;
        var idx = (int)hitter.curAttack.type - 1;

        SkillAbilityType[] abilities = new SkillAbilityType[] {
                            SkillAbilityType.IncreaseBaseDamageBodyTargetAttackSkill,
                            SkillAbilityType.IncreaseBaseDamageHeadTargetAttackSkill,
                            SkillAbilityType.IncreaseBaseDamageLegTargetAttackSkill};

        if (idx >= 0 && idx < abilities.Length)
        {
            skill_value = hitter.GetBuffAbilityValue(SkillAbilityType.IncreaseBaseDamageByState, abilities[idx]);
        }


        var target_value = 0f;
        // The target's reduction is looked up only when there is a bonus to cut. A groggy target,
        // or one in the middle of its own mega punch, gets no reduction.
        if (skill_value > 0f && !target.isGroggy && !target.isPlayingMegaPunch)
        {
            SkillAbilityType[] abilities_smt =
            {
                SkillAbilityType.DecreaseTargetAttackSkillBody,
                SkillAbilityType.DecreaseTargetAttackSkillHead,
                SkillAbilityType.DecreaseTargetAttackSkillLeg
            };
            if (idx >= 0 && idx < abilities_smt.Length)
            {
                target_value = target.GetPassiveSkillExecuteAbility(abilities_smt[idx]);
            }
        }

        // Example: flat 5, buff 12, target reduction 20 gives 5 + max(12 - 20, 0) = 5. With a
        // reduction of 4 it gives 5 + 8 = 13.
        return ret + Mathf.Max(skill_value - target_value, 0f);
    }
    #endregion

    /// <summary>
    /// Only ExecuteChangeForStateReceive abilities count. Their percent value becomes a 0..1
    /// fraction, so 35 becomes 0.35. A null or other ability gives 0.
    /// </summary>
    public static float CalcExecuteChance(SkillAbilityItemData ability)
    {
        if (ability == null || ability.AbilityType != SkillAbilityType.ExecuteChangeForStateReceive)
        {
            return 0f;
        }

        return ability.AbilityValue * 0.01f;
    }

    /// <summary>
    /// Returns 0 unless both the buff and the ability are given. The buff's main ability type
    /// selects a resist-aware calculator from invokeChanceFuncTable. Without a match, the ability's
    /// own value is used unchanged.
    /// </summary>
    public static float CalcInvokeChance(Character hitter, Character target, SkillItemData skill, SkillAbilityItemData invokeAbility, BuffItemData buffData)
    {
        float chance = 0f;
        if (buffData != null && invokeAbility != null)
        {
            CalcInvokeChanceFunc funcChance = null;
            invokeChanceFuncTable.TryGetValue(buffData.MainAbilityType, out funcChance);
            if (funcChance != null)
            {
                chance = funcChance(hitter, target, skill, invokeAbility);
            }
            else
            {
                // Non-table buffs ignore every target resist, so their chance is exactly the
                // configured AbilityValue.
                chance = invokeAbility.AbilityValue;
            }
        }

        return chance;
    }

    /// <summary>
    /// Shock chance starts from the ability value. It subtracts the target's flat resist value and
    /// a percent-of-shock resist, both keyed by attack type, then the target's gear fixed resist
    /// for that type, and floors the result at zero. Example: shock 40, resist rate 25, resist
    /// value 5, gear 3 gives 40 - 5 - 10 = 25, then 22.
    /// </summary>
    private static float CalcShockChance(Character hitter, Character target, SkillItemData skill, SkillAbilityItemData invokeAbility)
    {
        float controlAmount = 0f;
        float originControlValue = 0f;
        float originControlRate = 0f;
        float controlRate = 0f;
        float shockValue = invokeAbility.AbilityValue;

        var ability = GetShockResistRateAbility(hitter.curAttack.type);
        if (ability != SkillAbilityType.NONE)
        {
            controlRate = target.GetPassiveSkillExecuteAbility(ability);
            if (controlRate > 0f)
            {
                // The rate resist is a percentage of the incoming shock value, not of 100. It only
                // applies when the target has a positive rate.
                originControlRate = shockValue * controlRate * 0.01f;
            }
        }

        ability = GetShockResistValueAbility(hitter.curAttack.type);
        if (ability != SkillAbilityType.NONE)
        {
            originControlValue = target.GetPassiveSkillExecuteAbility(ability);
        }

        // The intermediate value is clamped to zero and rounded to two decimals before the gear
        // subtraction. The gear step can push it negative again, which is why a second clamp
        // follows.
        controlAmount = (float)MathExt.RoundTo(Mathf.Max(0f, shockValue - originControlValue - originControlRate), 2);

        // Attack types other than Jab, Hook and Uppercut skip the gear resist entirely.
        switch (hitter.curAttack.type)
        {
            case AttackType.Jab:
                controlAmount -= target.stats.GetSpecialExtraLevel(GearOptionType.ShockResistFixedValueJab);
                break;
            case AttackType.Hook:
                controlAmount -= target.stats.GetSpecialExtraLevel(GearOptionType.ShockResistFixedValueHook);
                break;
            case AttackType.Uppercut:
                controlAmount -= target.stats.GetSpecialExtraLevel(GearOptionType.ShockResistFixedValueUpper);
                break;
        }

        controlAmount = Mathf.Max(0f, controlAmount);

        return controlAmount;
    }

    /// <summary>
    /// Stuck chance applies only to a target that was evading and is now in the Hit state. Any
    /// other hit returns 0. The ability value is reduced by the target's per-type gear level and
    /// floored at zero, with no rounding.
    /// </summary>
    private static float CalcWeavingStuckChance(Character hitter, Character target, SkillItemData skill, SkillAbilityItemData invokeAbility)
    {
        // Both the previous state and the current state are needed. A target hit while standing
        // still, or still evading, is not a candidate.
        var isHitOnEvade = target.CheckPrevState(BoxerState.Evade) && target.CheckState(BoxerState.Hit);
        if (!isHitOnEvade)
        {
            return 0f;
        }

        float chance = 0f;

        float attackValue = invokeAbility.AbilityValue;
        float finalValue;

        finalValue = attackValue;

        switch (hitter.curAttack.type)
        {
            case AttackType.Jab:
                finalValue -= target.stats.GetSpecialExtraLevel(GearOptionType.WeavingStuckProbabilityDownJab);
                break;
            case AttackType.Hook:
                finalValue -= target.stats.GetSpecialExtraLevel(GearOptionType.WeavingStuckProbabilityDownHook);
                break;
            case AttackType.Uppercut:
                finalValue -= target.stats.GetSpecialExtraLevel(GearOptionType.WeavingStuckProbabilityDownUpper);
                break;
        }

        chance = Mathf.Max(0f, finalValue);

        return chance;
    }

    /// <summary>
    /// Chance = ability value minus the target's attack-speed-down resist for this attack type,
    /// floored at 0 and rounded to two decimals. Example: 30 against resist 12.5 gives 17.5. An
    /// unmapped attack type means no resist.
    /// </summary>
    private static float CalcAttackSpeedDownChance(Character hitter, Character target, SkillItemData skill, SkillAbilityItemData invokeAbility)
    {
        float controlAmount = 0f;
        float originControlValue = 0f;
        float attackValue = invokeAbility.AbilityValue;

        var ability = GetAttackSpeedDownResistAbility(hitter.curAttack.type);
        if (ability != SkillAbilityType.NONE)
        {
            originControlValue = target.GetPassiveSkillExecuteAbility(ability);
        }

        controlAmount = (float)MathExt.RoundTo(Mathf.Max(0f, attackValue - originControlValue), 2);

        return controlAmount;
    }

    /// <summary>
    /// Same shape as the speed-down chance, using the weaving-block resist. For example, 20 against
    /// resist 25 gives 0.
    /// </summary>
    private static float CalcWeavingBlockChance(Character hitter, Character target, SkillItemData skill, SkillAbilityItemData invokeAbility)
    {
        float controlAmount = 0f;
        float originControlValue = 0f;
        float attackValue = invokeAbility.AbilityValue;

        var ability = GetWeavingBlockResistAbility(hitter.curAttack.type);
        if (ability != SkillAbilityType.NONE)
        {
            originControlValue = target.GetPassiveSkillExecuteAbility(ability);
        }

        controlAmount = (float)MathExt.RoundTo(Mathf.Max(0f, attackValue - originControlValue), 2);

        return controlAmount;
    }
    #endregion

    //흡혈 함수
    public static float CalcVampireDP(Character hitter, Character target, float damageDP)
    {
        // Lifesteal in DP. Nothing is returned when there is no damage or the hitter's recovery is
        // blocked. The percent is the hitter's per-type passive minus the target's per-type
        // resist, floored at 0, applied to damageDP.
        if (damageDP <= 0f || hitter.IsRecoveryBlock())
            return 0f;

        float vampireValue = 0f;
        //공격방식에 따른 흡혈 능력치 파악 ( 스킬에 해당하는 능력치만 가지고 옴 )
        SkillAbilityType ability = 0;
        VampireAbilities.TryGetValue(hitter.curAttack.type, out ability);
        if (ability != SkillAbilityType.NONE)
        {
            vampireValue = hitter.GetPassiveSkillExecuteAbility(ability);
        }

        // A hitter without the passive for this attack type exits before the target's resist is
        // read.
        if (vampireValue == 0f)
            return 0f;

        //상대방을 흡혈에 저항하는 Ability값을 가져옴
        float originControlValue = 0f;
        ability = GetVampireResistAbility(hitter.curAttack.type);
        if (ability != SkillAbilityType.NONE)
        {
            originControlValue = target.GetPassiveSkillExecuteAbility(ability);
        }

        //흡혈 = 흡혈된 값 - 상대의 흡혈 저항 (흡혈은 나의 행동에 대한 스킬, 상대의 흡혈저항은 노추)
        float vampire = Mathf.Max(0, vampireValue - originControlValue);

        //최종 계산된 데미지를 기반으로 DP 계산
        float attackVampireDP = damageDP * vampire * 0.01f;

        // Example: damageDP 200, vampire passive 15, target resist 5 gives 200 * 10 * 0.01 = 20 DP
        // returned to the hitter.
        return attackVampireDP;
    }

    /// <summary>
    /// True when the target is not groggy and the hitter's staminaGauge_thenAttack has reached the
    /// active value from the Constants singleton. It gates the deterioration bonus in
    /// GetSkillSpecialCharacterDamage.
    /// </summary>
    public static bool CheckStaminaBurning(Character hitter, Character target)
    {
        if (target.isGroggy)
            return false;

        return hitter.staminaGauge_thenAttack >= MonoSingleton<Constants>.instance.staminaBurningActiveValue;
    }

    #region CheckBlock
    /// <summary>
    /// Blocking depends only on the target's Block state. Attack type and side do not matter here,
    /// unlike CheckEvade.
    /// </summary>
    public static bool CheckBlock(Character hitter, Character target)
    {
        return target.CheckState(BoxerState.Block);
    }
    #endregion

    #region CheckBlockBreak

    /// <summary>
    /// Checked in this order: not blocking, no current attack, or the block-break tutorial option
    /// inactive gives false. Then the hitter's forced state wins. Only the remaining case rolls the
    /// computed chance.
    /// </summary>
    public static bool CheckBlockBreak(Character hitter, Character target)
    {
        if (!CheckBlock(hitter, target) || hitter.curAttack == null || TutorialManager.Use && !MonoSingleton<TutorialManager>.instance.IsTutorialOptionActive(TutorialOptionType.BlockBreak))
            return false;

        // ForceState overrides any chance roll, so scripted sequences can guarantee or forbid a
        // block break.
        if (hitter.blockBreakState == ForceState.Active)
            return true;

        if (hitter.blockBreakState == ForceState.Deactive)
            return false;

        // BaseBlockBreak => 블럭 브레이크 찬스 = (평타 블럭브레이크 찬스 × ( 치명타+1))/((치명타+1)의 상수제곱

        var blockBreakChance = CalcBlockBreakChance(hitter, target);

        // Gear resist levels are whole percentage points, so a level of 5 lowers a 0.19 chance to
        // 0.14.
        switch (hitter.curAttack.type)
        {
            case AttackType.Jab:
                blockBreakChance -= target.stats.GetSpecialExtraLevel(GearOptionType.BlockBreakProbabilityResistJab) * 0.01f;
                break;
            case AttackType.Hook:
                blockBreakChance -= target.stats.GetSpecialExtraLevel(GearOptionType.BlockBreakProbabilityResistHook) * 0.01f;
                break;
            case AttackType.Uppercut:
                blockBreakChance -= target.stats.GetSpecialExtraLevel(GearOptionType.BlockBreakProbabilityResistUpper) * 0.01f;
                break;
        }

        blockBreakChance = Mathf.Max(0, blockBreakChance);

        // The chance is a 0..1 probability here, floored at zero just above.
        return RandomExtensions.Random01(blockBreakChance);
    }

    #endregion

    #region CheckPerfectBlock

    /// <summary>
    /// Requires the hitter to be in Attack state with a current attack. Any positive resist level
    /// on the target for that attack type turns a block into a perfect block, with no random roll.
    /// </summary>
    public static bool CheckPerfectBlock(Character hitter, Character target)
    {
        if (!hitter.CheckState(BoxerState.Attack) || hitter.curAttack == null)
            return false;

        var level = target.stats.GetResistLevel(hitter.curAttack.type);

        if (level > 0)
            return true;

        return false;
    }

    /// <summary>
    /// Unknown attack types map to NONE, and the target's passive lookup is then done for NONE.
    /// </summary>
    private static SkillAbilityType GetBlockBreakResistType(AttackType attackType)
    {
        switch (attackType)
        {
            case AttackType.Jab:
                return SkillAbilityType.BlockBreakResistJab;
            case AttackType.Hook:
                return SkillAbilityType.BlockBreakResistHook;
            case AttackType.Uppercut:
                return SkillAbilityType.BlockBreakResistUpper;
            default:
                return SkillAbilityType.NONE;
        }
    }

    /// <summary>
    /// Returns a 0..1 chance. A base rate is scaled by the hitter's critical level, multiplied by
    /// what the target's resist leaves, and then a flat passive bonus is added. The resist does not
    /// reduce that passive bonus.
    /// </summary>
    private static float CalcBlockBreakChance(Character hitter, Character target)
    {
        if (hitter.curAttack == null)
            return 0f;

        // BaseBlockBreak => 블럭 브레이크 찬스 = (평타 블럭브레이크 찬스 × ( 치명타+1))/((치명타+1)의 상수제곱
        var baseBlockBreakRate = Constants.GetBlockBreakRate(hitter.curAttack.type);
        // Critical level drives both the multiplier and the divisor of the base formula below, and
        // the constant is its exponent.
        var criticalLevel = hitter.stats.GetCriticalLevel(hitter.curAttack.type);
        var junValue = Constants.constants[(int)ConstantsType.CriticalPassivePerBlockBreakSquare];

        // Example: rate 0.3, critical level 3, exponent 1.5 gives 0.3 * 4 / 4^1.5 = 1.2 / 8 =
        // 0.15. With an exponent of 1 the level cancels and the base rate is kept.
        var baseBlock = Mathf.Max(0, baseBlockBreakRate * (criticalLevel + 1) / Mathf.Pow(criticalLevel + 1, (float)junValue));


        // 시즌 1 - 업데이트 후 블럭 브레이크 찬스 (캐릭터별) = 블럭 브레이크 찬스 (캐릭터별) + 평타 블럭 브레이크 보정 (패시브)
        var passiveBlock = 0f;
        var passiveValue = 0f;
        var curAttackIdx = (int)hitter.curAttack.type - 1;
        SkillAbilityType[] abilities =
        {
                SkillAbilityType.BlockBreakPassiveJab,
                SkillAbilityType.BlockBreakPassiveHook,
                SkillAbilityType.BlockBreakPassiveUpper,
            };
        // Passive block-break values are percentages. A passive of 10 adds 0.1 after the resist is
        // applied.
        if (curAttackIdx >= 0 && curAttackIdx < abilities.Length)
        {
            passiveValue = hitter.GetPassiveSkillExecuteAbility(abilities[curAttackIdx]);
            if (passiveValue > 0f)
            {
                passiveBlock = passiveValue * 0.01f;
            }
        }

        // 블럭 브레이크 저항 체크
        var finalBlock = 1f;

        // The resist ability is read even for unmapped types, and then a NONE lookup is made.
        var resistType = GetBlockBreakResistType(hitter.curAttack.type);
        var resistValue = target.GetPassiveSkillExecuteAbility(resistType);
        if (resistValue > 0f)
        {
            var resistK = (float)Constants.constants[(int)ConstantsType.BlockBreakResistMultiple];
            // The resist fraction is capped at 1, so finalBlock stays within 0..1. Example: resist
            // 20 with multiple 0.02 gives 1 - 0.4 = 0.6.
            finalBlock = 1f - Mathf.Min(resistValue * resistK, 1f);
        }

        // 최종 블럭 브레이크 판정 찬스 = 블럭 브레이크 판정 찬스 (패시브 + 평타)
        var resultBlock = Mathf.Clamp01(baseBlock * finalBlock + passiveBlock);

        // Continuing the examples: 0.15 * 0.6 + 0.1 = 0.19, clamped to 0..1.
        return resultBlock;
    }
    #endregion

    #region CheckEvade

    /// <summary>
    /// A hit is evaded only while the target is in Evade state and the attack comes from the other
    /// side than the one the target is on.
    /// </summary>
    public static bool CheckEvade(Character hitter, Character target)
    {
        if (!target.CheckState(BoxerState.Evade) || hitter.curAttack == null)
            return false;

        return CheckEvadeSide(hitter.curAttack.side, target.curSide);
    }

    /// <summary>
    /// Sides must differ. Weaving toward the punch's own side does not avoid it.
    /// </summary>
    public static bool CheckEvadeSide(SideType attack, SideType evade)
    {
        return attack != evade;
    }
    #endregion

    #region CheckClinchBlock
    /// <summary>
    /// Rolls the target's ClinchBlockPercent as a percentage. No passive means no roll and no
    /// block.
    /// </summary>
    public static bool CheckClinchBlock(Character target)
    {
        var clinchBlockPercent = target.GetPassiveSkillExecuteAbility(SkillAbilityType.ClinchBlockPercent);
        if (clinchBlockPercent > 0f)
        {
            return clinchBlockPercent.RandomPercent();
        }

        return false;
    }

    #endregion

    #region CalcClinchResult
    /// <summary>
    /// A clinch does no damage. It becomes a Miss if the target is evading at that moment and a
    /// Clinch otherwise.
    /// </summary>
    public static AttackResult CalcClinchResult(Character hitter, Character target)
    {
        AttackResultType type = AttackResultType.Invalid;

        if (target.CheckState(BoxerState.Evade))
        {
            type = AttackResultType.Miss;
        }
        else
        {
            type = AttackResultType.Clinch;
        }

        return new AttackResult(hitter, target, type, 0f, 0f, 0f, AttackFlag.None, SkillAbilityType.NONE);
    }

    #endregion

    #region CalcAttackResult

    /// <summary>
    /// Decides the outcome of one punch. The first matching check in the if-chain wins. Mega punch
    /// results then get only the mega-armor roll. All other results get counter, critical,
    /// stop-groggy and super-armor adjustments before damage is calculated and a Down flag is set.
    /// </summary>
    public static AttackResult CalcAttackResult(Character hitter, Character target)
    {
        var flag = AttackFlag.None;
        var type = AttackResultType.Invalid;

        // The MegaPunch flag is set before the evade check, so an evaded mega punch stays a Miss
        // but still carries the flag.
        if (CheckMegaPunch(hitter, target))
            flag |= AttackFlag.MegaPunch;

        // Evade is tested before mega punch, clinch and block, so a correct weave beats every
        // other outcome.
        if (CheckEvade(hitter, target))
        {
            type = AttackResultType.Miss;
        }
        else if (CheckMegaPunch(hitter, target))
        {
            type = AttackResultType.MegaPunch;
        }
        else if (CheckClinchTry(hitter, target))
        {
            type = AttackResultType.Clinch;
        }
        else if (CheckBlock(hitter, target))
        {
            if (CheckBlockBreak(hitter, target))
            {
                type = AttackResultType.BlockBreak;
            }
            else if (CheckPerfectBlock(hitter, target))
            {
                type = AttackResultType.PerfectBlock;
            }
            else
            {
                type = AttackResultType.Block;
            }
        }
        else if (CheckDamaged(hitter, target))
        {
            type = AttackResultType.Damaged;
        }
        else
        {
            type = AttackResultType.Hit;
        }

        // A MegaPunch result skips the counter, critical and super-armor steps below.
        if ((type == AttackResultType.MegaPunch))
        {
            if (CheckMegaArmor(hitter, target))
            {
                type = AttackResultType.MegaArmor;
                // This assigns rather than ORs, so MegaArmor ends with the MegaPunch flag only.
                flag = AttackFlag.MegaPunch;
            }
        }
        else
        {
            if (CheckCounter(hitter, target))
            {
                flag = flag.AddFlag(AttackFlag.Counter);
            }

            // CheckAttackCritical itself limits crits to Hit and Damaged results, so blocks,
            // misses and clinches never gain the flag.
            if (CheckAttackCritical(hitter, target, type))
            {
                flag = flag.AddFlag(AttackFlag.Critical);
            }

            // When the target has StopGroggyEffect active and is not already groggy, a plain Hit
            // is downgraded to Damaged and loses its Counter flag. The Critical flag set above is
            // kept.
            if (type == AttackResultType.Hit && target.CheckBuffActivated(SkillAbilityType.StopGroggyEffect) && !target.isGroggy)
            {
                type = AttackResultType.Damaged;
                flag = flag.RemoveFlag(AttackFlag.Counter);
            }

            // Super armor can replace any non-miss result, including blocks. Its critical flag is
            // dropped, and Damage.CalcDamage later zeroes its DP and HP.
            if (type != AttackResultType.Miss && CheckSuperArmor(hitter, target, target.isGroggy))
            {
                type = AttackResultType.SuperArmor;
                flag = flag.RemoveFlag(AttackFlag.Critical);
            }
        }

        // CalcDamage takes the flag by ref and may add Skill or SkillInvalidation to it.
        var damage = Damage.CalcDamage(hitter, target, type, ref flag);

        // Down is flagged when this hit's DP damage is at least the target's current DP. For
        // example, 120 damage against 100 DP left sets it.
        flag = target.curDP <= damage.dp ? flag.AddFlag(AttackFlag.Down) : flag;

        return new AttackResult(hitter, target, type, damage.hp, damage.dp, damage.sp, flag, damage.ability);
    }

    /// <summary>
    /// Damaged is chosen over Hit for any target already in super armor, or for a counter jab that
    /// does not make the target groggy. Every other hit stays a Hit.
    /// </summary>
    private static bool CheckDamaged(Character hitter, Character target)
    {
        if (target.isSuperArmor)
            return true;

        if (!CheckCounter(hitter, target))
            return false;

        var type = AttackType.Invalid;
        if (hitter.curAttack != null)
        {
            type = hitter.curAttack.type;
        }

        // A hit that would make the target groggy stays a Hit, so the groggy reaction is not
        // replaced by the lighter Damaged one.
        if (target.ShouldGroggyOnDamage(type))
            return false;

        return type == AttackType.Jab;
    }

    /// <summary>
    /// Groggy targets cannot use mega armor. Otherwise the target's MegaArmorPercent is rolled as a
    /// percentage.
    /// </summary>
    private static bool CheckMegaArmor(Character hitter, Character target)
    {
        if (target.isGroggy)
            return false;

        var chance = target.GetPassiveSkillExecuteAbility(SkillAbilityType.MegaArmorPercent);
        return chance.RandomPercent();
    }

    /// <summary>
    /// An active super armor always wins. Otherwise it is a percentage roll on the target's
    /// per-type SuperArmorPercent passive. It is skipped for groggy targets, missing attacks and
    /// unmapped attack types.
    /// </summary>
    private static bool CheckSuperArmor(Character hitter, Character target, bool isGroggy)
    {
        if (target.isSuperArmor)
            return true;

        if (isGroggy || hitter.curAttack == null)
            return false;

        bool superArmor = false;
        var chance = 0f;

        switch (hitter.curAttack.type)
        {
            case AttackType.Jab:
                chance = target.GetPassiveSkillExecuteAbility(SkillAbilityType.SuperArmorPercentBase);
                break;
            case AttackType.Hook:
                chance = target.GetPassiveSkillExecuteAbility(SkillAbilityType.SuperArmorPercentHook);
                break;
            case AttackType.Uppercut:
                chance = target.GetPassiveSkillExecuteAbility(SkillAbilityType.SuperArmorPercentUpper);
                break;
        }

        if (chance > 0f)
        {
            superArmor = chance.RandomPercent();
        }

        return superArmor;
    }

    /// <summary>
    /// A clinch happens only when the target is trying to clinch and its attack is at the Begin
    /// stage.
    /// </summary>
    private static bool CheckClinchTry(Character hitter, Character target)
    {
        return target.CheckState(BoxerState.ClinchTry) && target.attackState == AttackState.Begin;
    }

    private static bool CheckMegaPunch(Character hitter, Character target)
    {
        return hitter.isAttackingMegaPunch;
    }
    #endregion

    #region CalcGroggyHitDelayRatio
    /// <summary>
    /// Per-type constant for the groggy hit delay. Invalid or unmapped types get 0.
    /// </summary>
    public static float CalcGroggyHitDelayRatio(AttackType attackType)
    {
        var ratio = 0f;

        if (attackType == AttackType.Invalid)
            return ratio;

        switch (attackType)
        {
            case AttackType.Jab:
                ratio = (float)Constants.constants[(int)ConstantsType.GroggyHitDelayRatioJab];
                break;
            case AttackType.Hook:
                ratio = (float)Constants.constants[(int)ConstantsType.GroggyHitDelayRatioHook];
                break;
            case AttackType.Uppercut:
                ratio = (float)Constants.constants[(int)ConstantsType.GroggyHitDelayRatioUpper];
                break;
        }

        return ratio;
    }

    #endregion

    #region CalcGroggyRecovery
    public static float CalcGroggyRecovery()
    {
        return (float)Constants.constants[(int)ConstantsType.GroggyRecovery];
    }
    #endregion

    #region CalcClinchReducedTime
    /// <summary>
    /// Falls back to 0.2 when the Constants singleton is not present.
    /// </summary>
    public static float CalcClinchReducedTime()
    {
        return MonoSingleton<Constants>.instance != null ? MonoSingleton<Constants>.instance.ClinchReducedTime : 0.2f;
    }

    #endregion

    #region CalcCriticalChance

    /// <summary>
    /// A hit counts as a counter when the target was attacking or was block broken at that moment.
    /// </summary>
    public static bool CheckCounter(Character hitter, Character target)
    {
        return target.CheckState(BoxerState.Attack) || target.CheckState(BoxerState.BlockBroken);
    }

    /// <summary>
    /// Base critical chance is a single constant, the same for every hitter and target. The
    /// parameters are not read.
    /// </summary>
    private static float CalcCriticalChance(Character hitter, Character target)
    {
        return (float)Constants.constants[(int)ConstantsType.APIncreaseChanceOnGuardSuccess];
    }

    /// <summary>
    /// Only Hit and Damaged results can crit. Rage or a counter always crit. Otherwise the constant
    /// chance is turned into whole percent, raised by skills, and rolled.
    /// </summary>
    public static bool CheckAttackCritical(Character hitter, Character target, AttackResultType type)
    {
        switch (type)
        {
            case AttackResultType.Hit:
            case AttackResultType.Damaged:
                break;
            default:
                return false;
        }

        if (hitter.isRage)
        {
            return true;
        }

        if (CheckCounter(hitter, target))
        {
            return true;
        }

        // Example: a constant of 0.157 floors to 15, and the value is clamped to 0..100 before the
        // skill bonus.
        var chance = Mathf.Clamp(Mathf.FloorToInt(CalcCriticalChance(hitter, target) * 100), 0, 100);

        chance = CalcSkillCriticalRateUp(hitter, target, chance);

        // The integer Random.Range excludes 100, so a chance of 100 always passes and 0 never
        // does.
        return Random.Range(0, 100) < chance;
    }

    /// <summary>
    /// Adds the hitter's ADUpOpponentWeavingValue when the target is evading, plus its
    /// CriticalBonus ability. Example: 15 + 10 + 4.6 rounds to 30, capped at 100. With no positive
    /// bonus the original chance is returned unchanged.
    /// </summary>
    public static int CalcSkillCriticalRateUp(Character hitter, Character target, int orignalChance)
    {
        float skillValue = 0f;
        if (target.CheckState(BoxerState.Evade))
        {
            skillValue = hitter.ADUpOpponentWeavingValue;
        }
        skillValue += hitter.GetSkillExecuteAbility(SkillAbilityType.CriticalBonus);

        if (skillValue > 0f)
        {
            // The bonus is added before rounding, so fractional skill values still move the
            // chance.
            var criticalRate = Mathf.Min((int)MathExt.Round(orignalChance + skillValue), 100);
            return criticalRate;
        }
        return orignalChance;
    }

    /// <summary>
    /// Outputs zero unless the hitter is executing a PowerPunch skill whose chosen ability is
    /// MegaPunchHpDamage. The value is then scaled up by the hitter's mega-punch passive and down
    /// by the target's shock resist gear, possibly replaced during replay, scaled by VIP, and split
    /// into DP and HP.
    /// </summary>
    public static void CalcAttackDamageMegaPunch(Character hitter, Character target, float damageRate, MegaPunchAttribute megapunch, out float hp, out float dp)
    {
        hp = 0f;
        dp = 0f;

        if (hitter == null || target == null || megapunch == null)
            return;

        float value = 0f;
        var skillData = hitter.skillExecuteItemData;

        if (skillData != null && skillData.Skill_Type == SkillType.PowerPunch)
        {
            SkillAbilityItemData abilityData = null;
            // Only the first non-empty ability list is used, indexed by the skill item's matching
            // ability level. That level must be a valid index into the list.
            if (hitter.skillExecuteItemData.Ability_01 != null && hitter.skillExecuteItemData.Ability_01.Count > 0)
            {
                abilityData = hitter.skillExecuteItemData.Ability_01[hitter.skillExecuteItem.AbilityLevel_1];
            }
            else if (hitter.skillExecuteItemData.Ability_02 != null && hitter.skillExecuteItemData.Ability_02.Count > 0)
            {
                abilityData = hitter.skillExecuteItemData.Ability_02[hitter.skillExecuteItem.AbilityLevel_2];
            }
            else if (hitter.skillExecuteItemData.Ability_03 != null && hitter.skillExecuteItemData.Ability_03.Count > 0)
            {
                abilityData = hitter.skillExecuteItemData.Ability_03[hitter.skillExecuteItem.AbilityLevel_3];
            }

            if (abilityData != null && abilityData.AbilityType == SkillAbilityType.MegaPunchHpDamage)
            {
                value = abilityData.AbilityValue * damageRate;
            }
        }

        // No qualifying ability means no mega-punch damage, and both outputs stay 0.
        if (value == 0)
            return;

        var megaPunchUpRate = hitter.GetPassiveSkillExecuteAbility(SkillAbilityType.AttackUpRateMegaPunch);
        if (megaPunchUpRate > 0)
            value += value * megaPunchUpRate * 0.01f;

        // Reduction is level times a constant, capped at 100 percent. Example: level 10 with ratio
        // 0.02 removes 20 percent.
        var reduceLevel = target.stats.GetSpecialExtraLevel(GearOptionType.shock_resist);
        if (reduceLevel > 0)
        {
            var shockReduceRatio = Constants.constants[(int)ConstantsType.SKillSuperAckShokResist];
            value -= value * Mathf.Min(reduceLevel * (float)shockReduceRatio, 1);
        }

        // In a replay whose last recorded event for this hitter was a down, damage is set to the
        // target's current DP so the replayed punch reproduces the down. The VIP multiplier below
        // still applies afterwards.
        if (MonoSingleton<GameManager>.instance.isReplayMatch && MonoSingleton<ReplayManager>.instance.IsLastEventDown(hitter))
            value = target.curDP;

        var vipApple = hitter.CalcVIPAbilityValue(VIPOptionSystem.abilityType.megaPunch);
        value = value * vipApple;
        dp = value;

        // Example: ability 500 at rate 1, a 20 percent passive, 20 percent shock resist and VIP 1
        // give 500, 600, 480, so dp 480. With damageHpRate 0.5, hp is 240.
        hp = value * megapunch.damageHpRate;
    }
    #endregion

    #region CalcRageGauge
    /// <summary>
    /// Rage gained by the character passed as target, who may be either side of the result. The
    /// attacker gets 30 percent and the receiver 150 percent of DP damage as a share of the hit
    /// character's max HP. A Miss gives the attacker a flat 0.02 and the receiver nothing. The
    /// result is clamped to 0..1.
    /// </summary>
    public static float CalcRageGauge(AttackResult result, Character target)
    {
        var me = 0.02f; // 자기 자신 공격시 2% 레이지 게이지 증가
        var applyMyATK = 0.3f; // 자기 자신 공격 시 적용 ( 데미지의 30%)
        var applyTargetATK = 1.5f; // 상대방 공격 시 적용 ( 데미지의 150% )

        var rageValue = 0f;
        var myAttack = result.hitter == target;

        // A miss skips the gear bonus and groggy multipliers.
        if (result.type == AttackResultType.Miss)
        {
            return myAttack ? me : 0f;
        }

        if (myAttack)
        {
            rageValue = result.damageDP * result.target.inverseMaxHP * applyMyATK;
        }
        else
        {
            rageValue = result.damageDP * result.target.inverseMaxHP * applyTargetATK;
        }

        // Calc Skill Addition
        var skillAddition = rageValue * 0.01f * target.stats.GetSpecialExtraLevel(GearOptionType.IncreaseRageGauge);
        var value = rageValue + skillAddition;

        // Example: 100 DP damage on a 1000 max HP character gives the attacker 0.03 and the
        // receiver 0.15. A gear level of 20 adds 20 percent, giving 0.036 and 0.18, before any
        // groggy multiplier.
        if (myAttack && result.target.isGroggy)
        {
            value *= (float)Constants.constants[(int)ConstantsType.SufferingMultipleAdjustmentDown];
        }
        else if (result.target == target && result.target.isGroggy)
        {
            value *= (float)Constants.constants[(int)ConstantsType.BlockBreakRageMultipleAdjustmentDown];
        }

        // Rage is expressed as a 0..1 gauge fraction, so a single hit can at most fill it.
        return Mathf.Clamp01(value);
    }
    #endregion

    #region CalcProcAttackResult

    /// <summary>
    /// Updates match statistics for a landed hit. The hitter's success, combo, critical and damage
    /// totals grow, the target's combo resets, and the target gets an evade failure for this attack
    /// type if it could have dodged.
    /// </summary>
    public static void CalcProcAttackHitResult(ref AttackResult result)
    {
        //공격방식 측정
        result.hitter.gameResultAttribute.successfulAttacksCount++;

        result.hitter.gameResultAttribute.curComboCount++;
        if (result.hitter.gameResultAttribute.maxComboCount < result.hitter.gameResultAttribute.curComboCount)
            result.hitter.gameResultAttribute.maxComboCount = result.hitter.gameResultAttribute.curComboCount;

        // Damage counts as combo damage from the second consecutive hit onward, so the opening hit
        // of a chain is excluded.
        if (result.hitter.gameResultAttribute.curComboCount >= 2)
            result.hitter.gameResultAttribute.comboAttackDamage += result.damageHP;

        // Being hit ends the target's own combo, which keeps the two combo counts mutually
        // exclusive.
        result.target.gameResultAttribute.curComboCount = 0;

        if (result.isCritical)
            result.hitter.gameResultAttribute.successfulCriticalCount++;
        else
            result.hitter.gameResultAttribute.failureCriticalCount++;

        if (result.isCounter)
            result.hitter.gameResultAttribute.counterAttackDamage += result.damageHP;

        result.hitter.gameResultAttribute.totalAttackDamage += result.damageHP;

        // An evade counts as failed when the target was hit before its own hit began, stood idle
        // while able to evade and not groggy, or had just evaded left or right and still got hit.
        bool arriveAttack = result.target.isHitBeforeMyHitBegin;
        bool arriveIdle = result.target.lastCommand == CommandID.Idle && result.target.canEvade && !result.target.isGroggy;
        bool arriveEvadSide = !result.target.isGroggy && (result.target.lastCommand == CommandID.Evade_L || result.target.lastCommand == CommandID.Evade_R);
        bool evadeFail = arriveAttack || arriveIdle || arriveEvadSide;

        if (evadeFail)
        {
            switch (result.hitter.curAttack.type)
            {
                case AttackType.Jab:
                    result.target.gameResultAttribute.evadeFail.jab++;
                    break;
                case AttackType.Hook:
                    result.target.gameResultAttribute.evadeFail.hook++;
                    break;
                case AttackType.Uppercut:
                    result.target.gameResultAttribute.evadeFail.uppercut++;
                    break;
            }
        }
    }
    #endregion

    #region CalcSkillAppear

    /// <summary>
    /// Consecutive-hit threshold per attack type for the combo count bonus in
    /// Damage.CheckComboByCount. Unknown types return 0, so any combo count meets it.
    /// </summary>
    public static int GetComboDamageCount(AttackType attackType)
    {
        switch (attackType)
        {
            case AttackType.Jab:
                return (int)Constants.constants[(int)ConstantsType.ComboCountDamageBonusJab];
            case AttackType.Hook:
                return (int)Constants.constants[(int)ConstantsType.ComboCountDamageBonusHook];
            case AttackType.Uppercut:
                return (int)Constants.constants[(int)ConstantsType.ComboCountDamageBonusUpper];
        }

        return 0;
    }

    /// <summary>
    /// Gear chance of the given skill appearing, clamped to 0..100. A null hitter gives 0.
    /// </summary>
    public static float CalcSkillAppear(Character hitter, int skill_ID)
    {
        if (hitter == null)
            return 0;

        var value = hitter.stats.GetOptionValue(GearOptionType.IncreaseSkillAppearanceProbability, skill_ID);

        return Mathf.Clamp(value, 0f, 100f);
    }
    #endregion

    #region CalcAddHealth
    /// <summary>
    /// Positive input is a percentage of the target's max HP, truncated to an int. For example, 10
    /// on 1500 max HP gives 150. Zero or negative input is returned as given.
    /// </summary>
    public static int CalcAddHealth(Character target, int hpRecovery)
    {
        if (hpRecovery > 0)
        {
            hpRecovery = (int)(target.maxHP * (hpRecovery / 100f));
        }
        return hpRecovery;
    }

    /// <summary>
    /// HP grows linearly with level from a base constant. Example: base 1000, gain 0.05, level 4
    /// gives floor(1000 * 1.2) = 1200.
    /// </summary>
    public static int CalcHealth(int curLevel, int maxLevel)
    {
        float maxUp = (float)Constants.constants[(int)ConstantsType.GainLimitHP];
        float baseHP = (float)Constants.constants[(int)ConstantsType.BaseHP];

        return Mathf.FloorToInt(baseHP * (1f + (curLevel * maxUp)));
    }
    #endregion

    #region CalcAttackSpeedLevel

    /// <summary>
    /// Linear: level times the AttackSpeed constant, so level 0 adds nothing.
    /// </summary>
    public static float CalcAttackSpeedLevel(int level)
    {
        float increaseSpeedK = (float)Constants.constants[(int)ConstantsType.AttackSpeed];
        return level * increaseSpeedK;
    }
    #endregion

    #region CalcAttackSpeed

    /// <summary>
    /// Speed level is the hitter's per-type speed minus the opponent's speed-down level, floored at
    /// 0. That feeds the stamina penalty, whose result is clamped between two constants scaled by
    /// the animation speed and then multiplied by the body-type factor.
    /// </summary>
    public static float CalcAttackSpeed(AttackAttribute attack, BoxerStats stats, float staminaGauge, float speedDown, float speedBodyType, Character opponent)
    {
        int atkRaiseSpeedLevel = stats.GetSpeedLevel(attack.type) - opponent.stats.GetSpeedDownLevel(attack.type);
        var actualspeed = atkRaiseSpeedLevel <= 0 ? 0 : atkRaiseSpeedLevel;
        float attackSpeed = CalcAttackSpeedLevel(actualspeed);
        float staminaLevel = CalcStaminaPanelty(attack, staminaGauge, attackSpeed, speedDown, speedBodyType);
        float maxAttackSpeed = (float)Constants.constants[(int)ConstantsType.LowStaminaIncreaseAttackSpeedScaleUp] * attack.animSpeedScale;
        float minAttackSpeed = (float)Constants.constants[(int)ConstantsType.LowStaminaIncreaseAttackSpeedScaleDown] * attack.animSpeedScale;

        // The clamp uses the animation's own scale, so faster base animations get proportionally
        // wider bounds.
        float retSpeed = Mathf.Clamp(staminaLevel, minAttackSpeed, maxAttackSpeed) * speedBodyType;

        return retSpeed;
    }

    /// <summary>
    /// The returned value is evadeSpeed divided by 100, for example 30 gives 0.3. The skill and
    /// gear values read above it do not change the result.
    /// </summary>
    public static float CalcAttackeSpeedDown(float evadeSpeed, Character player)
    {
        float skill = 0f;

        skill = player.GetBuffAbilityValue(SkillAbilityType.IncreaseTargetAttackSpeedByShockAndSpeed, SkillAbilityType.AttackSpeedDownDebuff);

        float gear = 0f;

        Character opponent = GameManager.GetOpponent(player);

        gear = opponent.GetOptionValue(GearOptionType.hit_move_down_delay_often);

        // 상대의 공속 감소 저항 처리 보정에 따른 추가 처리 ( 상대의 스피드 저항 처리가 연동 되지 않아 본 공식은 전혀 의미가 없음 )
        var retSpeed = evadeSpeed * 0.01f; // 현재 지속시간은 ABIL로 처리하며, 더이상 감소량은 제어할 필요가 없다. 감소 밸런스 조절은 시간 조절만으로 해야 한다.

        return retSpeed;
    }

    /// <summary>
    /// Falls back to 1 when there is no attack or its scale is not positive, so the divisions in
    /// the hit-delay and duration formulas never divide by zero.
    /// </summary>
    public static float CalcAttackSpeed(AttackAttribute attack)
    {
        return attack != null && attack.animSpeedScale > 0f ? attack.animSpeedScale : 1f;
    }
    #endregion

    #region CalcHitBeginTime
    /// <summary>
    /// Scales the authored hit start by the given speed, for example 0.3 at speed 1.5 gives 0.2.
    /// Negative results become 0.
    /// </summary>
    public static float CalcHitBeginTime(AttackAttribute attack, float attackSpeed)
    {
        float hitBeginTime = attack.hitBeginTime;
        return Mathf.Max(0f, hitBeginTime / attackSpeed);
    }
    #endregion

    #region CalcHitEndTime
    /// <summary>
    /// Hit end is the already scaled hit begin plus the delay from CalcHitDelayTime, optionally
    /// scaled by kHitCancelHandler.
    /// </summary>
    public static float CalcHitEndTime(AttackAttribute attack, BoxerStats stats, float hitBegin, bool penalty, Character opponent, float? kHitCancelHandler = null)
    {
        var hitDelayTime = CalcHitDelayTime(attack, stats, penalty, opponent, kHitCancelHandler);

        return hitBegin + hitDelayTime;
    }

    /// <summary>
    /// When kHitCancelHandler is given, it multiplies the delay after every clamp, so it can go
    /// beyond the HitDelayMax bound.
    /// </summary>
    public static float CalcHitDelayTime(AttackAttribute attack, BoxerStats stats, bool penalty, Character opponent, float? kHitCancelHandler)
    {
        float hitDelayTime = CalcHitDelayTime(attack, stats, penalty, opponent);

        if (kHitCancelHandler != null)
        {
            hitDelayTime *= kHitCancelHandler.Value;
        }

        return hitDelayTime;
    }

    /// <summary>
    /// Delay is the attack's hitDelayDuration divided by its animation speed, times a factor. The
    /// factor grows with the hitter's combination level minus the opponent's combination-down level
    /// and with a per-mille gear bonus. A penalty raises it, and it is bounded between
    /// 1/CombinationMax and HitDelayMax.
    /// </summary>
    private static float CalcHitDelayTime(AttackAttribute attack, BoxerStats stats, bool penalty, Character opponent)
    {
        float attackSpeed = CalcAttackSpeed(attack);
        int myCombinationLevel = stats.GetCombinationLevel(attack.type) - opponent.stats.GetCombinationDownLevel(attack.type);
        var actualspeed = myCombinationLevel <= 0 ? 0 : myCombinationLevel;

        float minRatio = Constants.AttackSpeed.CombinationMin;
        float maxRatio = Constants.AttackSpeed.CombinationMax;
        float perLevel = Constants.AttackSpeed.CombinationLevelHandler;
        float maxHitDelay = Constants.AttackSpeed.HitDelayMax;
        float levelRatio = stats.GetSpecialExtraOptionValue(GearOptionType.speed_active_percent, (int)attack.type) * 0.001f;

        float delayTime = attack.hitDelayDuration / attackSpeed;
        float value = Mathf.Clamp(1f + (actualspeed * perLevel), minRatio, maxRatio) * (1f + levelRatio);
        float penaltyVal = penalty ? Constants.AttackSpeed.HitDelayPenalty : 1f;

        // Example: delay 0.5, level 4 with 0.05 per level gives 1.2 within the 1..1.5 range, gear
        // 100 gives 1.32. Then 1/1.32 = 0.758 sits between 1/1.5 and a max of 2, so the hit delay
        // is 0.379.
        float hitDelay = delayTime * Mathf.Min(maxHitDelay, Mathf.Max(penaltyVal / value, 1f / maxRatio));

        return hitDelay;
    }
    #endregion

    #region CalcAttackDuration
    /// <summary>
    /// Total length is the given hit begin plus the rest of the authored duration after
    /// hitBeginTime, divided by the animation speed.
    /// </summary>
    public static float CalcAttackDuration(AttackAttribute attack, float hitBeginTime)
    {
        var attackSpeed = CalcAttackSpeed(attack);
        var attackDurationValue = attack.duration - attack.hitBeginTime;

        return hitBeginTime + attackDurationValue / attackSpeed;
    }
    #endregion

    #region CalcRecoveryValue
    /// <summary>
    /// Recovery = base * (1 + level * bonus). For example, base 10, level 5 and bonus 0.1 give 15.
    /// </summary>
    public static float CalcRecoveryValue(BoxerStats stats)
    {
        var levelPerRecoveryBonus = (float)Constants.constants[(int)ConstantsType.RecoveryBonusPerLevel];
        var baseStaminaRecovery = (float)Constants.constants[(int)ConstantsType.BaseStaminaRecovery];
        var recoveryTime = stats.GetStatLevel(StatType.RecoveryTime);

        var recoveryPoint = baseStaminaRecovery + baseStaminaRecovery * recoveryTime * levelPerRecoveryBonus;

        return recoveryPoint;
    }

    #endregion

    #region CalcStaminaPanelty
    /// <summary>
    /// 체력에 맞는 공격 속도를 계산 하는 함수
    /// </summary>
    /// <param name="attack">Attack Attribute</param>
    /// <param name="staminaGauge">현재 체력게이지</param>
    /// <param name="speedLevel">CalcMaxAttackSpeed를 통해 반환 된 speedLevel(캐릭터 고유 별 비율 )</param>
    /// <param name="speedDown">CalcAttackeSpeedDown을 통해 반환 된 프레임 비율</param>
    public static float CalcStaminaPanelty(AttackAttribute attack, float staminaGauge, float speedLevel, float speedDown, float Bodytype_AttackSpeed)
    {
        // Stamina is turned into a factor clamped between 0 and the StaminaGauge constant.
        // Animation speed is then raised by (speedLevel + speedDown) times that factor. At zero
        // stamina the factor term vanishes and the base speed is cut by
        // AttackSpeedRatioLowestCoefficient instead.
        float lowStaminaIncreaseSpeedK = (float)Constants.constants[(int)ConstantsType.LowStaminaIncreaseAttackSpeedK1]; // CalcVelopX 보행 계수
        float attackSpeedRatioLowestCoefficient = (float)Constants.constants[(int)ConstantsType.AttackSpeedRatioLowestCoefficient]; // al 최대 수치 보정 비율
        float staminaGaugeK = (float)Constants.constants[(int)ConstantsType.StaminaGauge];
        float lowStaminaIncreaseSpeedK2 = (float)Constants.constants[(int)ConstantsType.LowStaminaIncreaseAttackSpeedK2];

        // Example: gauge 20, K2 10, K1 0.01 gives 0.3, capped at the StaminaGauge constant. A
        // gauge low enough to make the sum negative gives 0.
        var sum = Mathf.Max(((staminaGauge + lowStaminaIncreaseSpeedK2) * lowStaminaIncreaseSpeedK), 0f);
        var stamina = Mathf.Min(sum, staminaGaugeK);
        float staminaLevel = speedLevel; // 체력 바에 따른 공속 보정 비율 ( 임의로 0 ~ 40 % 가중치 ) - 펌질 향상 스킬에 따른 가중치 추가

        float minAttackSpeed = 0f;
        // Only an exact zero takes this branch. Any positive stamina uses the boosted formula
        // below.
        if (stamina == 0)
        {
            minAttackSpeed = (attack.animSpeedScale + attack.animSpeedScale * ((staminaLevel + speedDown) * stamina)) * (1f - attackSpeedRatioLowestCoefficient);
        }
        else
        {
            minAttackSpeed = attack.animSpeedScale + attack.animSpeedScale * ((staminaLevel + speedDown) * stamina);
        }

        return minAttackSpeed;
    }
    #endregion

    #region CalcWeavingSpeed
    /// <summary>
    /// Weaving speed is the base speed times a stamina factor times what the shock percentage
    /// leaves. For example, shock 30 keeps 0.7, while shock 95 is floored at 0.1 so weaving never
    /// stops.
    /// </summary>
    public static float CalcWeavingSpeed(float stamina, float weavingSpeed, float shockSkill)
    {
        var speed = CalcWeavingSpeed(stamina);
        var shock = 1f - shockSkill * 0.01f;
        var shockValue = Mathf.Max(0.1f, shock);
        var retSpeed = weavingSpeed * shockValue * speed;

        return retSpeed;
    }

    /// <summary>
    /// Stamina factor: (stamina + K1) * K3 floored at 0, plus a minimum, capped at K2. Even at zero
    /// the minimum keeps some speed.
    /// </summary>
    private static float CalcWeavingSpeed(float stamina)
    {
        float lowStaminaDodgeSpeedK = (float)Constants.constants[(int)ConstantsType.LowStaminaDodgeSpeedK1];
        float lowStaminaDodgeSpeedK2 = (float)Constants.constants[(int)ConstantsType.LowStaminaDodgeSpeedK2];
        float LowStaminaDodgeSpeedMin = (float)Constants.constants[(int)ConstantsType.LowStaminaDodgeSpeedMin];
        float LowStaminaDodgeSpeedK3 = (float)Constants.constants[(int)ConstantsType.LowStaminaDodgeSpeedK3];

        var sum = Mathf.Max(((stamina + lowStaminaDodgeSpeedK) * LowStaminaDodgeSpeedK3), 0f);
        var curSpeed = Mathf.Min((sum + LowStaminaDodgeSpeedMin), lowStaminaDodgeSpeedK2);

        return curSpeed;
    }
    #endregion

    #region CalcGuardRecoveryDP
    /// <summary>
    /// Guard DP recovery is the stat-based recovery times a passive multiplier.
    /// </summary>
    public static float CalcGuardRecoveryDP(Character target)
    {
        var recovery = CalcRecoveryValue(target.stats);
        // The multiplier is floored at 1, so a missing or small passive leaves the base recovery
        // unchanged instead of shrinking it.
        var skill = Mathf.Max(target.GetPassiveSkillExecuteAbility(SkillAbilityType.DPRecoverSpeedIncreasePercent), 1f);

        return recovery * skill;
    }
    #endregion

    #region CalcCurrentRecoveryPoint
    /// <summary>
    /// Each call removes a fixed share of the required points, set by
    /// DownRecoveryDecreaseGaugePerTime, and keeps the result within 0..necessaryRecoveryPoint.
    /// </summary>
    public static void CalcCurrentRecoveryPoint(ref float currentRecoveryPoint, float deductionElapsedTime, float necessaryRecoveryPoint)
    {
        var discountTime = (float)Constants.constants[(int)ConstantsType.DownRecoveryDecreaseGaugePerTime];
        currentRecoveryPoint = currentRecoveryPoint - necessaryRecoveryPoint * discountTime;
        currentRecoveryPoint = Mathf.Clamp(currentRecoveryPoint, 0, necessaryRecoveryPoint);
    }
    #endregion

    #region CalcDownRecoveryOneTabPoint
    /// <summary>
    /// Points from taps during down recovery. Once Time.time reaches oneTabElapsedTime the full
    /// touchCount * point * scale is granted. Before that the grant grows in proportion to how much
    /// of the RecoveryTime window has passed.
    /// </summary>
    public static float CalcDownRecoveryOneTabPoint(float oneTabElapsedTime, int touchCount)
    {
        var scale = Constants.DownRecovery.RecoveryTimeScale;
        var point = Constants.DownRecovery.RecoveryPointPerTouch;

        // oneTabElapsedTime is compared with Time.time, so it must be an absolute time.
        if (Time.time >= oneTabElapsedTime)
            return touchCount * point * scale;

        var totalTime = (float)Constants.constants[(int)ConstantsType.RecoveryTime];
        // Example: window 2, 0.5 seconds left gives 1.5 passed, so 75 percent of the full tap
        // value.
        var passedTime = Mathf.Max(totalTime - (oneTabElapsedTime - Time.time), 0);

        return (passedTime) * ((touchCount * point) / totalTime) * scale;
    }
    #endregion

    #region CalcNecessaryRecoveryPoint
    /// <summary>
    /// Points needed to get up rise with missing HP percent raised to a constant. Example: 40
    /// percent HP and exponent 1.5 give 60^1.5, about 465. Results never drop below 200.
    /// </summary>
    public static int CalcNecessaryRecoveryPoint(Character target)
    {
        var calValue = (float)Constants.constants[(int)ConstantsType.DownRecoveryNumberOfGaugesRequired];
        return Mathf.Max(Mathf.RoundToInt(Mathf.Pow(100 - target.normalizeHP * 100, calValue)), 200);
    }
    #endregion

    #region CalcHealthDeducationAmount

    /// <summary>
    /// Example: curHP 1000 at ratio 5 gives 50. A gear level of 20 removes 20 percent of that,
    /// leaving 40. The result is never negative.
    /// </summary>
    public static float CalcHealthDeducationAmount(Character target, float curHP, float hpDeducationRatio)
    {
        float hpRatio = curHP * hpDeducationRatio * 0.01f;
        float reduceLevel = hpRatio * 0.01f * target.stats.GetSpecialExtraLevel(GearOptionType.hp_speed_reduction);

        return Mathf.Max(0, hpRatio - reduceLevel);
    }
    #endregion

    #region CalcRageDuration

    /// <summary>
    /// Rage lasts the Constants singleton's rageTime, or 5 seconds when it is absent. The stats
    /// argument is not read.
    /// </summary>
    public static float CalcRageDuration(BoxerStats stats)
    {
        var rageTime = 5f;

        if (MonoSingleton<Constants>.instance != null)
        {
            rageTime = MonoSingleton<Constants>.instance.rageTime;
        }

        return rageTime;
    }
    #endregion

    #region CalcPrizeMoney

    /// <summary>
    /// Prize = money raised by the plunder percent, rounded up. Example: 12,000,000 gives a ratio
    /// of 2, so 12,240,000.
    /// </summary>
    public static float CalcPrizeMoney(float searchedPlayerMoney)
    {
        float ratio = CalcAddPlunderRatio(searchedPlayerMoney);
        return Mathf.CeilToInt(searchedPlayerMoney * (100 + ratio) / 100);
    }

    public static float CalcAddPlunderRatio(float searchedPlayerMoney)
    {
        float addRatio = 0f;

        // One percent per 5,000,000, floored, with a cap of 70 once the quotient exceeds 70.
        if (searchedPlayerMoney / 5000000 > 70)
        {
            addRatio = 70f;
        }
        else
        {
            addRatio = searchedPlayerMoney / 5000000;
        }

        return Mathf.FloorToInt(addRatio);
    }
    #endregion

    #region CalcScore

    /// <summary>
    /// Offense part from the enemy's lost HP fraction. For example, 0.6 lost with a handler of 50
    /// gives 30.
    /// </summary>
    public static float CalcDamageToOtherCharacter()
    {
        return Mathf.Floor((1f - GameManager.enemy.normalizeHP) * MonoSingleton<Constants>.instance.damageToOtherCharacterHandler);
    }

    /// <summary>
    /// Counter damage share of the player's total damage, scaled by the handler, floored and
    /// capped.
    /// </summary>
    public static float CalcCountDamageToOtherCharacter()
    {
        var result = GameManager.player.gameResultAttribute;
        // No damage dealt means no score, which also avoids dividing by zero.
        if (result.totalAttackDamage == 0)
            return 0;
        var calc = Mathf.Floor(result.counterAttackDamage / result.totalAttackDamage * MonoSingleton<Constants>.instance.counterScoreHandler);
        if (calc >= MonoSingleton<Constants>.instance.counterAttackDamageHandler)
            return MonoSingleton<Constants>.instance.counterAttackDamageHandler;
        else
            return calc;
    }

    public static float CalcComboDamageToOtherCharacter()
    {
        var result = GameManager.player.gameResultAttribute;
        if (result.totalAttackDamage == 0)
            return 0;
        var calc = Mathf.Floor(result.comboAttackDamage / result.totalAttackDamage * MonoSingleton<Constants>.instance.comboScoreHandler);
        if (calc >= MonoSingleton<Constants>.instance.comboAttackDamageHandler)
            return MonoSingleton<Constants>.instance.comboAttackDamageHandler;
        else
            return calc;
    }

    /// <summary>
    /// Only a win scores. curTime is the match length left after GameTime.totalRoundTime. Finishing
    /// while more than all-but-one rounds' time remains gives the full handler, otherwise a powered
    /// curve of the remaining fraction.
    /// </summary>
    public static float CalcWinTimeScore()
    {
        if (MonoSingleton<GameManager>.instance.isPlayerWin == false)
            return 0f;
        // Example: 180 second rounds, 3 rounds gives total 540 and maxTime 360, so the full score
        // needs more than 360 seconds remaining.
        var maxTime = MonoSingleton<Constants>.instance.roundTime * (MonoSingleton<Constants>.instance.roundCount - 1);
        var totalTime = MonoSingleton<Constants>.instance.roundTime * MonoSingleton<Constants>.instance.roundCount;
        var curTime = totalTime - GameTime.totalRoundTime;
        var calc = Mathf.Floor(Mathf.Pow(MonoSingleton<Constants>.instance.winTimeMinScoreGuaranteeHandler + curTime / totalTime, MonoSingleton<Constants>.instance.winTimeDecelerationHandler) * MonoSingleton<Constants>.instance.winTimeHandler);
        // Example: 240 remaining gives 0.444. With guarantee 0.2, exponent 0.5 and handler 100
        // that is floor(sqrt(0.644) * 100) = 80.
        if (curTime > maxTime)
            return MonoSingleton<Constants>.instance.winTimeHandler;
        else
            return calc;
    }

    /// <summary>
    /// Picks a weight from a table of at least four entries. A win uses KO or TKO depending on
    /// whether the enemy was knocked down. A loss on the last round uses the match-timeout weight,
    /// and any other loss uses the round-timeout weight. The weight is multiplied by
    /// gameResultScoreHandler.
    /// </summary>
    public static float CalcGameResultScore()
    {
        // A missing or short table returns 0 rather than indexing out of range.
        if (MonoSingleton<Constants>.instance.gameResultScoreAdjustmentHandler == null || MonoSingleton<Constants>.instance.gameResultScoreAdjustmentHandler.Length < 4)
            return 0f;

        var adjustHandler = MonoSingleton<Constants>.instance.gameResultScoreAdjustmentHandler[(int)GameResultScoreAdjustmentIndex.PlayerLoseRoundByTimeout];

        if (MonoSingleton<GameManager>.instance.isPlayerWin)
        {
            var result = GameManager.enemy.gameResultAttribute;
            if (result.isKoDown)
                adjustHandler = MonoSingleton<Constants>.instance.gameResultScoreAdjustmentHandler[(int)GameResultScoreAdjustmentIndex.PlayerWinByKnockDown];
            else
                adjustHandler = MonoSingleton<Constants>.instance.gameResultScoreAdjustmentHandler[(int)GameResultScoreAdjustmentIndex.PlayerWinByTechnicalKnockout];
        }
        else if (MonoSingleton<GameManager>.instance.currentRoundCount == MonoSingleton<Constants>.instance.roundCount)
             adjustHandler = MonoSingleton<Constants>.instance.gameResultScoreAdjustmentHandler[(int)GameResultScoreAdjustmentIndex.PlayerLoseMatchByTimeout];

        return adjustHandler * MonoSingleton<Constants>.instance.gameResultScoreHandler;
    }

    /// <summary>
    /// Player's remaining HP fraction times its adjustment, floored, capped at
    /// playerRemainHPHandler.
    /// </summary>
    public static float CalcRemainPlayerHP()
    {
        var calc = Mathf.Floor(GameManager.player.normalizeHP * MonoSingleton<Constants>.instance.remainHPAdjustmentHandler);
        if (calc >= MonoSingleton<Constants>.instance.playerRemainHPHandler)
            return MonoSingleton<Constants>.instance.playerRemainHPHandler;
        else
            return calc;
    }

    /// <summary>
    /// Defense from how little counter damage the enemy landed relative to the player's max HP.
    /// Taking more than max HP would go negative, so it is floored at 0.
    /// </summary>
    public static float CalcCounterDamageManagementLevel()
    {
        var result = GameManager.enemy.gameResultAttribute;
        var calc = Mathf.Floor((1f - result.counterAttackDamage * GameManager.player.inverseMaxHP) * MonoSingleton<Constants>.instance.counterDamageManagementLevelHandler);
        if (calc < 0)
            return 0;
        else
            return calc;
    }

    /// <summary>
    /// As with counter damage, but from enemy combo damage, capped at its handler before the zero
    /// floor.
    /// </summary>
    public static float CalcComboDamageManagementLevel()
    {
        var result = GameManager.enemy.gameResultAttribute;
        var calc = Mathf.Floor((1f - result.comboAttackDamage * GameManager.player.inverseMaxHP) * MonoSingleton<Constants>.instance.comboDamageManagementLevelAdjustmentHandler);
        if (calc >= MonoSingleton<Constants>.instance.comboDamageManagementLevelHandler)
            calc = MonoSingleton<Constants>.instance.comboDamageManagementLevelHandler;
        if (calc < 0)
            return 0;
        else
            return calc;
    }

    /// <summary>
    /// A KO prophecy pays full when the enemy was knocked out and half otherwise. Without a
    /// prophecy, a first-round KO win pays full. A null result gives 0.
    /// </summary>
    public static float CalcKOProphecyScore()
    {
        var result = GameManager.player.gameResultAttribute;
        if (result != null && result.isKoProphecy)
        {
            var otherResult = GameManager.enemy.gameResultAttribute;
            if (otherResult.isKoDown)
                return MonoSingleton<Constants>.instance.koProphecyHandler * 1f;
            else
                return MonoSingleton<Constants>.instance.koProphecyHandler * 0.5f;
        }
        else if (result != null && result.is1RoundKoWin)
        {
            return MonoSingleton<Constants>.instance.koProphecyHandler * 1f;
        }
        else
            return 0f;
    }

    /// <summary>
    /// Initiative outcome pays 100, 70 or 30 percent of the handler for Success, Failed and
    /// SameTime. None, NeckTieHold and anything else pay 0.
    /// </summary>
    public static float CalcGainInitiativeScore()
    {
        var result = GameManager.player.gameResultAttribute;
        switch (result.gainInitiative)
        {
            case GainInitiative.SameTime:
                return MonoSingleton<Constants>.instance.gainInitiativeHandler * 0.3f;
            case GainInitiative.Failed:
                return MonoSingleton<Constants>.instance.gainInitiativeHandler * 0.7f;
            case GainInitiative.Success:
                return MonoSingleton<Constants>.instance.gainInitiativeHandler * 1f;
            case GainInitiative.None:
            case GainInitiative.NeckTieHold:
            default:
                return 0f;
        }
    }

    /// <summary>
    /// Groggy outcomes: a double or mega-punch block break pays half the handler, a mega-punch down
    /// pays all of it, and any other outcome pays 0.
    /// </summary>
    public static float CalcGroggyScore()
    {
        var result = GameManager.player.gameResultAttribute;
        switch (result.groggyScore)
        {
            case GroggyScore.DoubleBlockBreakSuccess:
            case GroggyScore.MegaPunchBlockBreakSuccess:
                return MonoSingleton<Constants>.instance.groggyScoreHandler * 0.5f;
            case GroggyScore.MegaPunchDownSuccess:
                return MonoSingleton<Constants>.instance.groggyScoreHandler * 1f;
        }

        return 0f;
    }

    /// <summary>
    /// Successful criticals over all critical attempts, scaled, floored and capped. For example, 6
    /// of 10 with adjustment 50 gives 30. No attempts gives 0.
    /// </summary>
    public static float CalcCriticalSuccessRateScore()
    {
        var result = GameManager.player.gameResultAttribute;
        float calc2 = result.failureCriticalCount + result.successfulCriticalCount;
        if (calc2 <= 0)
            return 0;
        var calc = Mathf.Floor(result.successfulCriticalCount / calc2 * MonoSingleton<Constants>.instance.criticalSuccessRateAdjustmentHandler);
        if (calc >= MonoSingleton<Constants>.instance.criticalSuccessRateHandler)
            return MonoSingleton<Constants>.instance.criticalSuccessRateHandler;
        else
            return calc;
    }

    /// <summary>
    /// The result screen's three score groups, summed from their parts as the match analytics do, each clamped to
    /// 0..its handler (offense: damage, counter, combo, win time, result; defense: remaining HP and damage managed;
    /// entertainer: mega punch, KO prophecy, initiative, groggy, critical rate).
    /// </summary>
    public static float GetTotalOffenseScore()
    {
        return ClampScore(CalcDamageToOtherCharacter() + CalcCountDamageToOtherCharacter() + CalcComboDamageToOtherCharacter()
            + CalcWinTimeScore() + CalcGameResultScore(), MonoSingleton<Constants>.instance.offenseScoreHandler);
    }

    public static float GetTotalDefenseScore()
    {
        return ClampScore(CalcRemainPlayerHP() + CalcCounterDamageManagementLevel() + CalcComboDamageManagementLevel(),
            MonoSingleton<Constants>.instance.defenseScoreHandler);
    }

    public static float GetTotalEntertainerScore()
    {
        // The mega punch part: its handler times the adjustment of the outcome (hit, down, KO; else the first case).
        MegaPunchScore mp = GameManager.player.gameResultAttribute.megaPunchScore;
        ConstantsType adjust = mp == MegaPunchScore.MegaPunchHit || mp == MegaPunchScore.Normal ? ConstantsType.MegaPunchAdjustmentHandler_Case2
            : mp == MegaPunchScore.MegaPunchDown ? ConstantsType.MegaPunchAdjustmentHandler_Case3
            : mp == MegaPunchScore.MegaPunchKo || mp == MegaPunchScore.KnockOut ? ConstantsType.MegaPunchAdjustmentHandler_Case4
            : ConstantsType.MegaPunchAdjustmentHandler_Case1;
        float megaPunch = Mathf.Ceil(MonoSingleton<Constants>.instance.megaPunchHandler * (float)Constants.constants[(int)adjust]);
        return ClampScore(megaPunch + CalcKOProphecyScore() + CalcGainInitiativeScore() + CalcGroggyScore() + CalcCriticalSuccessRateScore(),
            MonoSingleton<Constants>.instance.entertainerScoreHandler);
    }

    /// <summary>
    /// Shared by the three group totals so each stays within 0..its handler, even when parts go
    /// negative.
    /// </summary>
    private static float ClampScore(float score, float max)
    {
        return Mathf.Clamp(score, 0f, max);
    }

    /// <summary>
    /// Returns the DP damage as a 0..1 share of the target's current HP times handler, but only
    /// when boxer is the one who was hit. Otherwise it returns 0.
    /// </summary>
    public static float CalcFuzzyDamageValue(AttackResult result, Character boxer, float handler)
    {
        float rate = Mathf.Clamp01(result.damageDP / result.target.curHP);
        float value = result.target == boxer ? 1 : 0;

        return rate * value * handler;
    }
    #endregion

    #region SettlementScene HandlerValue

    /// <summary>
    /// Grades the settlement from the GameManager's searched data. A win compares looted gold as a
    /// percent of lootable gold against the perfect and normal thresholds. A loss first divides
    /// looted gold by GoldConsumedInCaseOfDefeat, and higher rates there mean a smaller loss.
    /// </summary>
    public static eResultWeight GetResultWeight(bool isPlayerWin, long lootedGold, long lootableGold)
    {
        if (isPlayerWin)
        {
            // Example: 800 looted of 1000 is 80 percent. It is a perfect win if
            // PerfectWinGoldPercentRangeMin is 80 or lower.
            float rate = (float)MonoSingleton<GameManager>.instance.searchedData.lootedGold / MonoSingleton<GameManager>.instance.searchedData.lootableGold * 100f;
            if (rate >= Constants.constants[(int)ConstantsType.PerfectWinGoldPercentRangeMin])
                return eResultWeight.PERFECT_WIN;
            else if (rate >= Constants.constants[(int)ConstantsType.NormalWinGoldPercentRangeMin] && rate < Constants.constants[(int)ConstantsType.PerfectWinGoldPercentRangeMin])
                return eResultWeight.NORMAL_WIN;
            else
                return eResultWeight.SMALL_WIN;
        }
        else
        {
            // Example: looted 300, constant 2, lootable 1000 gives 15 percent, compared against
            // the small-loss and normal-loss minimums.
            float rate = MonoSingleton<GameManager>.instance.searchedData.lootedGold / (float)Constants.constants[(int)ConstantsType.GoldConsumedInCaseOfDefeat] / MonoSingleton<GameManager>.instance.searchedData.lootableGold * 100f;
            if (rate >= Constants.constants[(int)ConstantsType.SmallLossGoldPercentRangeMin])
                return eResultWeight.SMALL_LOSE;
            else if (rate >= Constants.constants[(int)ConstantsType.NormalLossGoldPercentRangeMin] && rate < Constants.constants[(int)ConstantsType.SmallLossGoldPercentRangeMin])
                return eResultWeight.NORMAL_LOSE;
            else
                return eResultWeight.PERFECT_LOSE;
        }
    }

    /// <summary>
    /// Skill-practice matches are always graded as a win. Other matches use the GameManager's win
    /// flag, and the current round and KO state feed the shared grade logic.
    /// </summary>
    public static MatchResultGrade GetMatchResultGrade()
    {
        var result = GameManager.player.gameResultAttribute;
        if (result == null)
            return MatchResultGrade.None;

        if (MonoSingleton<GameManager>.instance.matchType == MatchType.PracticeSkill)
            return CommonLogicFunc.GetMatchResultGrade(MonoSingleton<GameManager>.instance.currentRoundCount, true, result.isKoDown);
        else
            return CommonLogicFunc.GetMatchResultGrade(MonoSingleton<GameManager>.instance.currentRoundCount, (bool)MonoSingleton<GameManager>.instance.isPlayerWin, result.isKoDown);
    }
    #endregion

    #region DownRecovery
    /// <summary>
    /// Example: down HP 300, max 1000, rate 20 gives 300 + 200 = 500, never above max HP.
    /// </summary>
    public static float CalcImmediatelyDownRecoveryHp(float downHp, float maxHP)
    {
        var rate = (float)Constants.constants[(int)ConstantsType.DownRecoveryHpRatio];

        return Mathf.Min(downHp + maxHP * (rate / 100), maxHP);
    }
    #endregion


    #region Calc Damage

    /// <summary>
    /// Damage calculation for one resolved attack. CalcDamage is the only public entry besides
    /// CalcDisplayDamage. The private helpers each return a flat damage term or a rate that
    /// CalcDamage adds or multiplies.
    /// </summary>
    public static class Damage
    {
        /// <summary>
        /// Damage split into DP, HP and SP channels, plus the skill ability credited for it. It is
        /// used both as final damage and as per-channel multipliers.
        /// </summary>
        public struct DamageData
        {
            public float dp;
            public float hp;
            public float sp;
            public SkillAbilityType ability;

            public DamageData(float value)
            {
                dp = hp = sp = value;
                ability = SkillAbilityType.NONE;
            }

            /// <summary>
            /// With only DP and HP given, SP copies DP. Attack base rates therefore drain SP like
            /// DP.
            /// </summary>
            public DamageData(float dp, float hp)
            {
                this.dp = dp;
                this.hp = hp;
                this.sp = dp;
                ability = SkillAbilityType.NONE;
            }

            public DamageData(float dp, float hp, SkillAbilityType ability)
            {
                this.dp = dp;
                this.hp = hp;
                this.sp = dp;
                this.ability = ability;
            }

            public DamageData(float dp, float hp, float sp, SkillAbilityType ability)
            {
                this.dp = dp;
                this.hp = hp;
                this.sp = sp;
                this.ability = ability;
            }

            /// <summary>
            /// Channel-wise sum and product. The ability field is not carried into the result, so
            /// combining multipliers with these operators loses it.
            /// </summary>
            public static DamageData operator +(DamageData a, DamageData b)
            {
                return new DamageData { dp = a.dp + b.dp, hp = a.hp + b.hp, sp = a.sp + b.sp };
            }

            public static DamageData operator *(DamageData a, DamageData b)
            {
                return new DamageData { dp = a.dp * b.dp, hp = a.hp * b.hp, sp = a.sp * b.sp };
            }
        }

        /// <summary>
        /// Results treated as blocked by CalcRateBlock, which cuts HP and sometimes DP and SP.
        /// </summary>
        private static HashSet<AttackResultType> BlockTypes = new HashSet<AttackResultType>()
        {
            AttackResultType.Block,
            AttackResultType.PerfectBlock,
            AttackResultType.BlockBreak,
        };

        /// <summary>
        /// Only these results take damage. Miss, Clinch, MegaPunch, MegaArmor and any other type
        /// return all zeros from CalcDamage.
        /// </summary>
        private static HashSet<AttackResultType> DamageHandleTypes = new HashSet<AttackResultType>()
        {
            AttackResultType.Hit,
            AttackResultType.Damaged,
            AttackResultType.Block,
            AttackResultType.BlockBreak,
            AttackResultType.PerfectBlock,
            AttackResultType.SuperArmor,
        };

        /// <summary>
        /// Per-type gear that adds to defense ignore, indexed by attack type value minus one in
        /// CalcRateDefense.
        /// </summary>
        private static GearOptionType[] optionsDefDecrease =
        {
            GearOptionType.AttackDefenceDown_Jab,
            GearOptionType.AttackDefenceDown_Hook,
            GearOptionType.AttackDefenceDown_Upper,
        };

        /// <summary>
        /// Flat damage = base + combo + skill. It is multiplied by passive, state, defense and
        /// critical scales, then by per-channel base, groggy and block rates. A photo-match buff
        /// follows, super armor zeroes DP and HP, and a credited skill ability sets the Skill flag.
        /// </summary>
        public static DamageData CalcDamage(Character hitter, Character target, AttackResultType result, ref AttackFlag flag)
        {
            var ret = new DamageData(0f);

            // The sum step reads hitter.curAttack, so it must be set for any damaging result.
            if (DamageHandleTypes.Contains(result))
            {
                #region CalcBaseDamage

                float baseDamage = CalcBaseDamage(hitter, target);
                float comboDamage = CalcComboDamage(hitter, target);

                // Skill damage is computed and may be cut by the target's gear before it joins the
                // sum. The ability it credits is kept even if that gear roll reduces the damage.
                float skillAttackDamage = CalcSkillDamage(hitter, target, out ret.ability);
                ApplyGearOptionSkillDamage(hitter, target, ref skillAttackDamage, ref flag);

                float totalDamage = baseDamage + comboDamage + skillAttackDamage;

                #endregion

                if (totalDamage != 0f)
                {
                    #region Apply Skill Rate
                    // Apply Skill Scale
                    float statusSkillScale = CalcRateSkillPassive(hitter, target);

                    // Apply state Scale
                    float etcScale = CalcRateEtc(hitter, target);

                    // Apply Defence Scale
                    float defenseScale = CalcRateDefense(hitter, target);

                    // Apply Critical Scale
                    float criticalRate = CalcRateCritical(hitter, target, flag.HasFlag(AttackFlag.Critical));

                    // Any zero factor here skips the channel rates, leaving all three outputs at
                    // 0.
                    float totalScale = statusSkillScale * etcScale * defenseScale * criticalRate;
                    #endregion

                    if (totalScale != 0f)
                    {
                        // Base rates come from the attack's authored DP and HP damage. Groggy and
                        // block rates then multiply channel by channel.
                        var addlRate = CalcRateBase(hitter, target);

                        #region Apply Groggy Scale
                        addlRate *= CalcRateGroggy(hitter, target);
                        #endregion

                        #region Apply Block Scale
                        addlRate *= CalcRateBlock(hitter, target, result);
                        #endregion

                        // Example: flat 110, scales 1.1 * 1 * 0.9 * 1.5 = 1.485, base rates DP 1
                        // and HP 0.5, blocked jab DP 0.5 and HP 0.33 gives DP 81.675 and HP about
                        // 26.95.
                        ret.dp = totalDamage * totalScale * addlRate.dp;
                        ret.hp = totalDamage * totalScale * addlRate.hp;
                        ret.sp = totalDamage * totalScale * addlRate.sp;
                    }
                }

                // The photo-match buff is a percentage added to all three channels. For example,
                // 20 multiplies each by 1.2.
                if (GameManager.instance.curGameMode is PhotoMatchFightMode)
                {
                    ret.dp *= (Constants.instance.PhotoMatchDmgBuff + 100f) / 100f;
                    ret.hp *= (Constants.instance.PhotoMatchDmgBuff + 100f) / 100f;
                    ret.sp *= (Constants.instance.PhotoMatchDmgBuff + 100f) / 100f;
                }
                
                // Super armor absorbs DP and HP but keeps SP damage.
                if (result == AttackResultType.SuperArmor)
                {
                    ret.dp = 0f;
                    ret.hp = 0f;
                }

                // Any credited skill ability marks the hit as a skill hit, whether or not it
                // changed the numbers.
                if (ret.ability != SkillAbilityType.NONE)
                {
                    flag = flag.AddFlag(AttackFlag.Skill);
                }
            }

            return ret;
        }

        /// <summary>
        /// The hitter's stat damage for the current attack type, with no target adjustment.
        /// </summary>
        private static float CalcBaseDamage(Character hitter, Character target)
        {
            float damage = hitter.stats.GetAttackDamage(hitter.curAttack.type);

            return damage;
        }

        #region Combo Damage

        /// <summary>
        /// Flat bonus from four sources: same-type side switching, consecutive-hit count, active
        /// skill advantage and stance-skill gear synergy.
        /// </summary>
        private static float CalcComboDamage(Character hitter, Character target)
        {
            var bonusBySide = GetComboDamageBySide(hitter, target);
            var bonusByCount = GetComboDamageByCount(hitter, target);
            var bonusBySkillAdv = GetSkillAdvantageDamage(hitter, target);
            var synergy = GetDamageSkillSynergy(hitter, target);
            float ret = bonusBySide + bonusByCount + bonusBySkillAdv + synergy;

            return ret;
        }

        /// <summary>
        /// The hitter's combo count must reach the per-type threshold from GetComboDamageCount.
        /// </summary>
        private static bool CheckComboByCount(Character hitter, Character target)
        {
            return hitter.comboCount >= GetComboDamageCount(hitter.curAttack.type);
        }

        /// <summary>
        /// Gear bonus keyed by attack type, never negative.
        /// </summary>
        private static float CalcComboDamageByCount(Character hitter, Character target)
        {
            return Mathf.Max(0f, hitter.stats.GetOptionValue(GearOptionType.BonusDamageByNumberOfConsecutiveAttacks, (int)hitter.curAttack.type));
        }

        private static float GetComboDamageByCount(Character hitter, Character target)
        {
            float bonus = 0f;

            if (CheckComboByCount(hitter, target))
            {
                bonus = CalcComboDamageByCount(hitter, target);
            }

            return bonus;
        }

        /// <summary>
        /// Side bonus needs an ongoing combo where the previous and current attacks have the same
        /// type but come from different sides, for example left jab then right jab.
        /// </summary>
        private static bool CheckComboBySide(Character hitter, Character target)
        {
            var hasCombo = hitter.comboCount > 0;
            if (!hasCombo)
            {
                return false;
            }

            var prevAttack = hitter.prevAttack;
            var curAttack = hitter.curAttack;
            if (prevAttack == null || curAttack == null)
            {
                return false;
            }

            var isSameAttack = prevAttack.type == curAttack.type;
            if (!isSameAttack)
            {
                return false;
            }

            var isDifferentSide = !(prevAttack.side == curAttack.side);
            if (!isDifferentSide)
            {
                return false;
            }

            return true;
        }

        private static float CalcComboDamageBySide(Character hitter, Character target)
        {
            // Unmapped attack types fall back to the Jab bonus option.
            var option = GearOptionType.CombinationAttackBonusJab;
            switch (hitter.curAttack.type)
            {
                case AttackType.Jab:
                    option = GearOptionType.CombinationAttackBonusJab;
                    break;
                case AttackType.Hook:
                    option = GearOptionType.CombinationAttackBonusHook;
                    break;
                case AttackType.Uppercut:
                    option = GearOptionType.CombinationAttackBonusUpper;
                    break;
            }
            
            return hitter.stats.GetSpecialExtraLevel(option);
        }

        private static float GetComboDamageBySide(Character hitter, Character target)
        {
            float bonus = 0f;

            if (CheckComboBySide(hitter, target))
            {
                bonus = CalcComboDamageBySide(hitter, target);
            }

            return bonus;
        }

        #endregion

        private static float GetSkillAdvantageDamage(Character hitter, Character target)
        {
            float bonus = 0f;

            if (hitter.skillSystem.activeAdvantage)
            {
                bonus = CalcRateSkillAdvantage(hitter, target);
            }

            return bonus;
        }

        /// <summary>
        /// Without a stance skill there is no synergy. Otherwise the hitter's gear synergy is cut
        /// by the target's resist percent and floored at 0. For example, 20 against 25 percent
        /// gives 15.
        /// </summary>
        private static float GetDamageSkillSynergy(Character hitter, Character target)
        {
            if (hitter.skillSystem.stanceSkill == null)
            {
                return 0f;
            }

            var advantage = CalcDamageGearSkillSynergy(hitter);
            var rate = CalcRateGearSkillSynergyReduce(hitter, target);
            // A resist of 100 percent or more removes the bonus entirely.
            var result = Mathf.Max(0, advantage * (1f - rate));

            return result;
        }

        private static float CalcDamageGearSkillSynergy(Character hitter)
        {
            var advantage = 0f;
            advantage += hitter.stats.GetStanceSkillSynergy(true, hitter.skillSystem.stanceSkill.data.Skill_SpecialCharacter, SkillAttackType.All);
            advantage += hitter.stats.GetStanceSkillSynergy(true, hitter.skillSystem.stanceSkill.data.Skill_SpecialCharacter, (SkillAttackType)hitter.curAttack.type);

            return advantage;
        }

        /// <summary>
        /// Sums the target's resist for all attack types and for the current type, then turns the
        /// percent into a fraction.
        /// </summary>
        private static float CalcRateGearSkillSynergyReduce(Character hitter, Character target)
        {
            var rate = 0f;
            rate += target.stats.GetStanceSkillSynergy(false, hitter.skillSystem.stanceSkill.data.Skill_SpecialCharacter, SkillAttackType.All);
            rate += target.stats.GetStanceSkillSynergy(false, hitter.skillSystem.stanceSkill.data.Skill_SpecialCharacter, (SkillAttackType)hitter.curAttack.type);

            return rate * 0.01f;
        }

        #region Skill Damage

        /// <summary>
        /// Only a hitter executing a skill item deals skill damage. It is the flat ability, plus
        /// situational extras, plus a passive synergy scaled by the hook rate table.
        /// </summary>
        private static float CalcSkillDamage(Character hitter, Character target, out SkillAbilityType ability)
        {
            ability = SkillAbilityType.NONE;

            if (hitter.skillExecuteItem == null)
            {
                return 0f;
            }

            float skillBaseDamage = GetSkillBaseDamage(hitter);
            float skillSpecialCharacterDamage = GetSkillSpecialCharacterDamage(hitter, target, out ability);
            float skillSynergyDamage = GetSkillSynergyDamage(hitter, target);

            float skillDamage = skillBaseDamage + skillSpecialCharacterDamage + skillSynergyDamage;

            return skillDamage;
        }

        /// <summary>
        /// For the hitter's current attack type, the target's per-mille gear chance is rolled. On
        /// success the damage is reduced by damageDownPercentSkillHandler and SkillInvalidation is
        /// flagged. For example, 150 gives a 15 percent roll.
        /// </summary>
        private static void ApplyGearOptionSkillDamage(Character hitter, Character target, ref float damage, ref AttackFlag flag)
        {
            if (hitter.skillExecuteItem == null)
            {
                return;
            }

            int[] keys = target.stats.GetOptionKeys(GearOptionType.skill_active_percent_1);
            for (int i = 0; i < keys.Length; ++i)
            {
                if (keys[i] != (int)hitter.curAttack.type)
                    continue;

                var value = target.stats.GetOptionValue(GearOptionType.skill_active_percent_1, keys[i]) * 0.001f;
                // Keys are matched to the attack type, so only that type's entry can roll.
                if (value > 0 && RandomExtensions.Random01(value))
                {
                    flag = flag.AddFlag(AttackFlag.SkillInvalidation);
                    damage = damage * Mathf.Clamp01(1f - Constants.instance.damageDownPercentSkillHandler);
                }
            }
        }

        private static float GetSkillBaseDamage(Character hitter)
        {
            var damage = hitter.GetSkillExecuteAbility(SkillAbilityType.DamageByActiveSkill);
            return damage;
        }

        /// <summary>
        /// Extras for a counter, stamina burning, a groggy target and a random bonus are added
        /// together. The credited ability is the last check that produced a positive value, so the
        /// random bonus overrides the others.
        /// </summary>
        private static float GetSkillSpecialCharacterDamage(Character hitter, Character target, out SkillAbilityType ability)
        {
            var damage = 0f;

            ability = SkillAbilityType.NONE;

            if (CheckCounter(hitter, target))
            {
                var value = hitter.GetSkillExecuteAbility(SkillAbilityType.AdditionalDamageWhenCounterSuccess);
                if (value > 0f)
                {
                    ability = SkillAbilityType.AdditionalDamageWhenCounterSuccess;
                }
                damage += value;
            }

            if (CheckStaminaBurning(hitter, target))
            {
                var value = hitter.GetSkillExecuteAbility(SkillAbilityType.AdditionalDamageByFighterPotentialDeterioration);
                if (value > 0f)
                {
                    ability = SkillAbilityType.AdditionalDamageByFighterPotentialDeterioration;
                }
                damage += value;
            }

            if (target.isGroggy)
            {
                var value = hitter.GetSkillExecuteAbility(SkillAbilityType.AdditionalDamageWhenDamageReceivedByFainting);
                if (value > 0f)
                {
                    ability = SkillAbilityType.AdditionalDamageWhenDamageReceivedByFainting;
                }
                damage += value;
            }


            // Random bonus is uniform between 0 and the ability value.
            var additionalDamage = hitter.GetSkillExecuteAbility(SkillAbilityType.RandomDamage);
            if (additionalDamage > 0f)
            {
                var randomDamage = Random.Range(0.0f, additionalDamage);
                if (randomDamage > 0f)
                {
                    ability = SkillAbilityType.RandomDamage;
                }
                damage += randomDamage;
            }

            return damage;
        }

        /// <summary>
        /// Synergy damage exists only while the skill system's synergy is active. It is the passive
        /// value times the hook rate for the attack type, so an out-of-table type gives 0.
        /// </summary>
        private static float GetSkillSynergyDamage(Character hitter, Character target)
        {
            var damage = 0f;

            if (hitter.skillSystem.activeSynergy)
            {
                var value = hitter.GetPassiveSkillExecuteAbility(SkillAbilityType.GearSkillSynergyActive);
                var rate = GetDamageRateByHook(hitter.curAttack.type);
                damage = value * rate;
            }

            return damage;
        }

        #endregion

        #region Calc Rate

        /// <summary>
        /// Sums rage, shock, guard and weaving damage passives for the attack slot and converts the
        /// total with MathfX.ValueToRate. The attack type value minus one must be 0..2 or the array
        /// access throws.
        /// </summary>
        private static float CalcRateSkillPassive(Character hitter, Character target)
        {
            float skillScale = 0f;

            // Rage only adds its state buff while the hitter is in rage, and the other three
            // passives always count.
            int attackIdx = (int)hitter.curAttack.type - 1;
            if (hitter.isRage)
            {
                skillScale += hitter.GetBuffAbilityValue(SkillAbilityType.IncreaseBaseDamageByState, _abilities_rage[attackIdx]);
            }

            skillScale += hitter.GetPassiveSkillExecuteAbility(_abilities_shock[attackIdx]);
            skillScale += hitter.GetPassiveSkillExecuteAbility(_abilities_guard[attackIdx]);
            skillScale += hitter.GetPassiveSkillExecuteAbility(_abilities_weaving[attackIdx]);

            var rate = MathfX.ValueToRate(skillScale);

            return rate;
        }

        /// <summary>
        /// Advantage value is the passive times the hook rate. It returns 0 when advantage is
        /// inactive, and GetSkillAdvantageDamage makes the same check.
        /// </summary>
        private static float CalcRateSkillAdvantage(Character hitter, Character target)
        {
            float result = 0f;

            if (hitter.skillSystem.activeAdvantage)
            {
                var damageRate = GetDamageRateByHook(hitter.curAttack.type);
                var povValue = hitter.GetPassiveSkillExecuteAbility(SkillAbilityType.AdvantagePreOnValue);

                result = povValue * damageRate;
            }

            return result;
        }

        /// <summary>
        /// Defense rate = 1 - ((d + 1) / (d + 1)^k - 1) times the share not ignored. Example: d 3,
        /// k 0.9 gives 4^0.1 = 1.149, so 0.851. With 50 percent ignore it is about 0.926. At d 0
        /// the rate is 1.
        /// </summary>
        private static float CalcRateDefense(Character hitter, Character target)
        {
            float rate = 1f;

            AttackAttribute attackAtr = hitter.curAttack;
            int atkIdx = (int)attackAtr.type - 1;

            float defenseCalc = (float)Constants.constants[(int)ConstantsType.DefenceStatCalcPoint];

            float defense = target.stats.GetResistLevel(attackAtr.type);
            float ignore = hitter.stats.GetSpecialExtraLevel(GearOptionType.AttackDefenceIgnore);
            ignore += hitter.stats.GetSpecialExtraLevel(optionsDefDecrease[atkIdx]);

            // Ignore combines general and per-type gear percent and is clamped so the defense term
            // stays between full and none.
            rate = 1f - ((defense + 1f) / Mathf.Pow(defense + 1f, defenseCalc) - 1f) * Mathf.Clamp01(1f - ignore * 0.01f);

            return rate;
        }

        /// <summary>
        /// State rate multiplies the costume attack option, the VIP power-up, the hitter's stamina
        /// penalty and, while the target is evading, the weaving interruption bonus. Each factor is
        /// skipped when inactive, leaving 1.
        /// </summary>
        private static float CalcRateEtc(Character hitter, Character target)
        {
            float rate = 1f;

            #region Costume Option Rate
            if (hitter.costumeOption.IsExist(CostumeItemOption.InstantIncreaseAttackRate))
            {
                var etcRate = hitter.costumeOption.GetEquipCostumeOptionValue(CostumeItemOption.InstantIncreaseAttackRate);
                rate *= etcRate;
            }
            #endregion

            if (hitter.CheckVIPOptionActivated(VIPOptionSystem.abilityType.powerUp))
            {
                var apple = hitter.CalcVIPAbilityValue(VIPOptionSystem.abilityType.powerUp);
                rate *= apple;
            }

            var staminaPenalty = hitter.staminaPenalty;
            rate *= staminaPenalty;

            if (target.CheckState(BoxerState.Evade))
            {
                var rateWeaving = CalcRateWeavingInterruption(hitter, target);
                rate *= rateWeaving;
            }

            return rate;
        }

        /// <summary>
        /// Per-channel base rate from the attack's authored DP and HP damage. SP takes the DP rate
        /// through the two-argument constructor.
        /// </summary>
        private static DamageData CalcRateBase(Character hitter, Character target)
        {
            // 아직 캐릭터 별 변수가 없음으로 Hit 시 Rate 사용 ( 방어 상태는 0.83이상의 차이가 있기 때문 )
            AttackAttribute attack = hitter.curAttack;

            var ret = new DamageData(attack.damageDP, attack.damageHP);

            return ret;
        }

        /// <summary>
        /// Per-mille gear bonus: 200 gives a 1.2 multiplier against evading targets.
        /// </summary>
        private static float CalcRateWeavingInterruption(Character hitter, Character target)
        {
            var value = hitter.stats.GetOptionValue(GearOptionType.avoid_active_percent, (int)hitter.curAttack.type);

            return 1f + value * 0.001f;
        }

        /// <summary>
        /// A groggy target takes DP scaled by the per-type groggy constant and the gear increase,
        /// and no HP damage. SP keeps its rate of 1.
        /// </summary>
        private static DamageData CalcRateGroggy(Character hitter, Character target)
        {
            var ret = new DamageData(1f);

            if (target.isGroggy)
            {
                var rateGroggy = 1f;

                //기절 패널티
                rateGroggy *= CalcRateGroggyPanelty(hitter, target);

                //기절 DP%추가 데미지 (라인강화) 
                rateGroggy *= CalcRateGroggyIncrease(hitter, target);

                ret.dp = rateGroggy;
                // HP is zeroed here, so this path never deals HP damage to a groggy target.
                ret.hp = 0f;
            }

            return ret;
        }

        /// <summary>
        /// Per-type groggy multiplier from constants. Other types use 1.
        /// </summary>
        private static float CalcRateGroggyPanelty(Character hitter, Character target)
        {
            switch (hitter.curAttack.type)
            {
                case AttackType.Jab:
                    return (float)Constants.constants[(int)ConstantsType.JabGroggyDamage];
                case AttackType.Hook:
                    return (float)Constants.constants[(int)ConstantsType.HookGroggyDamage];
                case AttackType.Uppercut:
                    return (float)Constants.constants[(int)ConstantsType.UpperGroggyDamage];
                default:
                    return 1f;
            }
        }

        /// <summary>
        /// Adds the general option, key 0, and the per-type option before converting the total with
        /// MathfX.ValueToRate.
        /// </summary>
        private static float CalcRateGroggyIncrease(Character hitter, Character target)
        {
            var allValue = hitter.stats.GetOptionValue(GearOptionType.hp_damage_percent_active_percent, 0);
            var typeValue = hitter.stats.GetOptionValue(GearOptionType.hp_damage_percent_active_percent, (int)hitter.curAttack.type);
            var retValue = allValue + typeValue;

            return MathfX.ValueToRate(retValue);
        }

        /// <summary>
        /// A critical multiplies damage by 1.5, and a normal hit keeps 1.
        /// </summary>
        private static float CalcRateCritical(Character hitter, Character target, bool critical)
        {
            float rate = 1f;

            if (critical)
            {
                rate = 1.5f;
            }

            return rate;
        }

        /// <summary>
        /// Blocked hits keep 33 percent of HP damage. A jab keeps half its DP and SP, while hook
        /// and uppercut keep all of it. The target's per-mille guard gear then subtracts from DP
        /// and SP, clamped to 0..1. For example, a hook with 200 gives 0.8.
        /// </summary>
        private static DamageData CalcRateBlock(Character hitter, Character target, AttackResultType result)
        {
            var ret = new DamageData(1f);

            if (CheckBlock(result))
            {
                // HP is cut for every blocked type, before the per-type DP and SP values are set.
                ret.hp = 0.33f;

                switch (hitter.curAttack.type)
                {
                    case AttackType.Jab:
                        ret.dp = 0.5f;
                        ret.sp = 0.5f;
                        break;
                    case AttackType.Hook:
                        ret.dp = 1f;
                        ret.sp = 1f;
                        break;
                    case AttackType.Uppercut:
                        ret.dp = 1f;
                        ret.sp = 1f;
                        break;
                }

                // Guard gear never changes the HP rate, only DP and SP.
                var block = target.stats.GetOptionValue(GearOptionType.guard_damage_reduce_active_percent, (int)hitter.curAttack.type);
                if (block > 0)
                {
                    var rate = Option.CalcGuardDamageReduce(block);
                    ret.dp = Mathf.Clamp01(ret.dp - rate);
                    ret.sp = Mathf.Clamp01(ret.sp - rate);
                }
            }

            return ret;
        }

        private static bool CheckBlock(AttackResultType result)
        {
            return BlockTypes.Contains(result);
        }
        #endregion
        #endregion

        /// <summary>
        /// Damage shown on screen is the rounded-up total minus the rounded-up DP. For example, dp
        /// 10.2 and damage 5.5 give 16 - 11 = 5, never below 0.
        /// </summary>
        public static int CalcDisplayDamage(float dp, float damage)
        {
            var showDP = Mathf.CeilToInt(dp);
            var showHP = Mathf.CeilToInt(dp + damage);

            return Mathf.Max(0, showHP - showDP);
        }
    }
    #region Calc GearOption

    /// <summary>
    /// Conversions from gear option values to rates. Most scale by 0.001 and clamp to 0..1 or floor
    /// at 0.
    /// </summary>
    public static class Option
    {
        /// <summary>
        /// Rage gain on guard is the option times a constant, capped at a full gauge.
        /// </summary>
        public static float CalcRageIncreaseOnGuard(int optionValue)
        {
            float rage = (float)Constants.constants[(int)ConstantsType.TSEffectTicketRatioGuard];
            return Mathf.Clamp01(optionValue * rage);
        }

        /// <summary>
        /// Option value is per-mille, so 250 gives 0.25 rage.
        /// </summary>
        public static float CalcRageIncreaseOnEvadeMegaPunch(int optionValue)
        {
            return Mathf.Clamp01(optionValue * 0.001f);
        }

        /// <summary>
        /// Clinch recovery is a per-mille share of max HP. For example, level 50 on 2000 HP gives
        /// 100, and the share is capped at all of max HP.
        /// </summary>
        public static float CalcDamageRecoveryOnClinch(Character target)
        {
            var level = target.stats.GetSpecialExtraLevel(GearOptionType.start_energy_plus);
            return target.maxHP * Mathf.Clamp01(level * 0.001f);
        }

        /// <summary>
        /// Per-mille to fraction, never negative. CalcRateBlock subtracts this from DP and SP
        /// rates.
        /// </summary>
        public static float CalcGuardDamageReduce(float optionValue)
        {
            return Mathf.Max(0f, optionValue * 0.001f);
        }

        /// <summary>
        /// Gear chance increase for the given skill attack type as a fraction. A null target or
        /// stats gives 0.
        /// </summary>
        public static float CalcIncSkillAppearChance(Character target, SkillAttackType type)
        {
            if (target == null || target.stats == null)
            {
                return 0;
            }

            return target.stats.GetOptionValue(GearOptionType.IncreaseSkillAppearanceProbability, (int)type) * 0.001f;
        }

        /// <summary>
        /// Gear chance decrease for the given skill attack type as a fraction, read from
        /// skill_passive_percent_0. A null target or stats gives 0.
        /// </summary>
        public static float CalcDecSkillAppearChance(Character target, SkillAttackType type)
        {
            if (target == null || target.stats == null)
            {
                return 0;
            }

            return target.stats.GetOptionValue(GearOptionType.skill_passive_percent_0, (int)type) * 0.001f;
        }
    }
    #endregion
}
