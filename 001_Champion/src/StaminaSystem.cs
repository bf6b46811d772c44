/*
 * Tracks one boxer's stamina as a gauge clamped to 0..1, spending it on commands and on the
 * results of this boxer's own attacks, and refilling it over time after a delay. A small state
 * machine drives the refill: entering Idle, Block, Clinch or Groggy restarts the delay, Update
 * counts it down each frame and then adds recovery until the gauge is full. Every gauge change
 * goes through the staminaGauge setter, which raises onGaugeChange and, with hysteresis between
 * two table thresholds, onWarningChange. Round, knockdown, mega-punch and opponent-groggy events
 * refill the gauge to 1, and a penalty multiplier drops once the gauge falls to the low-stamina
 * mark.
 */
using Evdebex.InGame;
using UnityEngine;
using System;
using System.Runtime.CompilerServices;
using Evdebex.Security;
using Evdebex.Xml;

public class StaminaSystem : CharacterComponent, RoundEventHandler, MatchEventHandler
{
    /// <summary>
    /// Only None, RecoveryDelay and Recovery persist between frames; RecoveryReset and both consume
    /// states are handled in the same call that enters them, and the consume states end in None.
    /// </summary>
    public enum StaminaState
    {
        None = 0,
        ConsumeDelay,
        Consume,
        RecoveryReset,
        RecoveryDelay,
        Recovery
    }

    private StaminaSystem.StaminaState state;
    private StaminaSystem.StaminaState prevState;

    /// <summary>
    /// Per-character source of consume and recovery amounts, the recovery delay and the attack
    /// penalty, built from the target in the constructor.
    /// </summary>
    private StaminaData data;

    /// <summary>
    /// Backing value for staminaGauge; only the setter writes it, so every change is clamped and
    /// reported. It starts at 0 until Reset sets it to 1.
    /// </summary>
    private ev_float _staminaGauge = 0f;
    /// <summary>
    /// Shared by all instances and filled on the first read of LowStaminaGauge.
    /// </summary>
    private static float? lowStaminaGauge;

    private ev_float _PenaltyValue = 1f;

    public StaminaSystem(Character c)
        : base(c)
    {
        this.data = new StaminaData(target);

        // Both thresholds are read once here, so table changes after construction do not reach
        // this instance.
        warningThresholdIn = (float)BaseTable<Evdebex.Constants.ConstantsType, double, Evdebex.Constants.ConstantContainer, Evdebex.Constants.ConstantTable>.Instance.Get(Evdebex.Constants.ConstantsType.STAMINA_WARNING_IN);
        warningThresholdOut = (float)BaseTable<Evdebex.Constants.ConstantsType, double, Evdebex.Constants.ConstantContainer, Evdebex.Constants.ConstantTable>.Instance.Get(Evdebex.Constants.ConstantsType.STAMINA_WARNING_OUT);

        // Removed again in OnDestory; the handler restarts the recovery delay when the boxer
        // enters certain states.
        this.target.onStateChange += this.OnBoxerStateChange;
    }

    public float staminaGauge
    {
        get
        {
            return _staminaGauge;
        }
        private set
        {
            // Equal writes are ignored, but a write that only clamps back to the current value,
            // such as a consume while already at 0, still reaches OnStaminaGaugeChanged with from
            // equal to to, so onGaugeChange fires.
            if (value == _staminaGauge)
                return;

            var old = _staminaGauge;

            _staminaGauge = Mathf.Clamp01(value);

            OnStaminaGaugeChanged(old, _staminaGauge);
        }
    }

    public static float LowStaminaGauge
    {
        get
        {
            // The 0.2 fallback applies when the table has no LOW_STAMINA_GAUGE entry; either way
            // the value then stays fixed for the rest of the process.
            if (!lowStaminaGauge.HasValue)
            {
                if (BaseTable<Evdebex.Constants.ConstantsType, double, Evdebex.Constants.ConstantContainer, Evdebex.Constants.ConstantTable>.Instance.Exists(Evdebex.Constants.ConstantsType.LOW_STAMINA_GAUGE))
                {
                    lowStaminaGauge = (float)BaseTable<Evdebex.Constants.ConstantsType, double, Evdebex.Constants.ConstantContainer, Evdebex.Constants.ConstantTable>.Instance.Get(Evdebex.Constants.ConstantsType.LOW_STAMINA_GAUGE);
                }
                else
                {
                    lowStaminaGauge = 0.2f;
                }
            }

            return lowStaminaGauge.Value;
        }
    }

    public float penaltyValue
    {
        get
        {
            return _PenaltyValue;
        }
        private set
        {
            _PenaltyValue = value;
        }
    }

    public override bool enabled
    {
        get
        {
            // Stamina moves only while a round is in progress; Update, OnCommand and
            // OnAttackResult all check this.
            return GameManager.rounding;
        }
    }

    public float lastConsumeTime { get; private set; }

    public event Action<Character, bool> onWarningChange;

    public event Action<Character, float> onGaugeChange;

    /// <summary>
    /// True on the same frame as a consume, so Update never refills in the frame that spent
    /// stamina.
    /// </summary>
    bool skipRecovery { get { return lastConsumeTime == Time.time; } }

    public bool infiniteGauge
    {
        get
        {
            // While the opponent is groggy or in groggy warning, OnCommand spends nothing and
            // CalcPenaltyValue returns 1.
            var opp = GameManager.GetOpponent(target);
            return opp != null && (opp.isGroggy || opp.isGroggyWarning);
        }
    }

    public float gauge { get { return staminaGauge; } }

    /// <summary>
    /// Gauge value just before spending, captured in OnCommand only for commands ordered between
    /// Idle and Move.
    /// </summary>
    public float gauge_then_attack { get; set; }

    /// <summary>
    /// Exact comparisons work because the setter clamps to exactly 0 or 1.
    /// </summary>
    public bool isGaugeFull { get { return staminaGauge == 1f; } }

    public bool isGaugeEmpty { get { return staminaGauge == 0f; } }

    public override void OnDestory()
    {
        base.OnDestory();

        target.onStateChange -= this.OnBoxerStateChange;
    }

    public override void Reset()
    {
        // The state field is left as is; Update skips while the gauge is full and the next consume
        // sets state to None, so any pending delay or recovery is dropped.
        staminaGauge = 1;
        penaltyValue = CalcPenaltyValue(staminaGauge);
    }

    public override void Update()
    {
        // No refill outside rounds, on the frame of a consume, or when already full.
        if (!this.enabled || this.skipRecovery || this.isGaugeFull)
            return;

        ProcStaminaState(this.state);
    }

    void ProcStaminaState(StaminaSystem.StaminaState newState, float staminaData = 0)
    {
        // In the tutorial mode no state step runs, so neither spending nor recovery happens.
        if (MonoSingleton<GameManager>.instance.curGameMode.ModeId == GameType.TutorialFightMode)
            return;
        if (null == data)
            return;

        switch (newState)
        {
            case StaminaSystem.StaminaState.RecoveryReset:
                UpdateRecoveryReset();
                break;
            case StaminaSystem.StaminaState.RecoveryDelay:
                UpdateRecoveryDelay();
                break;
            case StaminaSystem.StaminaState.Recovery:
                UpdateRecovery(staminaData);
                break;
            case StaminaSystem.StaminaState.ConsumeDelay:
                // Both consume states spend at once and drop to None; recovery then waits for
                // OnBoxerStateChange to start a new delay.
                UpdateConsume(StaminaSystem.StaminaState.None, staminaData);
                break;
            case StaminaSystem.StaminaState.Consume:
                UpdateConsume(StaminaSystem.StaminaState.None, staminaData);
                break;
            default:
                break;
        }
    }

    void UpdateRecoveryReset()
    {
        this.data.ResetActiveTimeData();
        ChangeStaminaState(StaminaSystem.StaminaState.RecoveryDelay);
    }

    void UpdateRecoveryDelay()
    {
        // With activeTimeDelta 0.5 and a 0.2 frame time this yields 0.3, 0.1 and 0 over three
        // frames, and the fourth frame switches to Recovery.
        if (0 < this.data.activeTimeDelta)
        {
            this.data.activeTimeDelta = Mathf.Max(0, this.data.activeTimeDelta - GameTime.deltaTime);
            ChangeStaminaState(StaminaSystem.StaminaState.RecoveryDelay);
        }
        else if (this.data.activeTimeDelta <= 0)
        {
            ChangeStaminaState(StaminaSystem.StaminaState.Recovery);
        }
    }

    void UpdateRecovery(float recoveryData)
    {
        double recoveryValue = 0;

        // Zero means the per-frame refill, frame time times the table rate (0.016 × 0.5 adds
        // 0.008); a nonzero value is a one-off amount from an attack result and leaves the state
        // unchanged unless it fills the gauge.
        if (0 == recoveryData)
        {
            recoveryValue = GameTime.deltaTime * this.data.recoveryValue;
        }
        else
        {
            recoveryValue = recoveryData;
        }

        StaminaRecovery(recoveryValue);

        if (this.isGaugeFull)
        {
            ChangeStaminaState(StaminaSystem.StaminaState.None);
        }
    }

    void UpdateConsume(StaminaSystem.StaminaState newState, float staminaData)
    {
        StaminaConsume(staminaData);
        ChangeStaminaState(newState);
    }

    void ChangeStaminaState(StaminaSystem.StaminaState newState)
    {
        this.prevState = this.state;
        this.state = newState;
    }

    void StaminaConsume(float consumeValue)
    {
        // Zero or negative amounts are ignored and do not stamp lastConsumeTime.
        if (consumeValue > 0)
        {
            this.staminaGauge -= consumeValue;
            lastConsumeTime = Time.time;
        }
    }

    void StaminaRecovery(double recoveryValue)
    {
        if (recoveryValue > 0)
        {
            this.staminaGauge += (float)recoveryValue;
        }
    }

    public override void OnCommand(CommandID command)
    {
        // None and Idle commands cost nothing.
        if (command == CommandID.None || command == CommandID.Idle || !enabled)
            return;
        if (this.infiniteGauge)
            return;

        if (null != data)
        {
            // The penalty is taken from the gauge before this command's cost is subtracted.
            penaltyValue = CalcPenaltyValue(staminaGauge);

            var staminaData = this.data.GetStaminaConsumeValue(command);
            if (staminaData > 0)
            {
                // Relies on the numeric order of CommandID values.
                if (command > CommandID.Idle && command < CommandID.Move)
                {
                    gauge_then_attack = staminaGauge;
                }

                ProcStaminaState(StaminaSystem.StaminaState.Consume, staminaData);
            }
        }
    }

    public override void OnAttackResult(AttackResult result)
    {
        // Knocked-down boxers are skipped, and only results where this character is the hitter
        // change its stamina.
        if (this.target.isDown ||
            !enabled)
        {
            return;
        }

        if (result.hitter == this.target)
        {
            Attack(result);
        }
    }

    void Attack(AttackResult result)
    {
        // One result can both spend and refill; the refill check reads the gauge left by the
        // spend, and the spend stamps lastConsumeTime so Update skips refilling this frame.
        if (!isGaugeEmpty)
        {
            var staminaData = this.data.GetStaminaConsumeValue(result);
            if (staminaData > 0)
            {
                ProcStaminaState(StaminaSystem.StaminaState.Consume, staminaData);
            }
        }

        if (!isGaugeFull)
        {
            var staminaData = this.data.GetStaminaRecoveryValue(result);
            if (staminaData > 0)
            {
                ProcStaminaState(StaminaSystem.StaminaState.Recovery, staminaData);
            }
        }
    }

    void OnBoxerStateChange(Character boxer, BoxerState prev, BoxerState cur)
    {
        // While already refilling, boxer state changes do not restart the delay.
        if (this.state == StaminaSystem.StaminaState.Recovery)
        {
            return;
        }

        // These four states restart the delay through ResetActiveTimeData, even when a delay is
        // already counting down.
        if (cur == BoxerState.Idle || cur == BoxerState.Block || cur == BoxerState.Clinch || cur == BoxerState.Groggy)
        {
            ProcStaminaState(StaminaSystem.StaminaState.RecoveryReset, 0);
        }
    }

    public override void OnMegaPunchEnd(Character hitter)
    {
        Reset();
    }

    public void OnActiveGroggyNotice(GroggyState opponentState)
    {
        // When the opponent becomes groggy-dangerous or groggy-warning, this boxer's gauge is
        // refilled.
        if (opponentState == GroggyState.Dangerous || opponentState == GroggyState.Warning)
        {
            Reset();
        }
    }

    float CalcPenaltyValue(float stamina)
    {
        float penaltyValue = 1;

        if (!infiniteGauge)
        {
            // With LowStaminaGauge 0.2 and penaltyAttack 0.3, a gauge of 0.15 gives 0.7 and 0.25
            // gives 1; a penaltyAttack above 1 clamps the result to 0.
            bool isLowStamina = stamina <= LowStaminaGauge;
            if (isLowStamina)
            {
                penaltyValue = Mathf.Clamp01(1 - data.penaltyAttack);
            }
        }

        return penaltyValue;
    }

    // RoundEventHandler
    public void OnRoundStart()
    {
        Reset();
    }

    public void OnRoundEnd()
    {
        Reset();
    }

    public override void OnHitDown(Character downer)
    {
        Reset();
    }

    public void OnRoundResumeAfterDown()
    {
        Reset();
    }

    public void OnStartGame(Evdebex.MatchRound.MatchType matchType)
    {
    }

    public void OnEndGame()
    {
    }

    #region Stamina Warning System

    bool isWarning;

    float warningThresholdIn;

    float warningThresholdOut;

    /// <summary>
    /// Entering the warning needs a crossing from above thresholdIn to at or below it, leaving it a
    /// crossing from at or below thresholdOut to above it; with In 0.3 and Out 0.4, falling from
    /// 0.35 to 0.25 raises the warning, and it stays raised at 0.35 until the gauge passes 0.4.
    /// </summary>
    void OnStaminaGaugeChanged(float from, float to)
    {
        if (isWarning)
        {
            var threshold = warningThresholdOut;
            if (from <= threshold && to > threshold)
            {
                isWarning = false;
                if (onWarningChange != null)
                {
                    onWarningChange(target, isWarning);
                }
            }
        }
        else
        {
            var threshold = warningThresholdIn;
            if (from > threshold && to <= threshold)
            {
                isWarning = true;
                if (onWarningChange != null)
                {
                    onWarningChange(target, isWarning);
                }
            }
        }

        // Raised on every setter change, after any warning change.
        if (onGaugeChange != null)
        {
            onGaugeChange(target, to);
        }
    }

    #endregion
}
