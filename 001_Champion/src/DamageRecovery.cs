/*
 * Recovers a boxer's DP over time after it blocks or attempts a clinch. Entering Block schedules a
 * start time one delay later (base plus extra), and any state other than Block or Clinch cancels
 * it. During an unpaused round, each Update starts recovery once that time is reached and then
 * adds rate × round delta time through ProcRecovery. A clinch this side attempted early in the
 * round can start recovery at once with the clinch rate. Every start and stop is recorded as a
 * replay event.
 */
using Evdebex.InGame;
using UnityEngine;
using UnityEngine.EventSystems;
using Evdebex;
using Evdebex.Constants;
using Evdebex.MatchRound;
using Evdebex.Security;
using Champion.NewReplay;

public class DamageRecovery : CharacterComponent, RoundEventHandler, MatchEventHandler {
    private ev_bool activeRecovery = false;
    private ev_float? activateTime;

    private ev_float recoveryActiveTime;
    protected ev_float recoveryValue;

    private ev_float recoveryActiveTimeSource;
    private ev_float recoveryActiveTimeExtra;
    private ev_float recoveryValueSource;
    private ev_float recoveryValueExtra;

    private ev_float recoveryValueClinch; ///< 클린치로 인한 회복량

    public DamageRecovery(Character c) : base(c) {
        target.onStateChange += OnBoxerStateChange;
    }

    private float currentTime {
        get {
            // In knockout matches this clock stops at KnockoutDPRecoveryTimeLimit, so a start
            // scheduled past that limit is never reached. For example, with a limit of 3 and a
            // start at 4, recovery never activates.
            if (MonoSingleton<GameManager>.instance.matchType == MatchType.KNOCKOUT) {
                return Mathf.Clamp(GameTime.elapsedRoundTime, 0f, MonoSingleton<Constants>.instance.KnockoutDPRecoveryTimeLimit);
            }
            else {
                return GameTime.elapsedRoundTime;
            }
        }
    }

    private float deltaTime {
        get {
            return GameTime.deltaRoundTime;
        }
    }

    public override bool enabled {
        get {
            // Recovery runs only while DP differs from HP.
            return !(target.curDP == target.curHP);
        }
    }

    public override void OnDestory() {
        target.onStateChange -= OnBoxerStateChange;
    }

    public void AddListener(ClinchSystem clinch) {
        // Removing before adding keeps repeated AddListener calls from subscribing twice.
        clinch.OnActivate -= OnClinchActivate;
        clinch.OnActivate += OnClinchActivate;
    }

    private void OnBoxerStateChange(Character boxer, BoxerState prev, BoxerState cur) {
        if (boxer != target) {
            return;
        }

        switch (cur) {
            case BoxerState.Block:
                InitRecovery();
                break;

            // Update시 딜레이되는 클린치 디버프 효과 안타도록 예외 처리
            case BoxerState.Clinch:
                // An active recovery keeps running through Clinch; OnClinchEnd stops it instead.
                break;

            default:
                Deactivate();
                break;
        }
    }

    private void OnClinchActivate() {
        // 클린치 시도하지 않았을 시 리턴
        if (target.isTriedToClinch == false) {
            return;
        }

        // 게임 진행 시간 3초 초과 시 리턴
        if (GameTime.elapsedRoundTime > MonoSingleton<Constants>.instance.KnockoutDPRecoveryTimeLimit) {
            return;
        }

        // 클린치를 시도했고 시간이 3초 미만일 경우
        // 경우 조건 ) 클리블할 때 시간이 3초 내일 경우도 포함
        if (this.recoveryValueClinch > 0) {
            Activate(this.recoveryValueClinch);
        }
    }

    /// <summary>
    /// Clinch 종료
    /// 회복량이 낮기 때문에 목표치에 도달했거나,
    /// 다운, 그로기, 재결합 로직 진입 시 중지되어 클린치가 종료됨.
    /// </summary>
    public override void OnClinchEnd() {
        base.OnClinchEnd();

        if (activeRecovery) {
            Deactivate();
        }
    }

    public override void Update() {
        if (GameManager.paused || !GameManager.rounding) {
            return;
        }

        UpdateRecovery();
    }

    private void UpdateRecovery() {
        if (!enabled) {
            return;
        }

        var deltaTime = this.deltaTime;

        if (!activeRecovery) {
            // The first frame credits only the time past the start rather than the whole frame.
            // For example, a start at 5.00 and a clock at 5.03 give 0.03 s of recovery at the new
            // rate.
            if (activateTime != null && currentTime >= activateTime.Value) {
                deltaTime = Mathf.Max(0f, currentTime - activateTime.Value);
                Activate(recoveryValueSource + recoveryValueExtra);
            }
        }

        if (activeRecovery) {
            // For example, a rate of 10 and a 0.02 s frame add 0.2 DP. A negative rate adds
            // nothing.
            var recoveryDP = Mathf.Max(0f, deltaTime * recoveryValue);
            target.ProcRecovery(0f, recoveryDP);
        }
    }

    public override void OnOptionReset() {
        Reset();
    }

    private void InitRecovery() {
        // A Block while recovery is already active keeps the current schedule.
        if (activeRecovery) {
            return;
        }

        // For example, a block at 12 s with a delay of 2 + 0.5 starts recovery at 14.5 s.
        activateTime = GameTime.elapsedRoundTime + recoveryActiveTime;
    }

    /// <summary>
    /// 회복 효과가 적용되어 현재 회복 중이라 설정하고
    /// 회복가이드 업데이트 이벤트를 발행함.
    /// </summary>
    /// <param name="recoveryValue">DP 회복량</param>
    private void Activate(float recoveryValue) {
        activeRecovery = true;
        this.recoveryValue = recoveryValue;

        MonoSingleton<NewReplayManager>.instance.Record(new NewReplayEventUpdateDamageRecoveryState(GameTime.totalTime, GameManager.IsPlayer(target),
            NewReplayDamageRecovery.State.Active, recoveryValue));
    }

    /// <summary>
    /// DP 회복 가이드 중시. 
    /// 회복가이드 초기화 이벤트를 발행함.
    /// </summary>
    private void Deactivate() {
        activateTime = null;
        activeRecovery = false;

        // Recomputes the delay from the source and extra values, so later Blocks use the latest
        // settings.
        Validate();
        MonoSingleton<NewReplayManager>.instance.Record(new NewReplayEventUpdateDamageRecoveryState(GameTime.totalTime, GameManager.IsPlayer(target), NewReplayDamageRecovery.State.Inactive, 0.0f));
    }

    #region RoundEventHandler

    /// <summary>
    /// 라운드 시작 시 BlockState 발동때의 회복량을 재계산함.
    /// </summary>
    public void OnRoundStart() {
        float damageRecoveryDP = GameLogicFunc.CalcGuardRecoveryDP(target);
        float damageRecoveryTime = (float)ConstantTable.Instance[ConstantsType.DAMAGE_RECOVERY_TIME];
        SetRecoveryOnGuard(damageRecoveryTime, damageRecoveryDP);

        // 클린치로 인한 회복량 획득
        this.recoveryValueClinch = GameLogicFunc.Option.CalcDamageRecoveryOnClinch(target);
    }

    public void OnRoundEnd() {
        Deactivate();
    }

    public void OnRoundResumeAfterDown() {
        Deactivate();
    }
    #endregion

    #region MatchEventHandler
    public void OnStartGame(MatchType matchType) {
    }

    public void OnEndGame() {
    }
    #endregion

    /// <summary>
    /// 회복량 초기화.
    /// </summary>
    public override void Reset() {
        // Clears rates and delays as well as any schedule, without recording a replay event.
        // OnRoundStart fills in the guard and clinch values again.
        recoveryActiveTime = 0.0f;
        recoveryActiveTimeSource = 0.0f;
        recoveryActiveTimeExtra = 0.0f;
        recoveryValue = 0.0f;
        recoveryValueSource = 0.0f;
        recoveryValueExtra = 0.0f;
        recoveryValueClinch = 0.0f;
        activateTime = null;
        activeRecovery = false;
    }

    /// <summary>
    /// 방어에 의한 회복량 설정.
    /// </summary>
    public void SetRecoveryOnGuard(float activeTime, float guardRecoveryValue) {
        recoveryActiveTimeSource = Mathf.Max(0.0f, activeTime);
        recoveryValueSource = guardRecoveryValue;
        Validate();
    }

    /// <summary>
    /// 방어에 의한 회복량을 추가함.
    /// </summary>
    public void IncreaseRecoveryOnGuard(float activeTime, float guardRecoveryValue) {
        // A second call replaces the earlier extra instead of adding to it. A schedule already
        // computed keeps its old delay; the new one applies from the next Block.
        recoveryActiveTimeExtra = Mathf.Max(0.0f, activeTime);
        recoveryValueExtra = guardRecoveryValue;
        Validate();
    }

    private void Validate() {
        recoveryActiveTime = recoveryActiveTimeSource + recoveryActiveTimeExtra;
    }
}
