/*
 * Tracks one character's rage gauge, a value held between 0 and 1, and moves the character between
 * calm and angry. While the character is calm, attack results passed to OnAttackResult and time
 * spent guarding raise the gauge. When the gauge reaches 1, Angry starts the color pulse, applies
 * skill and gear effects and notifies GameManager. While angry, Update drains the gauge at
 * _consumeValue per second until it hits 0, and then Calm reverses those effects. Opponent skills,
 * clinching and a recovery-block buff lower the gauge, and most gauge or state changes are
 * followed by NewReplayRecord so the replay logs the current rate and gauge.
 */
using Evdebex.InGame;
using UnityEngine;

using Evdebex.Security;
using Evdebex.Skill;
using Evdebex.GameItem;
using Evdebex.Stat;

public class RageSystem : CharacterComponent, RoundEventHandler, MatchEventHandler
{
    #region [Constants]
    
    /// <summary>
    /// Bounds of the normalized gauge; they match the 0..1 range that the gauge setter enforces
    /// with Clamp01.
    /// </summary>
    public static readonly float GaugeMin = 0.0f;
    public static readonly float GaugeMax = 1.0f;

    #endregion

    #region [Data Type]

    /// <summary>
    /// isRage treats every state other than Calm as raging, but UpdateGauge drains the gauge only
    /// in Angry.
    /// </summary>
    public enum eState
    {
        Calm,
        Angry,
        Rage,
    }

    #endregion

    #region [Data Members]

    protected ColorEffect _colorEffect = null;

    protected float _normalizedGauge = 0.0f;
    /// <summary>
    /// Holds the eState as an int; the state property casts in both directions.
    /// </summary>
    protected ev_int _state = (int)eState.Calm;

    /// <summary>
    /// Time.time of the last UpdateGauge pass that got past its early return, so a second pass at
    /// the same Time.time does nothing.
    /// </summary>
    protected float lastUpdatedTime = 0;

    /// <summary>
    /// Gauge drained per second while angry; duration is its reciprocal, so the default 0.2 empties
    /// a full gauge in 5 seconds.
    /// </summary>
    protected float _consumeValue = 0.2f;

    protected ev_float _initGauge = 0f;
    /// <summary>
    /// Cached DisableRageRecovery effect value, read from the buff while this is zero and cleared
    /// when the buff is gone.
    /// </summary>
    protected float rageRecoveryBlockValue = 0;

    /// <summary>
    /// True only when the last value assigned to IncreaseValueOnGuard was positive;
    /// UpdateGuageOnGuard does nothing while it is false.
    /// </summary>
    bool IncreaseOnGuard = false;
    /// <summary>
    /// Null until the first AddGaugeIncreaseOnGuard, which sets the seconds a block must be held
    /// before guarding fills the gauge.
    /// </summary>
    float? activeTimeOnGuard;
    ev_float increaseValueOnGuard;

    ev_float increaseValueOnEvadeMegaPunch;

    /// <summary>
    /// The stored rate is clamped to 0..1, but the flag uses the unclamped value, so assigning 1.5
    /// stores 1 and sets the flag, and assigning -0.2 stores 0 and clears it.
    /// </summary>
    private float IncreaseValueOnGuard 
    {
        get
        {
            return increaseValueOnGuard;
        } 
        set 
        {
            increaseValueOnGuard = Mathf.Clamp01(value);

            if (value > 0)
                IncreaseOnGuard = true;
            else
                IncreaseOnGuard = false;
        }
    }
    private float IncreaseValueOnEvadeMegaPunch 
    {
        get 
        {
            return increaseValueOnEvadeMegaPunch;
        }
        set 
        {
            increaseValueOnEvadeMegaPunch = Mathf.Clamp01(value);
        }
    }

    private float initGauge
    {
        get { return _initGauge; }
        set { _initGauge = Mathf.Clamp01(value); }
    }

    #endregion

    #region [Properties]

    /// <summary>
    /// Read-only and true only while GameManager.rounding; Update, OnAttackResult and unforced
    /// AddRageGauge all stop when it is false.
    /// </summary>
    public override bool enabled
    {
        get { return GameManager.rounding; }
    }

    protected eState state
    {
        get { return (eState)(int)_state; }
        set { _state = (int)value; }
    }

    public bool isRage
    {
        get { return state != eState.Calm; }
    }

    public float gauge
    {
        get { return _normalizedGauge; }
        set { _normalizedGauge = Mathf.Clamp01(value); }
    }

    /// <summary>
    /// Converts between rage length in seconds and _consumeValue: setting 4 gives 0.25 per second,
    /// and setting 0 or less makes the consume rate 0, so the getter then reports float.MaxValue.
    /// </summary>
    public float duration
    {
        get { return _consumeValue > GaugeMin ? GaugeMax / _consumeValue : float.MaxValue; }
        set { _consumeValue = value > GaugeMin ? GaugeMax / value : GaugeMin; }
    }

	bool _increasing;
	/// <summary>
	/// The setter records a replay event only when the value actually flips, so repeated
	/// assignments of the same value add nothing to the replay.
	/// </summary>
	bool increasing
	{
		get { return _increasing; }
		set
		{
			bool changed = false;
			if( _increasing != value )
			{
				changed = true;
			}

			_increasing = value;

			if( changed )
			{
				NewReplayRecord();
			}
		}
	}

    #endregion

    #region [Constructor & Destructor]

    /// <summary>
    /// The starting rage length comes from the character's stats, and the color effect is kept for
    /// the rage pulse.
    /// </summary>
    public RageSystem(Character c) : base(c)
    {
        duration = GameLogicFunc.CalcRageDuration(c.stats);
        _colorEffect = c.colorEffect;
    }


    #endregion

    #region [Public Methods]
    /// <summary>
    /// Recomputes duration from stats, which replaces any RageSustainedUp extension applied by
    /// ApplySkillRageTimeUp.
    /// </summary>
    public override void OnStatsChanged()
    {
        duration = GameLogicFunc.CalcRageDuration(target.stats);
    }

    public override void OnOptionReset()
    {
        SetInitGauge(0);
        ResetGaugeIncreaseValues();
    }

    /// <summary>
    /// Returns to calm directly rather than through Calm, so GameManager.OnRageEnd and the gear
    /// stat changes are not triggered; the fade started by ShowEffect is then cut to an instant
    /// restore.
    /// </summary>
    public override void Reset()
    {
        state = eState.Calm;
        gauge = GaugeMin;
        ShowEffect(false);
        ResetColorAnim();
        NewReplayRecord();
    }

    void ShowEffect(bool show)
    {
        if( show )
            PlayColorAnim();
        else
            RestoreColorAnim();
    }

    #endregion

    #region [Update]

    /// <summary>
    /// Clinch loss is applied first, then the state-based fill or drain, and then the
    /// recovery-block drain, all in the same frame.
    /// </summary>
    public override void Update()
    {
        if (!enabled)
            return;

        if (target.isClinching)
            ApplyRageDeductionClinch();

        UpdateGauge();

        OnUpdateToRageRecoveryBlock();
    }

    /// <summary>
    /// Drains the gauge every frame while the DisableRageRecovery buff is active; the effect value
    /// is treated as a percent of the gauge per round-second.
    /// </summary>
    void OnUpdateToRageRecoveryBlock()
    {
        //준비된 분노 회복 차단 버프가 없으면.
        if (!target.CheckBuffActivated(SkillAbilityType.DisableRageRecovery))
        {
            rageRecoveryBlockValue = 0;
            return;
        }

        // The value is cached once and reused until the buff ends; a zero from the buff means it
        // is read again next frame.
        if (rageRecoveryBlockValue == 0)
        {
            //분노회복 차단 수치.
            rageRecoveryBlockValue = target.GetBuffAbilityValue(SkillAbilityType.DisableRageRecovery, SkillAbilityType.DisableRageRecovery_EffectValue);
        }

        //분노 발동 중.
        if (isRage)
        {
            //분노 유지 시간.
            float rageTime = GameLogicFunc.CalcRageDuration(target.stats);
            //차단 수치.(분노회복X%)
            float gaugeTime = rageRecoveryBlockValue * (rageTime / this.duration) * 0.01f;

            // The rate is scaled by base rage length over current duration; with value 10, base 5
            // s and an extended duration of 6 s, the drain is 10 × 5/6 × 0.01 ≈ 0.083 per second.
            gauge -= gaugeTime * GameTime.deltaRoundTime;
        }
        //평상.
        else
        {
            //게이지 관련.
            float deduction = (rageRecoveryBlockValue * 0.01f) * GameTime.deltaRoundTime;
            // With value 10, a calm gauge loses 0.1 per round-second.
            gauge -= deduction;
        }
    }
    /// <summary>
    /// Fills the gauge on guard while calm or drains it while angry; in any other state it only
    /// stamps the time.
    /// </summary>
    void UpdateGauge()
    {
        // 타격당한 일정시간동안은 업데이트 하지 않는다.
        bool isHit = (lastUpdatedTime == Time.time);
        // A downed character's gauge is frozen, and lastUpdatedTime is left unchanged in that
        // case.
        if (target.isDown || isHit)
            return;

        switch (state)
        {
            case eState.Calm:
                UpdateGuageOnGuard();
                break;

            case eState.Angry:
                UpdateGaugeOnAngry();
                break;
        }

        lastUpdatedTime = Time.time;
    }

    /// <summary>
    /// Uses GameTime.deltaTime, whereas the guard and recovery-block paths use deltaRoundTime.
    /// </summary>
    void UpdateGaugeOnAngry()
    {
        gauge -= (GameTime.deltaTime * _consumeValue);
        // The exact comparison works because the gauge setter clamps any overshoot below zero to
        // exactly GaugeMin.
        if (gauge == GaugeMin)
        {
            Calm();
        }
    }

    #endregion

    #region [State Control]

    /// <summary>
    /// Rage상에서의 분노게이지 증가 관련 코드 정리
    /// </summary>

    public override void OnAttackResult(AttackResult result)
    {
        // Nothing happens outside a round or while the intro tutorial is active.
        if (!enabled || MonoSingleton<IntroTutorialManager>.instance.use)
            return;

        // 분노 게이지 감소
        if (result.isMiss == false)
            ApplyRageDeductionBlow(result);

        // Deduction from the attacker's skill has already run above; from here on, only gain is
        // blocked while raging or while super armor has time left.
        if (isRage || (target.isSuperArmor && target.superArmorLeftTime > 0))
            return;

        // 올라가는 게이지 옵션 관련 기본 분노 게이지 퍼센트
        float addValue = GameLogicFunc.CalcRageGauge(result, target);

        // 메가펀치 회피시 추가 분노 게이지 옵션 관련
        if (CheckEvadeMegaPunch(result))
            addValue += IncreaseValueOnEvadeMegaPunch;

        // 아드레날린
        if (addValue > 0)
        {
            // Adrenaline scales addValue before it is added, and AddRageGauge may switch the state
            // to Angry.
            AdditionalRageAdrenaline(result, ref addValue);
            AddRageGauge(addValue);
        }

        // 블록
        if (result.type == AttackResultType.Miss)
            return;

        //기존에 분노발동하여 적용됐던 스킬이펙트 패시브 제거.
        ApplySkillRageDeductionAbility(result);

        //장비관련 분노 감소 옵션.
        ApplyGearOptionOnHit(result);

        // Catches the case where the skill multiplier or a gear bonus pushed a calm gauge to 1
        // without going through AddRageGauge.
        UpdateState();
    }

    /// <summary>
    /// 메가펀치 회피시 분노게이지 추가.
    /// </summary>

    private bool CheckEvadeMegaPunch(AttackResult result)
    {
        // True only for a missed mega punch aimed at this character, so the bonus rewards the
        // evader and not the puncher.
        if (result.isMiss && result.target == target)
            return result.isMegaPunchAttack;
        
        return false;
    }

    public override void OnFakeFunctionCall()
    {
        // The result is Invalid and its hitter is this character, so each helper below returns
        // before changing the gauge, and the CalcRageGauge result is discarded.
        AttackResult result = new AttackResult(target, GameManager.GetOpponent(target), AttackResultType.Invalid, 0, 0, 0, AttackFlag.None, SkillAbilityType.NONE);
        float addValue = 0;
        ApplyRageDeductionBlow(result);
        AdditionalRageAdrenaline(result, ref addValue);
        ApplySkillRageDeductionAbility(result);
        GameLogicFunc.CalcRageGauge(result, target);
    }

    /// <summary>
    /// Runs when rage ends and gives the opponent extra levels on the matching attack and defense
    /// stats for each RageOffClimaxOffOption key, with the level taken from this character's option
    /// value.
    /// </summary>
    void ApplyGearOptionOnClam()
    {
        int[] optionKeys = target.stats.GetOptionKeys(GearOptionType.RageOffClimaxOffOption);       

        //옵션 개수만큼 스탯 레벨 상승.
        Character oppo = GameManager.GetOpponent(target);
        for (int i = 0; i < optionKeys.Length; i++)
        {
            int addLevel = (int)target.stats.GetOptionValue(GearOptionType.RageOffClimaxOffOption, optionKeys[i]);

            // Option key 1 maps to Attack or Defense itself, and key 2 maps to the next enum value
            // after it.
            StatType offStatType = (StatType)(StatType.Attack + optionKeys[i] - 1);
            StatType defStatType = (StatType)(StatType.Defense + optionKeys[i] - 1);
            oppo.stats.AddExtraLevel(offStatType, addLevel);
            oppo.stats.AddExtraLevel(defStatType, addLevel);
            oppo.stats.ApplyForceValidate();
        }
    }

    /// <summary>
    /// Runs when rage starts and calls ResetExtraLevel on the same opponent stats that
    /// ApplyGearOptionOnClam adds to.
    /// </summary>
    void ApplyGearOpionOnAngry()
    {
        int[] optionKeys = target.stats.GetOptionKeys(GearOptionType.RageOffClimaxOffOption);

        //옵션 개수만큼 스탯 레벨 감소.
        Character oppo = GameManager.GetOpponent(target);
        for (int i = 0; i < optionKeys.Length; i++)
        {
            int subLevel = (int)target.stats.GetOptionValue(GearOptionType.RageOffClimaxOffOption, optionKeys[i]);

            StatType offStatType = (StatType)(StatType.Attack + optionKeys[i] - 1);
            StatType defStatType = (StatType)(StatType.Defense + optionKeys[i] - 1);
            oppo.stats.ResetExtraLevel(offStatType, subLevel);
            oppo.stats.ResetExtraLevel(defStatType, subLevel);
            oppo.stats.ApplyForceValidate();
        }
    }

    //장비관련 분노 감소 옵션.
    void ApplyGearOptionOnHit(AttackResult result)
    {
        if (result.type == AttackResultType.Block ||
            result.type == AttackResultType.PerfectBlock)
        {
            if (target == result.target && isRage == false)
            {
                // Adds the gear option value for the blocked attack type scaled by 0.001, so an
                // option value of 50 adds 0.05 when this character blocks while calm.
                target.AddRageGuage(target.stats.GetOptionValue(Evdebex.GameItem.GearOptionType.RageDamageDecreaseOption, (int)result.hitter.curAttack.type) * 0.001f);
            }
        }
    }

    void ApplySkillRageDeductionAbility(AttackResult result)
    {
        ApplySkillAdditionalRageBlow(result);
    }

    void ApplyRageDeductionBlow(AttackResult result)
    {
        // The attacker's RageGauge ability is a percent taken from this character's gauge when the
        // attack connects.
        float percent = result.hitter.GetSkillExecuteAbility(SkillAbilityType.RageGauge);

        if (percent > 0)
        {
            //자신의 공격으로 인해 분노감소.
            if (result.hitter == target)
                return;

            // A percent of 20 takes 0.2 off the gauge, with a floor of 0.
            gauge = Mathf.Max(gauge - (percent / 100), GaugeMin);
            gauge = Mathf.Clamp01(gauge);
            NewReplayRecord();
        }
    }

    void ApplyRageDeductionClinch()
    {
        // Loss applies only while this character is in a clinch it did not attempt itself.
        if (target.clinchTime <= 0 || target.isTriedToClinch)
            return;

        Character oppo = GameManager.GetOpponent(target);
        float percent = oppo.GetPassiveSkillExecuteAbility(SkillAbilityType.ClinchRageLoss);

        if (percent > 0)
        {
            // The opponent's percent is lost per second, so 30 drains 0.3 of the gauge over one
            // second of clinch.
            float addRageGauge = GameTime.deltaTime * (percent / 100f);
            gauge -= addRageGauge;
            NewReplayRecord();
        }
    }

    /// <summary>
    /// Multiplies the current gauge by (1 + percent/100), so a 0.5 gauge with 10 percent becomes
    /// 0.55; it is skipped while recovery is blocked.
    /// </summary>
    void ApplySkillAdditionalRageBlow(AttackResult result)
    {
        if (!GameManager.rounding || result.type == AttackResultType.Invalid)
            return;

        if (target.CheckBuffActivated(SkillAbilityType.DisableRageRecovery))
            return;

        float percent = target.GetSkillExecuteAbility(SkillAbilityType.RageGaugeIncDecEfcBlow);

        if (percent > 0)
        {
            gauge = gauge + (gauge * percent * 0.01f);
            NewReplayRecord();
        }
    }

    /// <summary>
    /// Applies only to this character's own jab that hits; it returns true when the jab bonus was
    /// added.
    /// </summary>
    bool AdditionalRageJab(AttackResult result, float addValue)
    {
        if (isRage || !GameManager.rounding || result.type == AttackResultType.Invalid)
            return false;

        if (target.CheckBuffActivated(SkillAbilityType.DisableRageRecovery))
            return false;

        if (result.type == AttackResultType.Hit || result.type == AttackResultType.Damaged)
        {
            if (result.hitter.Equals(target) && result.hitter.curAttack != null && result.hitter.curAttack.type == AttackType.Jab)
            {
                float percent = target.GetPassiveSkillExecuteAbility(SkillAbilityType.JabEnergy);

                if (percent > 0)
                {
                    // addValue 0.1 with a 20 percent JabEnergy bonus adds 0.12.
                    gauge = gauge + addValue * (1 + (percent * 0.01f));
                    NewReplayRecord();
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Scales the pending gain in place instead of writing the gauge, so the caller decides when to
    /// add it.
    /// </summary>
    void AdditionalRageAdrenaline(AttackResult result, ref float addValue)
    {
        if (isRage || !GameManager.rounding || result.type == AttackResultType.Invalid)
            return;

        if (target.CheckBuffActivated(SkillAbilityType.DisableRageRecovery))
            return;

        if (result.type == AttackResultType.Hit || result.type == AttackResultType.Damaged)
        {
            float percent = target.GetPassiveSkillExecuteAbility(SkillAbilityType.AdrenalineVal);

            if (percent > 0)
            {
                // addValue 0.1 with 50 percent adrenaline becomes 0.15.
                addValue = addValue * (1 + (percent * 0.01f));
            }
        }
    }

    /// <summary>
    /// Grows a calm gauge by RageGaugeRecovery percent of its current value, so an empty gauge
    /// stays empty.
    /// </summary>
    void ApplySkillAdditionalRage(AttackResult result)
    {
        if (isRage || !GameManager.rounding || result.type == AttackResultType.Invalid)
            return;

        if (target.CheckBuffActivated(SkillAbilityType.DisableRageRecovery))
            return;

        float percent = target.GetPassiveSkillExecuteAbility(SkillAbilityType.RageGaugeRecovery);

        if (percent > 0)
        {
            gauge = gauge + (gauge * percent * 0.01f);
            NewReplayRecord();
        }
    }

    /// <summary>
    /// Runs on entering rage and lengthens duration by RageSustainedUp percent; base 5 s with 20
    /// percent gives 6 s, so _consumeValue becomes 1/6.
    /// </summary>
    void ApplySkillRageTimeUp()
    {
        if (isRage == false)
            return;

        float percent = target.GetPassiveSkillExecuteAbility(SkillAbilityType.RageSustainedUp);
        if (percent > 0)
        {
            float rageDuration = GameLogicFunc.CalcRageDuration(target.stats);
            duration = rageDuration + (percent * 0.01f) * rageDuration;
        }
        else
        {
            duration = GameLogicFunc.CalcRageDuration(target.stats);
        }
    }

    /// <summary>
    /// Toggles the opponent's clinch skill when the opponent has ClinchRequestUp; it returns
    /// quietly when there is no opponent.
    /// </summary>
    void ApplySkillClinchAppear(bool isActive)
    {
        Character oppo = GameManager.GetOpponent(target);

        if (oppo == null)
            return;

        float percent = oppo.GetPassiveSkillExecuteAbility(SkillAbilityType.ClinchRequestUp);

        if (percent > 0)
        {
            oppo.ApplyActiveSkillClinch(isActive);
        }
    }

    void OnActiveSkillClinchAppear()
    {
        if (isRage == false)
            return;
        ApplySkillClinchAppear(true);
    }
    
    /// <summary>
    /// Ends rage, empties the gauge, switches off the opponent's clinch skill and the stat changes
    /// made by Angry, notifies GameManager, and then records the idle state.
    /// </summary>
    void Calm()
    {
        state = eState.Calm;
        ShowEffect(false);

        gauge = GaugeMin;
        ApplySkillClinchAppear(false);
        ApplyGearOptionOnClam();
        GameManager.OnRageEnd(target);
        NewReplayRecord();
    }

    /// <summary>
    /// The re-entry guard stops a second call from applying skill, gear and GameManager effects
    /// twice.
    /// </summary>
    void Angry()
    {
        if (state == eState.Angry)
            return;

        state = eState.Angry;
		// state is already Angry here, so if this flip records an event, it is logged as a
		// decrease.
		increasing = false;
        ShowEffect(true);
        ApplySkillRageTimeUp();
        OnActiveSkillClinchAppear();
        ApplyGearOpionOnAngry();
        target.OnRage();
        GameManager.OnRage(target);
        NewReplayRecord();
    }

    /// <summary>
    /// Logs the current gauge with a rate matching the state: a decrease at _consumeValue while
    /// angry, an increase at the guard rate while guarding fills a calm gauge, and otherwise idle
    /// with rate 0.
    /// </summary>
    void NewReplayRecord()
    {
        if( state == eState.Angry )
        {
            MonoSingleton<NewReplayManager>.instance.Record(
                new Champion.NewReplay.NewReplayEventUpdateRageState(
                    GameTime.totalTime, 
                    GameManager.IsPlayer(target), 
                    Champion.NewReplay.NewReplayRageSystem.State.Decrease,
                    _consumeValue, 
                    gauge));
        }
        else if( state == eState.Calm && increasing )
        {
            MonoSingleton<NewReplayManager>.instance.Record(
                new Champion.NewReplay.NewReplayEventUpdateRageState(
                    GameTime.totalTime, 
                    GameManager.IsPlayer(target), 
                    Champion.NewReplay.NewReplayRageSystem.State.Increase,
                    IncreaseValueOnGuard, 
                    gauge));
        }
        else
        {
            MonoSingleton<NewReplayManager>.instance.Record(
                new Champion.NewReplay.NewReplayEventUpdateRageState(
                    GameTime.totalTime, 
                    GameManager.IsPlayer(target), 
                    Champion.NewReplay.NewReplayRageSystem.State.Idle,
                    0f,
                    gauge));
        }
    }

    /// <summary>
    /// The setter clamps to 0..1, and OnStartGame copies the value into the gauge.
    /// </summary>
    public void SetInitGauge(float value)
    {
        initGauge = value;
    }

    /// <summary>
    /// Unless isAddForce is set, the call is ignored outside a round, while raging or while
    /// recovery is blocked; a forced add skips all three checks.
    /// </summary>
    public void AddRageGauge(float value, bool isAddForce = false)
    {
        if (!isAddForce)
        {
            if (!enabled || isRage)
                return;

            if (target.CheckBuffActivated(SkillAbilityType.DisableRageRecovery))
                return;
        }

        gauge = gauge + value;
        NewReplayRecord();
        UpdateState();
    }

    /// <summary>
    /// The setter still clamps to 0..1, and a value of 1 or more starts rage through UpdateState.
    /// </summary>
    public void ForceRageGauge(float value)
    {
        gauge = value;
        NewReplayRecord();
        UpdateState();
    }


    /// <summary>
    /// Only a calm gauge can start rage, and clamping means the gauge reaches exactly 1.0 at most.
    /// </summary>
    protected void UpdateState()
    {
        if (isRage)
            return;

        if (gauge >= 1.0f)
            Angry();
    }

    /// <summary>
    /// Only this character's own mega punch ends its rage, and the color is reset instantly instead
    /// of fading as Calm would.
    /// </summary>
    public override void OnMegaPunchStart(Character hitter)
    {
        if (target != hitter)
            return;

        Calm();

        ResetColorAnim();
    }

    #endregion

    #region [FSM Event Handler]

    /// <summary>
    /// The gauge is filled without a state check, so rage starts when OnRoundStart calls
    /// UpdateState.
    /// </summary>
    public void OnBreakTimeSelect()
    {
        gauge = GaugeMax;
        NewReplayRecord();
    }

    public void OnRoundStart()
    {
        UpdateState();
    }

    public void OnRoundEnd()
    {
    }

    public void OnRoundResumeAfterDown()
    {
    }

    /// <summary>
    /// Each match starts from the stored initGauge, which OnOptionReset sets to 0.
    /// </summary>
    public void OnStartGame(Evdebex.MatchRound.MatchType matchType)
    {
        gauge = initGauge;
        NewReplayRecord();
    }

    public void OnEndGame()
    {
    }

    #endregion

    #region [Effect Func]

    void PlayColorAnim()
    {
        _colorEffect.Play(
        Constants.instance._RageColorStart,
        Constants.instance._RageColorEnd,
        Constants.instance._RageColorDuration,
        OnFinishColorAnim);
    }

    void RestoreColorAnim()
    {
        _colorEffect.Restore(Constants.instance._RageColorFadeout);
    }

    void ResetColorAnim()
    {
        _colorEffect.Restore(0); // 즉시
    }

    /// <summary>
    /// Keeps the rage color pulsing by playing the next leg in the reverse direction each time one
    /// leg finishes; it fades back to normal once rage has ended.
    /// </summary>
    void OnFinishColorAnim()
    {
        if( isRage == false )
        {
            RestoreColorAnim();
            return;
        }

        // Ping Pong
        Color start = Constants.instance._RageColorStart;
        Color end = Constants.instance._RageColorEnd;
        float duration = Constants.instance._RageColorDuration;
        // If the last leg ended on the end color, the colors are swapped so the next leg runs back
        // toward the start color.
        if( end == _colorEffect.current )
        {
            Color temp = end;
            end = start;
            start = temp;
        }
        _colorEffect.Play(start, end, duration, OnFinishColorAnim);
    }

    #endregion


    #region [가드시 분노증가]

    /// <summary>
    /// The first call fixes the required guard time from the constant table, with a floor of 0;
    /// later calls only add to the rate.
    /// </summary>
    public void AddGaugeIncreaseOnGuard(float increaseValue)
    {
        if (activeTimeOnGuard == null)            
        {
            // 효과 지속 시간 계산
            double time = Evdebex.Constants.ConstantTable.Instance.Get(Evdebex.Constants.ConstantsType.RAGE_INC_GAUGE_TIME);
            activeTimeOnGuard = (ev_float)Mathf.Max(0f, (float)time);
        }

        // Rates accumulate and are capped at 1 per second by the setter.
        IncreaseValueOnGuard += increaseValue;
    }

    public void AddGaugeIncreaseOnEvadeMegaPunch(float increaseValue)
    {
        IncreaseValueOnEvadeMegaPunch += increaseValue;
    }

    public void ResetGaugeIncreaseValues()
    {
        IncreaseValueOnGuard = 0;
        IncreaseValueOnEvadeMegaPunch = 0;
    }

    /// <summary>
    /// Runs only while calm; it fills the gauge while the character has held Block for at least
    /// activeTimeOnGuard and clears increasing otherwise.
    /// </summary>
    void UpdateGuageOnGuard()
    {
        if (!IncreaseOnGuard)
        {
			increasing = false;
            return;
        }

        if (!target.CheckState(BoxerState.Block) ||
        (activeTimeOnGuard != null && target.roundTimeInCurrentState < activeTimeOnGuard))
        {
			increasing = false;
            return;
        }
        
		if( false == increasing )
		{
			increasing = true;
		}

        // With a rate of 0.1, an empty gauge fills after 10 seconds of held guard.
        float increaseGauge = Mathf.Max(0, GameTime.deltaRoundTime * IncreaseValueOnGuard);
        gauge = gauge + increaseGauge;

        if (gauge >= GaugeMax)
        {
            Angry();
        }
    }

    void OnBoxerStateChange(Character boxer, BoxerState prev, BoxerState cur)
    {
        if (boxer != target)
            return;

        if (prev != BoxerState.Block)
            return;
    }
    #endregion
}
