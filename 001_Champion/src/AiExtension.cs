/*
 * Copies AI tuning data into PlayMaker FSM variables by name, and turns a pattern command into a
 * concrete command. Each Apply overload writes a fixed set of variable names, so the target FSM
 * must declare variables with those names. For "Any" pattern entries, SelectCommand picks the left
 * or right variant at random.
 */
using Evdebex.AI;
using Evdebex.AI.Pattern;
using System;
using UnityEngine;

public static class AiExtension
{
    public static void Apply(this AiRandomActionData data, PlayMakerFSM fsm)
    {
        // The four weights are summed so that each one can be normalized to a share of 1. For
        // example, idle 2, attack 6, evade 1 and block 1 give a sum of 10, which writes 0.2, 0.6,
        // 0.1 and 0.1.
        float weight = data.idle + data.attack + data.evade + data.block;

        // When every weight is zero, the division is skipped and the FSM keeps its earlier weight
        // values. The idle and block time ranges below are still written.
        if (0 != weight)
        {
            PlayMakerUtils.SetVariable(fsm, "IdleWeight", data.idle / weight);
            PlayMakerUtils.SetVariable(fsm, "AttackWeight", data.attack / weight);
            PlayMakerUtils.SetVariable(fsm, "EvadeWeight", data.evade / weight);
            PlayMakerUtils.SetVariable(fsm, "BlockWeight", data.block / weight);
        }

        PlayMakerUtils.SetVariable(fsm, "IdleTimeMin", data.idleTimeMin);
        PlayMakerUtils.SetVariable(fsm, "IdleTimeMax", data.idleTimeMax);

        PlayMakerUtils.SetVariable(fsm, "BlockTimeMin", data.blockTimeMin);
        PlayMakerUtils.SetVariable(fsm, "BlockTimeMax", data.blockTimeMax);
    }

    /// <summary>
    /// This writes the same idle-time variable names as the random-action overload, so on a shared
    /// FSM the last Apply call decides the values.
    /// </summary>
    public static void Apply(this AiEvadeAttackData data, PlayMakerFSM fsm)
    {
        PlayMakerUtils.SetVariable(fsm, "IdleTimeMin", data.idleTimeMin);
        PlayMakerUtils.SetVariable(fsm, "IdleTimeMax", data.idleTimeMax);
    }

    public static void Apply(this AiFakeAttackData data, PlayMakerFSM fsm)
    {
        PlayMakerUtils.SetVariable(fsm, "FakeChance", data.fakeChance);
        PlayMakerUtils.SetVariable(fsm, "CancelAttackChance", data.cancelAttackChance);
    }

    public static void Apply(this AiCounterEvadeData data, PlayMakerFSM fsm)
    {
        PlayMakerUtils.SetVariable(fsm, "CounterChance", data.counterChance);
    }

    /// <summary>
    /// Maps the pattern's command to a CommandID. Sided entries map directly, and "Any" entries
    /// choose a side with even odds on every call.
    /// </summary>
    public static CommandID SelectCommand(this AiPatternData data)
    {
        switch (data.aiPatternCommand)
        {
            case AiPatternCommandID.Invalid:
                return CommandID.Invalid;

            case AiPatternCommandID.Idle:
                return CommandID.Idle;

            case AiPatternCommandID.JabAny:
                // The integer Random.Range excludes its upper bound, so this returns 0 or 1 with
                // equal chance.
                return UnityEngine.Random.Range(0, 2) == 0 ? CommandID.Jab_L : CommandID.Jab_R;

            case AiPatternCommandID.Jab_Left:
                return CommandID.Jab_L;

            case AiPatternCommandID.Jab_Right:
                return CommandID.Jab_R;

            case AiPatternCommandID.HookAny:
                return UnityEngine.Random.Range(0, 2) == 0 ? CommandID.Hook_L : CommandID.Hook_R;

            case AiPatternCommandID.Hook_Left:
                return CommandID.Hook_L;

            case AiPatternCommandID.Hook_Right:
                return CommandID.Hook_R;

            case AiPatternCommandID.UppercutAny:
                return UnityEngine.Random.Range(0, 2) == 0 ? CommandID.Uppercut_L : CommandID.Uppercut_R;

            case AiPatternCommandID.Uppercut_Left:
                return CommandID.Uppercut_L;

            case AiPatternCommandID.Uppercut_Right:
                return CommandID.Uppercut_R;

            case AiPatternCommandID.EvadeAny:
                return UnityEngine.Random.Range(0, 2) == 0 ? CommandID.Evade_L : CommandID.Evade_R;

            case AiPatternCommandID.EvadeLeft:
                return CommandID.Evade_L;

            case AiPatternCommandID.EvadeRight:
                return CommandID.Evade_R;

            case AiPatternCommandID.Block:
                return CommandID.Block;

            case AiPatternCommandID.Clinch:
                return CommandID.Clinch;

            case AiPatternCommandID.MegaPunch:
                return CommandID.MegaPunch;

            default:
                // Any enum value without a case throws, and the message includes the offending
                // value.
                throw new Exception(String.Format("AiPatternCommand 타입을 CommandID 타입으로 변환하는 중 문제가 발생했습니다. aiPatternCommand={0}", data.aiPatternCommand));
        }
    }
}
