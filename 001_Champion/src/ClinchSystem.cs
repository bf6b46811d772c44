/*
 * Drives one character's side of a clinch: a countdown stored in the FSM float "clinchTime", the
 * struggle animation speed, the player's clinch button and an optional delayed clinch block.
 * Activate starts the countdown and picks the hitter or held role. While a round runs, each Update
 * does one of two things: it advances a pending block, which sends ClinchStop to the FSM after 0.2
 * s of game time, or it counts the clinch down and applies speed-ups from input. Key or touch
 * input shortens the remaining time through Recovery. Stop and Reset zero the timer, disable the
 * component and raise OnEnd.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using HutongGames.PlayMaker;
using SkillAbilityType = Evdebex.Skill.SkillAbilityType;
using Evdebex;
using MIsc = Evdebex.Misc;
using MMR = Evdebex.MatchRound;
using MSkill = Evdebex.Skill;

public class ClinchSystem : CharacterComponent, RoundEventHandler, MatchEventHandler {
    /// <summary>
    /// clinchTime reads and writes this FSM variable, so the FSM and this class share one
    /// countdown.
    /// </summary>
    protected static readonly string varName = "clinchTime";
    protected static readonly float minAnimSpeed = 1f;
    protected static readonly float maxAnimSpeed = 5f;
    /// <summary>
    /// Seconds of real time after the last input before the animation falls back to 1x speed.
    /// </summary>
    protected static readonly float kInputTime = 0.1f;

    public Action OnActivate;
    public Action OnEnd;

    /// <summary>
    /// Activate sets this when the held side passes CheckClinchBlock. While it is set, Update runs
    /// only the block countdown.
    /// </summary>
    public bool isReservationClinchBlock;

    private float reservationDeltaTime;
    protected FsmFloat _clinchTime;
    protected float lastInputTime;
    protected string animName;
    protected bool isHitter;
    private bool _enabled;

    private EffectObject effectInstance;
    protected bool isClinchAppearSkill = false;

    protected float _animSpeed = 1f;
    protected float animSpeed {
        get {
            return _animSpeed;
        }
        set {
            // The upper bound comes from Constants when that singleton exists, otherwise 5. For
            // example, with a bound of 3, a value of 4 is stored as 3 and 0.5 is stored as 1.
            float max = (MonoSingleton<Constants>.instance != null)
                ? MonoSingleton<Constants>.instance.ClinchAnimationSpeed
                : maxAnimSpeed;
            _animSpeed = Mathf.Clamp(value, minAnimSpeed, max);
        }
    }
    public ClinchSystem(Character c) : base(c) {
        _clinchTime = target.fsm.FsmVariables.GetFsmFloat(varName);
        isReservationClinchBlock = false;
    }

    public static string GetClinchingAnimName(bool hitter) {
        return hitter ? "Clinch_Hold" : "Clinch_Struggle";
    }

    public static string GetClinchPushAnimName(bool hitter) {
        return hitter ? "Clinch_Pushed" : "Clinch_Push";
    }

    public bool isClinching {
        get {
            return clinchTime > 0.0f;
        }
    }

    public override bool enabled {
        get {
            return _enabled;
        }
    }

    public bool isTriedToClinch {
        get {
            return isHitter;
        }
    }

    public float clinchTime {
        get {
            return _clinchTime != null ? _clinchTime.Value : 0.0f;
        }

        protected set {
            if (_clinchTime != null) {
                // Floored at 0, so repeated subtractions never go negative and isClinching turns
                // false exactly when time runs out.
                _clinchTime.Value = Mathf.Max(0.0f, value);
            }
        }
    }

    /// <summary>
    /// Returns true for the whole reservation, including the frame that sends ClinchStop, so Update
    /// skips the clinch countdown. With 0.016 s frames the sum reaches 0.2 after 13 updates, and
    /// the event is sent on the 14th.
    /// </summary>
    private bool UpdateClinchBlock() {
        // Proc 예약되어있을 시 0.2초 후 processing 수행
        if (isReservationClinchBlock) {
            // 0.2 Sec
            if (reservationDeltaTime >= 0.2f) {
                if (target != null && target.fsm != null) {
                    target.fsm.SendEvent(MIsc.FsmManager.EventNames.ClinchStop);
                }
                // 잠시 후 bool 해제
                reservationDeltaTime = 0.0f;
                isReservationClinchBlock = false;
            } else {
                reservationDeltaTime += GameTime.deltaTime;
            }
            return true;
        }

        return false;
    }

    private bool UpdateClinching() {
        if (!isClinching || GameManager.paused) {
            return false;
        }

        clinchTime -= GameTime.deltaTime;

        UpdateInputs();
        UpdateAnimSpeed();

        return true;
    }

    public override void Update() {
        if (!GameManager.rounding) {
            return;
        }

        // CHECK : Disabled Clinch Key Block
        if (UpdateClinchBlock()) {
            return;
        }

        if (UpdateClinching()) {
            return;
        }
    }

    /// <summary>
    /// Input is read in two instances: the player's own when it is the held side, and the
    /// opponent's when the opponent is the hitter. One press therefore shortens both sides' timers.
    /// </summary>
    private void UpdateInputs() {
        bool player = GameManager.IsPlayer(target);

        if (
            (player && !isHitter)
            || (!player && isHitter)
        ) {
            if (Input.anyKeyDown || Input.touchCount > 0) {
                Recovery();
            }
        }
    }

    public void Recovery() {
        if (!isClinching) {
            return;
        }

        // Remaining time drops by a computed amount and the animation jumps to top speed.
        // UpdateAnimSpeed lowers the speed again after kInputTime passes without another press.
        var t = GameLogicFunc.CalcClinchReducedTime();
        clinchTime -= t;

        lastInputTime = Time.realtimeSinceStartup;

        animSpeed = (MonoSingleton<Constants>.instance != null)
            ? MonoSingleton<Constants>.instance.ClinchAnimationSpeed
            : maxAnimSpeed;
    }

    public void Activate(bool hitter) {
        // Any remaining time is overwritten with the full duration. The role picks Clinch_Hold for
        // the hitter and Clinch_Struggle for the held side.
        clinchTime = MonoSingleton<Constants>.instance.ClinchDuration;
        isHitter = hitter;
        animName = GetClinchingAnimName(hitter);

        OpponentGroggyStop();

        ProcClinchDebuff();

        // Only the held side can reserve a block. When it does, the OnClinch UI broadcast below is
        // skipped for the player.
        isReservationClinchBlock = (false == isHitter && clinchTime > 0f && GameLogicFunc.CheckClinchBlock(target));
        reservationDeltaTime = 0.0f;

        bool playerOn = (false == isReservationClinchBlock && false == isHitter && GameManager.IsPlayer(target));
        if (playerOn) {
            MonoSingleton<UIPanelManager>.instance.BroadcastToCurPanel("OnClinch");
        }

        isClinchAppearSkill = false;

        if (OnActivate != null) {
            OnActivate();
        }
    }

    /// <summary>
    /// 클린치 시작시 Bad Condition Type 1 디버프 무효화
    /// </summary>
    private void ProcClinchDebuff() {
        // Runs only when the passive ability value is positive. The guide message appears only if
        // at least one buff was removed and the target is the player.
        bool exec = (target.GetPassiveSkillExecuteAbility(SkillAbilityType.BAD_CONDITION_TYPE1_FILTER) > 0f);
        if ( false == exec) {
            return;
        }

        bool atLeastOne = target.RemoveBuffFromType(
            MSkill.BuffType.BAD_CONDITION_TYPE1,
            MSkill.BuffTarget.SELF);

        if (false == atLeastOne) {
            return;
        }

        // 실제 적용 됐을 시 메시지 노출
        if (GameManager.IsPlayer(target)) {
            UISystemMessage.instance.Write(
                Evdebex.StringTable.StringTable.Instance.GetItem("InGameRound_FeedbackGuide_DebuffClear"), 
                2f, 1.5f, null);
        }
    }

    public void ClinchEnable() {
        if (target.isDown) {
            return;
        }
        SetEnable(true);
    }

    /// <summary>
    /// Enabling is skipped while the target is down, but the skill flag is still stored so that
    /// OnRoundStart can enable the clinch next round.
    /// </summary>
    public void ApplyActiveSkillClinch(bool isActive) {
        // Activate
        if (isActive) {
            // Clinch Enable
            if (false == target.isDown) {
                SetEnable(true);
            }
        }
        else {
            SetEnable(false);
        }

        isClinchAppearSkill = isActive;
    }

    public void SetEnable(bool enable) {
        _enabled = enable;

        ShowClinchButton(enable);

        if (enable) {
            AiManager.OnClinchEnabled(target);
            OpponentGroggyStop();
        }
        else {
            AiManager.OnClinchDisabled(target);
        }
    }

    /// <summary>
    /// Only the player's button is affected. Showing is refused outside a round, while hiding
    /// always goes through; OnRoundResumeAfterDown shows the button again later.
    /// </summary>
    private void ShowClinchButton(bool show) {
        if (!GameManager.IsPlayer(target)) {
            return;
        }

        if (!GameManager.rounding && show) {
            return;
        }

        MonoSingleton<UIPanelManager>.instance.BroadcastToCurPanel("OnClinchButtonEnable", show);
    }

    public void OnClinchTry() {
        Reset();
        OpponentGroggyStop();
    }

    /// <summary>
    /// Unlike Reset, keeps isHitter and the animation speed, disables only when enabled, and clears
    /// a pending block reservation.
    /// </summary>
    public override void Stop() {
        base.Stop();

        clinchTime = 0.0f;

        if (enabled) {
            SetEnable(false);
        }

        isReservationClinchBlock = false;
        reservationDeltaTime = 0.0f;

        if (OnEnd != null) {
            OnEnd();
        }
    }

    private void OpponentGroggyStop() {
        var opponent = GameManager.GetOpponent(target);
        if ((opponent != null) && opponent.isGroggy) {
            opponent.GroggyStop();
        }
    }

    private void UpdateAnimSpeed() {
        if (target == null || string.IsNullOrEmpty(animName)) {
            return;
        }

        // 1배속이 아닌 상태. 클린치 중 시간 초과시 1배속으로 감소.
        if (animSpeed > minAnimSpeed) {
            // Example: the last press is at 10.00 s of real time; at 10.05 the speed is still
            // high, and from 10.10 it is 1x. Real time is used, so game pauses do not extend the
            // speed-up.
            if (Time.realtimeSinceStartup - lastInputTime >= kInputTime) {
                animSpeed = minAnimSpeed;
            }
        }

        target.SetAnimSpeed(animName, animSpeed);
    }

    /// <summary>
    /// Leaves a pending block reservation untouched. OnEnd fires even if no clinch was running.
    /// </summary>
    public override void Reset() {
        clinchTime = 0.0f;
        animSpeed = 1f;
        isHitter = false;
        SetEnable(false);

        if (OnEnd != null) {
            OnEnd();
        }
    }

    #region RoundEventHandler
    public void OnRoundStart() {
        if (isClinchAppearSkill == true) {
            SetEnable(true);
        }
    }

    public void OnRoundEnd() {
        Reset();
    }
    #endregion

    public override void OnHitDown(Character downer) {
        base.OnHitDown(downer);

        if (downer == target) {
            Reset();
        }
    }

    public void ShowEffect(string prefabName) {
        if (!isClinching) {
            return;
        }

        // Only one effect exists at a time: the existing one is destroyed before the new prefab is
        // created.
        if (effectInstance != null) {
            HideEffect();
        }

        effectInstance = EffectObject.Create(target.gameObject, prefabName);
        if (effectInstance != null) {
            effectInstance.Play();
        }
    }

    public void HideEffect() {
        if (EffectObject.IsUsing(effectInstance)) {
            effectInstance.Destroy();
        }
        effectInstance = null;
    }

    public void OnRoundResumeAfterDown() {
        // 리바운트 시 ShowClinchButton 활성 딜레이
        if (enabled) {
            ShowClinchButton(true);
        }
    }

    public void OnStartGame(MMR.MatchType matchType) {
    }

    public void OnEndGame() {
        // Together with clearing the skill flag, this keeps a later OnRoundStart from re-enabling
        // the button.
        SetEnable(false);
        isClinchAppearSkill = false;
    }
}
