/*
 * Keeps at most one sponsor ability for a boxer, built from its VipOption, and routes game events
 * to it. InitVipOptionAbility creates the ability from optionType. Execute and ExecuteCondition
 * test it only while it is inactive, ForcingExecute starts it without the checks, and Finish and
 * Reset end it. CalcAbilityValue falls back to 1 unless an active ability matches the queried
 * type. Compile adds the option's animation, effect and enter-effect sequences to preload data for
 * this boxer only.
 */
using UnityEngine;
using Champion;

public class VIPOptionSystem : IPreloadable
{
    Character target;

    BaseAbility curAbility;

    public VipOption vipOption { get; private set; }

    /// <summary>
    /// Each value is a distinct bit, so masks combine. The CreateAbility switch matches single
    /// values only, so a combined optionType yields no ability.
    /// </summary>
    [System.Flags]
    public enum abilityType
    {
        none            = 0,
        hpRecovery      = 1 << 0,
        powerUp         = 1 << 1,
        megaPunch       = 1 << 2,
        hitDown         = 1 << 3,
    }

    /// <summary>
    /// This mask holds all four bits, so every ability type passes Match against it.
    /// </summary>
    public abilityType executeType
    {
        get
        {
            abilityType ability = abilityType.hpRecovery | abilityType.powerUp | abilityType.megaPunch | abilityType.hitDown;

            return ability;
        }
    }

    /// <summary>
    /// megaPunch is left out of this mask, so Finish with roundEndType leaves an active
    /// MegaPunchAbility running.
    /// </summary>
    public abilityType roundEndType
    {
        get
        {
            abilityType ability = abilityType.hpRecovery | abilityType.powerUp | abilityType.hitDown;

            return ability;
        }
    }

    public bool active { get { return curAbility != null && curAbility.active; } }
    
    public VIPOptionSystem(Character boxer)
    {
        target = boxer;
    }

    public void InitVipOptionAbility(VipOption option)
    {
        this.vipOption = option;

        // Replacing the option discards the previous ability object without calling Finish on it.
        curAbility = CreateAbility(vipOption);
    }

    BaseAbility CreateAbility(VipOption option)
    {
        if (option == null)
        {
            return null;
        }
        
        BaseAbility tempAbility = CreateAbility(option.optionType);
        if (tempAbility != null)
        {
            tempAbility.Set(option);
        }

        return tempAbility;
    }

    BaseAbility CreateAbility(abilityType type)
    {
        switch (type)
        {
            case abilityType.hpRecovery:    return new HpRecoveryAbility(target);
            case abilityType.powerUp:       return new PowerUpAbility(target);
            case abilityType.megaPunch:     return new MegaPunchAbility(target);
            case abilityType.hitDown:       return new HitDownAbility(target);
        }
        return null;
    }
    
    public void Execute(abilityType type)
    {
        // The ability cannot be retriggered while it is active; it must be finished first.
        if(curAbility == null || curAbility.active)
            return;

        if (curAbility.ExecuteCondition(type))
        {
            curAbility.Execute();     
        }
    }
    
    /// <summary>
    /// Skips the null check, the active check, the use count, HP and chance; OnDownRecoveryComplete
    /// calls it.
    /// </summary>
    public void ForcingExecute()
    {
        curAbility.Execute();     
    }

    public void Finish(abilityType type)
    {
        if(curAbility == null || !curAbility.active)
            return;

        if (curAbility.Match(type))
        {
            curAbility.Finish();
        }
    }
    
    public bool CheckActivated(abilityType type)
    {
        return active && curAbility.Match(type);
    }
    
    /// <summary>
    /// A type that is inactive or does not match returns the neutral multiplier 1, so callers can
    /// multiply unconditionally.
    /// </summary>
    public float CalcAbilityValue(abilityType type)
    {
        if (CheckActivated(type))
        {
            return curAbility.CalcAbilityValue(type, vipOption);
        }
        return 1f;
    }

    /// <summary>
    /// Ends an active ability of any type, unlike Finish, which also requires a type match.
    /// </summary>
    public void Reset()
    {
        if (curAbility != null && curAbility.active)
        {
            curAbility.Finish();
        }
    }

    public void Compile(GameObject owner, PreloadData preload)
    {
        // Skips preloading when the option has no data or the owner is not this boxer's
        // GameObject.
        if (vipOption == null || vipOption.data == null || target == null || owner != target.gameObject)
            return;

        var data = vipOption.data;
        preload.AddAnimation(data.enterAnim);
        preload.AddEffect(data.buffEffect);

        if (!string.IsNullOrEmpty(data.enterEffect))
        {
            Character boxer = GameManager.GetBoxer(owner);
            // The enter effect name is resolved to zero or more sequence names for this boxer, and
            // each one is preloaded.
            string[] sequence = SequenceManager.GetSequenceName(data.enterEffect, boxer, SideType.Invalid);
            if (sequence != null)
            {
                foreach (string seq in sequence)
                {
                    preload.AddSequence(seq);
                }
            }
        }
    }

    public void OnDownRecoveryComplete()
    {
        ForcingExecute();        
    }

    public void OnRoundResumeAfterDown()
    {
        if (curAbility == null)
        {
            return;
        }

        curAbility.OnRoundResumeAfterDown();
    }
    
    public bool ExecuteCondition()
    {
        // Uses the same gate as Execute with the all-types mask but only reports the result; it
        // does not start the ability or spend a use.
        if (curAbility == null || curAbility.active)
            return false;

        if (curAbility.ExecuteCondition(executeType))
        {
            return true;
        }
        return false;
    }
}
