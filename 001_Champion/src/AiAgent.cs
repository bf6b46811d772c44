using System.Collections.Generic;
using UnityEngine;
using Champion.AI;
using Evdebex.AI;
using Evdebex.AI.Pattern;
using Evdebex.InGame;
using Evdebex.UserData;

/// <summary>
/// The computer's control of one boxer, driven by its AiData: between actions it waits the random-action idle
/// time; it then plays a step of an attack pattern (PatternChance), tries a clinch (ClinchTry) or picks idle,
/// attack, evade or block by the random-action weights, the punch kind from RandomAttack. When the opponent
/// starts a punch it evades to the other side with the evade chance for that attack, else may block.
/// A blocking boxer lets go after the block time; a groggy one spends its turn recovering.
/// </summary>
public class AiAgent
{
    public Character target { get; private set; }
    public Character opponent { get { return GameManager.GetOpponent(target); } }
    public bool enabled { get; set; }
    public AiData data { get; private set; }

    public readonly AiEvadeChance evadeChance = new AiEvadeChance();
    public readonly RandomAttack randomAttack = new RandomAttack();
    public readonly AiPenaltyHandler penalty;

    private float clock, nextActionTime, blockEndTime = -1f;
    private List<AiPatternData> pattern;
    private int patternStep;
    private AttackAttribute reactedAttack;

    public AiAgent(Character target)
    {
        this.target = target;
        randomAttack.SetTarget(target);
        penalty = new AiPenaltyHandler(this);
    }

    public void SetAi(AiData newData)
    {
        data = newData;
        evadeChance.Set(newData);
    }

    /// <summary>The opponent's play record (evade and attack habits); null clears it.</summary>
    public void Set(GamePlayData playData)
    {
        if (playData != null) evadeChance.Set(playData);
        else evadeChance.Reset();
        randomAttack.Set(playData);
    }

    public void Reset()
    {
        pattern = null;
        patternStep = 0;
        reactedAttack = null;
        blockEndTime = -1f;
        nextActionTime = clock;
        penalty.Reset();
    }

    /// <summary>Lets the agent act on its next update.</summary>
    public void Wake()
    {
        nextActionTime = Mathf.Min(nextActionTime, clock);
    }

    public void Update()
    {
        if (!enabled || target == null || opponent == null || !GameManager.rounding || GameManager.paused)
            return;
        clock += Time.deltaTime;
        penalty.Update();

        if (target.isDown || opponent.isDown || target.isClinching)
            return;
        if (target.isGroggy)
        {
            target.RecoveryGroggy();
            return;
        }
        if (React())
            return;
        if (blockEndTime >= 0f && target.CheckState(BoxerState.Block))
        {
            if (clock < blockEndTime) return;
            blockEndTime = -1f;
            target.Command(CommandID.Idle);
            return;
        }
        if (clock < nextActionTime || !target.CheckState(BoxerState.Idle))
            return;
        Act();
    }

    // Answers a punch the opponent has just started: evade to the side away from it, or block.
    private bool React()
    {
        AttackAttribute attack = opponent.CheckState(BoxerState.Attack) && opponent.attackState == AttackState.Begin ? opponent.curAttack : null;
        if (attack == null || attack == reactedAttack)
        {
            if (attack == null) reactedAttack = null;
            return false;
        }
        reactedAttack = attack;
        if (!target.CheckState(BoxerState.Idle))
            return false;
        if (evadeChance.Get(attack).Random01())
        {
            target.Command(attack.side == SideType.Left ? CommandID.Evade_R : CommandID.Evade_L);
            return true;
        }
        AiRandomActionData actions = data != null ? data.randomAction : null;
        if (actions != null && Weight(actions) > 0 && Random.Range(0, Weight(actions)) < actions.block)
        {
            Block(actions);
            return true;
        }
        return false;
    }

    private void Act()
    {
        AiRandomActionData actions = data != null ? data.randomAction : null;
        float wait = actions != null ? Random.Range(actions.idleTimeMin, actions.idleTimeMax) : Random.Range(0.5f, 1.5f);

        if (pattern == null && data != null && Chance(data.patternChance))
            pattern = PickPattern(data.patterns);
        if (pattern != null)
        {
            AiPatternData step = pattern[patternStep++];
            if (patternStep >= pattern.Count)
            {
                pattern = null;
                patternStep = 0;
            }
            Do(step.SelectCommand(), actions);
            nextActionTime = clock + Mathf.Max(step.duration, 0f);
            return;
        }

        nextActionTime = clock + wait;
        if (target.canUseMegaPunch)
        {
            target.Command(CommandID.MegaPunch);
            return;
        }
        if (data != null && target.isClinchEnabled && Chance(data.clinchTry))
        {
            target.Command(CommandID.Clinch);
            return;
        }
        int total = actions != null ? Weight(actions) : 0;
        int pick = total > 0 ? Random.Range(0, total) : -1;
        if (pick < 0 || (pick -= actions.idle) < 0)
            Do(total > 0 ? CommandID.Idle : PunchCommand(), actions);
        else if ((pick -= actions.attack) < 0)
            Do(PunchCommand(), actions);
        else if ((pick -= actions.evade) < 0)
            Do(Random.Range(0, 2) == 0 ? CommandID.Evade_L : CommandID.Evade_R, actions);
        else
            Block(actions);
    }

    private void Do(CommandID command, AiRandomActionData actions)
    {
        if (command == CommandID.Invalid)
            return;
        if (command == CommandID.Block)
            Block(actions);
        else if (command != CommandID.Idle)
            target.Command(command);
    }

    private void Block(AiRandomActionData actions)
    {
        blockEndTime = clock + (actions != null ? Random.Range(actions.blockTimeMin, actions.blockTimeMax) : 0.5f);
        target.Command(CommandID.Block);
    }

    private CommandID PunchCommand()
    {
        AttackType type = randomAttack.Random(target.curState, opponent);
        bool left = Random.Range(0, 2) == 0;
        switch (type)
        {
            case AttackType.Hook: return left ? CommandID.Hook_L : CommandID.Hook_R;
            case AttackType.Uppercut: return left ? CommandID.Uppercut_L : CommandID.Uppercut_R;
            default: return left ? CommandID.Jab_L : CommandID.Jab_R;
        }
    }

    private static int Weight(AiRandomActionData a)
    {
        return Mathf.Max(0, a.idle) + Mathf.Max(0, a.attack) + Mathf.Max(0, a.evade) + Mathf.Max(0, a.block);
    }

    // A table chance given either as 0..1 or as a percent.
    private static bool Chance(float value)
    {
        return (value > 1f ? value * 0.01f : value).Random01();
    }

    /// <summary>One of the pattern ids listed in AiData.Patterns ("1,2,3"), with its steps; null when none is usable.</summary>
    public static List<AiPatternData> PickPattern(string ids)
    {
        if (string.IsNullOrEmpty(ids))
            return null;
        var usable = new List<List<AiPatternData>>();
        foreach (string part in ids.Split(',', ';', '|', ' '))
        {
            int id;
            List<AiPatternData> steps = null;
            if (int.TryParse(part.Trim(), out id) && (steps = AiPatternTable.Instance.Get(id)) != null && steps.Count > 0)
                usable.Add(steps);
        }
        return usable.Count > 0 ? usable[Random.Range(0, usable.Count)] : null;
    }
}
