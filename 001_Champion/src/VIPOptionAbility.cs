/*
 * Builds the sponsor option abilities a boxer can trigger during a match. BaseAbility gates a
 * trigger on remaining uses, a type-flag match, an HP threshold and a random roll, and logs both
 * the attempt and the success. Execute marks the ability active, spends a use and plays the enter
 * effect and animation. While the ability is active, OnRoundResumeAfterDown shows the buff icon
 * and effect, and Finish removes them and records the end for replay. Each subclass fixes its
 * type, a single use and a buff type, and adds its own effect on Execute or a multiplier through
 * CalcAbilityValue.
 */
using Evdebex.InGame;
using UnityEngine;
using Evdebex.Vip;
using Evdebex.Skill;

/// <summary>
/// Wraps one VipOption as a buff, and active stays true from Execute until Finish.
/// </summary>
public class BaseAbility : BuffObject
{
    /// <summary>
    /// Each Execute decrements this count, and only subclass constructors raise it, so a bare
    /// BaseAbility with 0 never passes ExecuteCondition.
    /// </summary>
    protected int executableCount;
    protected VipOption option;

    /// <summary>
    /// This holds at most one live effect: ShowEffect creates it once and HideEffect clears it, so
    /// repeated resumes do not stack effects.
    /// </summary>
    private EffectObject buffEffect;

    public VIPOptionSystem.abilityType abilityType { get; protected set; }

    public bool active { get; protected set; }

    /// <summary>
    /// This returns a constant rather than a value derived from any timer in this class.
    /// </summary>
    public override float RemainTimeNorm { get { return 0.0001f; } }

    /// <summary>
    /// buffItemData is created here so that subclass constructors can set BuffType right after this
    /// runs.
    /// </summary>
    public BaseAbility(Character _target)
    {
        active = false;
        target = _target;
        buffItemData = new BuffItemData();
    }

    /// <summary>
    /// Set must run before ExecuteCondition or Execute, because option is dereferenced by the
    /// chance roll and by the enter effect and animation.
    /// </summary>
    public void Set(VipOption option)
    {
        this.option = option;
        SetIcon(option.iconName_buff);
    }

    void SetIcon(string str)
    {
        buffItemData.hasIcon = true;
        buffItemData.IconName = str;
    }

    /// <summary>
    /// The checks run in order: count, type, HP, then the random roll. Only candidates that pass
    /// the first three get the chance log, and only a successful roll gets the success log.
    /// </summary>
    public virtual bool ExecuteCondition(VIPOptionSystem.abilityType type)
    {
        if (!CheckExecutableCount())
        {
            return false;
        }

        if (Match(type) == false)
        {
            return false;
        }

        if (!CheckHp())
        {
            return false;
        }

        // vipID stays null when the option or its info is missing, and both logs are still sent.
        string vipID = null;
        if(option != null && option.info != null)
        {
            vipID = option.info.Vip_ID.ToString();
        }

        LogManager.instance.UserAction(LogBase.ActionName.SPONSOR_OPTIONCHANCE, vipID);//이벤트 타입

        if (!CheckRandomChance())
        {
            return false;
        }

        LogManager.instance.UserAction(LogBase.ActionName.SPONSOR_OPTIONCHANCE_SUCCESS, vipID);//이벤트 타입

        return true;
    }

    bool CheckExecutableCount()
    {
        return executableCount > 0;
    }

    /// <summary>
    /// The test is bitwise, so a mask matches whenever it contains this ability's bit. For example,
    /// roundEndType has no megaPunch bit, so MegaPunchAbility does not match it.
    /// </summary>
    public bool Match(VIPOptionSystem.abilityType type)
    {
        return (type & abilityType) != 0;
    }

    /// <summary>
    /// This does not test executableCount itself; the count is gated only through ExecuteCondition.
    /// </summary>
    public virtual void Execute()
    {
        active = true;
        executableCount--;

        SetEnterEffect();
        SetEnterAnim();
    }

    public virtual void Finish()
    {
        active = false;
        target.ResetAnimation(BoxerState.Recovery);

        RemoveBuffIcon();
        HideEffect();
    }
    
    public virtual float CalcAbilityValue(VIPOptionSystem.abilityType type, VipOption optionData)
    {
        return 0;
    }

    /// <summary>
    /// The threshold is a percentage: the constant-table value plus the staff bonus when VipEasy
    /// staff is active for this boxer's side. For example, a threshold of 30 plus a bonus of 10
    /// passes when normalizeHP is at most 0.40.
    /// </summary>
    protected virtual bool CheckHp()
    {
        float targetCheckHp = (float)Evdebex.Constants.ConstantTable.Instance.Get(Evdebex.Constants.ConstantsType.RoundDownRecoveryHPCondition);

        if (GameManager.IsPlayer(target))
        {
            if (MonoSingleton<StaffManager>.instance.IsPlayerStaffOfTypeActive(Evdebex.Shop.StaffOptionType.VipEasy))
            {
                // 다운회복력 증가
                targetCheckHp += MonoSingleton<Constants>.instance.StaffSponsorActiveEasyValue;
            }
        }
        else if (MonoSingleton<StaffManager>.instance.IsEnemyStaffOfTypeActive(Evdebex.Shop.StaffOptionType.VipEasy))
        {
            targetCheckHp += MonoSingleton<Constants>.instance.StaffSponsorActiveEasyValue;
        }

        // normalizeHP is converted to a percentage, so 0.25 becomes 25.
        float remainHP = target.normalizeHP * 100.0f;
        return remainHP <= targetCheckHp;
    }

    protected virtual bool CheckRandomChance()
    {
        // randomValue is a percentage: 40 becomes 0.4, 150 clamps to 1 and a negative value clamps
        // to 0.
        float percentChance = Mathf.Clamp01(option.randomValue * 0.01f);

        bool success = MonoSingleton<VipManager>.instance.Random(target, percentChance);

        return success;
    }

    /// <summary>
    /// The icon and effect reappear only between Execute and Finish, and ShowEffect's null check
    /// keeps a second resume from creating a second effect.
    /// </summary>
    public void OnRoundResumeAfterDown()
    {
        if (active)
        {
            target.ResetAnimation(BoxerState.Recovery);
            AddBuffIcon();
            ShowEffect();
        }
    }

    void AddBuffIcon()
    {
        MonoSingleton<UIPanelManager>.instance.BroadcastToCurPanel("OnAddBuff", this);

        UIRoot.Broadcast("OnResumeForCutscene");

        // Records the buff start with its type and icon so a replay can redraw the icon.
        MonoSingleton<NewReplayManager>.instance.Record(new Champion.NewReplay.NewReplayEventSponsorBuffStart(
            GameTime.totalTime, GameManager.IsPlayer(target), buffItemData.BuffType, buffItemData.IconName));
    }

    void RemoveBuffIcon()
    {
        MonoSingleton<UIPanelManager>.instance.BroadcastToCurPanel("OnRemoveBuff", this);

        MonoSingleton<NewReplayManager>.instance.Record(new Champion.NewReplay.NewReplayEventSponsorBuffEnd(
            GameTime.totalTime, GameManager.IsPlayer(target)));
    }

    protected virtual void SetEnterEffect()
    {
        // When the enter effect name is empty, no recovery effect is set and the enter animation
        // still plays.
        if (string.IsNullOrEmpty(option.data.enterEffect) == false)
        {
            target.downRecoverySystem.SetRecoveryEffect(option.data.enterEffect);
        }
    }

    protected virtual void SetEnterAnim()
    {
        target.SetAnimation(BoxerState.Recovery, option.data.enterAnim, 0);
    }

    void ShowEffect()
    {
        if (buffEffect != null)
            return;

        if (string.IsNullOrEmpty(option.data.buffEffect) == false)
        {
            Character targetObject = null;
            // A buffTarget other than SELF or OPPONENT leaves targetObject null, so nothing is
            // shown or recorded.
            switch (option.data.buffTarget)
            {
                case BuffTarget.SELF:
                    targetObject = target;
                    break;
                case BuffTarget.OPPONENT:
                    targetObject = GameManager.GetOpponent(target);
                    break;
            }

            if (targetObject != null)
            {
                buffEffect = EffectObject.Create(targetObject.gameObject, option.data.buffEffect);
                if (buffEffect != null)
                {
                    buffEffect.Play();
                }

                MonoSingleton<NewReplayManager>.instance.Record(new Champion.NewReplay.NewReplayEventShowSponsorEffect(
                    GameTime.totalTime, GameManager.IsPlayer(target), targetObject == target, option.data.buffEffect));
            }
        }
    }

    void HideEffect()
    {
        // The field is cleared and the hide event is recorded even when no effect was ever shown.
        if (EffectObject.IsUsing(buffEffect))
        {
            buffEffect.Destroy();
        }
        buffEffect = null;

        MonoSingleton<NewReplayManager>.instance.Record(new Champion.NewReplay.NewReplayEventHideSponsorEffect(
            GameTime.totalTime, GameManager.IsPlayer(target)));
    }
}

/// <summary>
/// This subclass relies entirely on base behaviour: it sets one use, the hitDown flag and the
/// HitDown buff type.
/// </summary>
public class HitDownAbility : BaseAbility
{
    const int EXECUTE_COUNT = 1;

    public HitDownAbility(Character target) : base(target)
    {
        abilityType = VIPOptionSystem.abilityType.hitDown;
        executableCount = EXECUTE_COUNT;
        buffItemData.BuffType = BuffType.HitDown;
    }
}

public class HpRecoveryAbility : BaseAbility
{
    const int EXECUTE_COUNT = 1;

    public HpRecoveryAbility(Character target) : base(target)
    {
        abilityType = VIPOptionSystem.abilityType.hpRecovery;
        executableCount = EXECUTE_COUNT;
        buffItemData.BuffType = BuffType.HpUp;
    }

    public override void Execute()
    {
        base.Execute();

        // hpRecovery is truncated to an int before the health rate is computed, and the same rate
        // is passed for both recovery arguments.
        float rate = GameLogicFunc.CalcAddHealth(target, (int)option.hpRecovery);
        target.ProcRecovery(rate, rate);
    }
}

public class MegaPunchAbility : BaseAbility
{
    const int EXECUTE_COUNT = 1;

    public MegaPunchAbility(Character target) : base(target)
    {
        abilityType = VIPOptionSystem.abilityType.megaPunch;
        executableCount = EXECUTE_COUNT;
        buffItemData.BuffType = BuffType.HpUp;
    }

    public override void Execute()
    {
        base.Execute();

        var skillSystem = target.GetCharacterComponent<RageSystem>() as RageSystem;
        // Adds a rage gauge amount of 1 with the second argument true as soon as the ability
        // triggers.
        skillSystem.AddRageGauge(1f, true);
    }

    public override float CalcAbilityValue(VIPOptionSystem.abilityType type, VipOption optionData)
    {
        // megapunch is a percentage, so 150 gives 1.5, while zero or a negative value gives 1; the
        // type argument is ignored.
        float ret = optionData.megapunch;
        if (ret > 0)
        {
            return ret * 0.01f;
        }
        return 1f;
    }
}

public class PowerUpAbility : BaseAbility
{
    const int EXECUTE_COUNT = 1;
    const int PERCENT_CHANCE = 100;

    public PowerUpAbility(Character target) : base(target)
    {
        abilityType = VIPOptionSystem.abilityType.powerUp;
        executableCount = EXECUTE_COUNT;
        buffItemData.BuffType = BuffType.HpUp;
    }

    public override void Execute()
    {
        base.Execute();
        // Execute sets the extra appear chance and Finish clears it with the same constant, so the
        // two must stay paired.
        target.skillSystem.SetExtraAppearChance(PERCENT_CHANCE, true);
    }

    public override float CalcAbilityValue(VIPOptionSystem.abilityType type, VipOption optionData)
    {
        // Only a powerUp query reads addAttack, so an addAttack of 20 returns 0.2, and any other
        // type or a non-positive value returns 1.
        if (type == VIPOptionSystem.abilityType.powerUp)
        {
            float ret = optionData.addAttack;
            if (ret > 0)
            {
                return ret * 0.01f;
            }
        }
        return 1f;
    }

    public override void Finish()
    {
        base.Finish();
        target.skillSystem.SetExtraAppearChance(PERCENT_CHANCE, false);
    }

}
