/*
 * Drives one boxer. It is a Unity MonoBehaviour that reads and writes named variables of its
 * PlayMaker FSM and sends events to it, while a list of CharacterComponent subsystems built in
 * Init receives forwarded game, round, attack and collision callbacks. Commands enter through
 * Command, SystemCommand or TryNextCommand, pass per-command checks, and are then either held in a
 * one-slot queue or dispatched through a table to Attack, Evade, Block, Clinch or Idle. Attack
 * stores absolute deadlines that UpdateRoundTime polls each round tick to move attackState from
 * Begin to Hit to End and then reset. Awake must run before Init, and Pause and Resume shift those
 * deadlines by the paused span.
 */
using Evdebex.InGame;
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Evdebex;
using Champion.Game;
using Champion.Skill;
using Champion.CharacterComponent;
using Evdebex.GearSet;
using Evdebex.Skill;
using Evdebex.MatchRound;
using Evdebex.GameItem;
using Evdebex.Stat;
using Evdebex.Npc;
using Evdebex.Security;
using Evdebex.Xml;

/// <summary>
/// Also serves as a round and match event handler, registered with EventDelegateManager in Start;
/// each round or match callback is passed on to the components that implement the same handler
/// interface.
/// </summary>
public class Character : MonoBehaviour, Champion.IPreload, Champion.IPreloadable, RoundEventHandler, MatchEventHandler
{
    /// <summary>
    /// Gear list handed in by ApplyGearOptions; RefreshGearOptions walks it on every refresh,
    /// skipping null items, items without options and null options.
    /// </summary>
    private List<GearItem> equippedGears;

    /// <summary>
    /// Part names indexed by part type. Equip rebuilds the array with PartsAsset.TypeCount slots,
    /// so unused slots stay null, and GetPartsName returns an empty string for an index past its
    /// end or when nothing was ever equipped.
    /// </summary>
    [HideInInspector]
    public string[] _PartsNames;

    /// <summary>
    /// Awake fetches each Fsm* handle below by name from this FSM, and they stay null when the
    /// object has no PlayMakerFSM. The wrapping properties then return fallbacks (NaN for the
    /// delays, 1 for speed, 0 for skip and blend times, false for flags, empty or "Idle" for
    /// names), and most of their setters skip the write.
    /// </summary>
    protected PlayMakerFSM _FSM;
    private HutongGames.PlayMaker.FsmString _curAnimName;
    private HutongGames.PlayMaker.FsmString _animName;
    private HutongGames.PlayMaker.FsmString _defaultIdleAnimName;
    private HutongGames.PlayMaker.FsmFloat _animSpeed;
    private HutongGames.PlayMaker.FsmFloat _animSkip;
    private HutongGames.PlayMaker.FsmFloat _animBlendTime;
    private HutongGames.PlayMaker.FsmFloat _evadeBlendTime;
    /// <summary>
    /// When the FSM sets this true, CheckExecutable rejects every command outside replay matches,
    /// so Command falls back to queueing it.
    /// </summary>
    private HutongGames.PlayMaker.FsmBool _blockCommands;
    /// <summary>
    /// Attack and Clinch write the three delay variables as seconds from the start of the action,
    /// mirroring into the FSM the relative timing from which the absolute deadlines _hitBeginTime,
    /// _hitEndTime and _attackEndTime are built.
    /// </summary>
    private HutongGames.PlayMaker.FsmFloat _hitBeginDelay;
    private HutongGames.PlayMaker.FsmFloat _hitEndDelay;
    private HutongGames.PlayMaker.FsmFloat _attackEndDelay;
    private HutongGames.PlayMaker.FsmBool _facingOpponent;
    private HutongGames.PlayMaker.FsmBool _wandering;

    /// <summary>
    /// Pools for Provoke, Gesture and PromoterGesture. Idle(List&lt;string&gt;) picks one entry
    /// uniformly at random and does nothing for a null or empty list, and Idle(string) then falls
    /// back to the default idle when the chosen clip does not exist.
    /// </summary>
    [SerializeField]
    protected List<string> provokeAnimNames;
    [SerializeField]
    protected List<string> gestureAnimNames;
    [SerializeField]
    protected List<string> promoterAnimNames;

    protected GameResultAttribute _gameResultAttribute;

    protected Transform _TM;
    protected Transform _RootBone;
    protected Transform[] _handTransforms;
    protected Transform[] _fingerTransforms;
    protected Dictionary<string, Transform> transformTable;
    private GameObject _go;

    private AnimationHelper _animationHelper;
    /// <summary>
    /// Attack sets this from its resetAnimSpeed argument. When true, ProcAttackHit replaces the
    /// stat-based attack speed with the attribute's base speed at the moment of impact. Custom
    /// attacks pass false and keep their speed through the hit.
    /// </summary>
    private bool resetAnimSpeedOnHit;

    /// <summary>
    /// Per-state animation overrides with a priority; StandUp reads the Recovery entry and falls
    /// back to "Recover" when it is empty.
    /// </summary>
    private Champion.CharacterComponent.CustomAnimationSystem customAnimations = new Champion.CharacterComponent.CustomAnimationSystem();
    /// <summary>
    /// InitComponents fills this list, and its insertion order is the order in which every
    /// forwarded callback reaches the subsystems; InitDownRecoverySystem may later replace the
    /// recovery system and append the new one at the end.
    /// </summary>
    protected List<CharacterComponent> components = new List<CharacterComponent>();

    /// <summary>
    /// HP and DP are stored as ev_float and cast on each read and write; the curHP and curDP
    /// setters are the writers that keep the clamps and the normalized copies in step.
    /// </summary>
    protected ev_float _curHP = (ev_float)0.0f;
    protected ev_float _curDP = (ev_float)0.0f;
    protected ev_bool _enableQuickBlock = (ev_bool)true;

    /// <summary>
    /// Maps a method name to the delay still left on its Invoke when Pause ran; Resume re-issues
    /// these Invokes, while Reset and Down(MegaPunchAttribute) discard them.
    /// </summary>
    protected Dictionary<string, float> postponedInvokes = new Dictionary<string, float>();

    /// <summary>
    /// Init fills both tables once. A command missing from _executableFuncs passes after the
    /// general checks, and ExecuteCommand does not dispatch a command that is missing from
    /// _commandFuncs.
    /// </summary>
    protected Dictionary<CommandID, CheckExecutablFunc> _executableFuncs = new Dictionary<CommandID, CheckExecutablFunc>();
    protected Dictionary<CommandID, CommandExecuteFunc> _commandFuncs = new Dictionary<CommandID, CommandExecuteFunc>();
    /// <summary>
    /// Holds at most one entry. Command clears it before its only Enqueue, TryNextCommand dequeues
    /// it, and hit, groggy and clinch handlers clear it for the player.
    /// </summary>
    protected Queue<CommandQueueData> queueCommands = new Queue<CommandQueueData>();

    /// <summary>
    /// ExecuteCommandAttack uses this when no attack name is passed, to ask the skill system
    /// whether a skill of the punch's kind should trigger; left and right variants share one kind.
    /// </summary>
    private static Dictionary<CommandID, SkillControlType> CommandSkillControllTable = new Dictionary<CommandID, SkillControlType>()
    {
        { CommandID.Jab_L, SkillControlType.JAB },
        { CommandID.Jab_R, SkillControlType.JAB },
        { CommandID.Hook_L, SkillControlType.HOOK },
        { CommandID.Hook_R, SkillControlType.HOOK },
        { CommandID.Uppercut_L, SkillControlType.UPPERCUT },
        { CommandID.Uppercut_R, SkillControlType.UPPERCUT },
    };

    public Character()
    {
    }

    // Attacking
    //
    protected AttackAttribute _curAttack;
    /// <summary>
    /// Assigning also sets _curSide from the attack, or to Invalid for null, and keeps the last
    /// non-null attack in prevAttack. ResetAttackState nulls this, so Down() can still read the
    /// opponent's last punch through prevAttack after it was reset.
    /// </summary>
    public AttackAttribute curAttack
    {
        get { return _curAttack; }
        set
        {
            if (_curAttack != null)
            {
                // 마지막 값을 기억해두자.
                prevAttack = _curAttack;
            }

            _curAttack = value;

            _curSide = (value != null ? value.side : SideType.Invalid);
        }
    }
    public AttackAttribute prevAttack
    {
        get;
        protected set;
    }


    protected AttackState _attackState;
    /// <summary>
    /// Entering Begin clears isAttackSuccess; the other states only store the value.
    /// </summary>
    public AttackState attackState
    {
        get { return _attackState; }
        protected set
        {
            if (value == AttackState.Begin)
            {
                // 공격 실패.
                isAttackSuccess = false;
            }

            _attackState = value;
        }
    }

    protected AttackResult _lastAttackResult;
    public AttackResult lastAttackResult
    {
        get { return _lastAttackResult; }
        set { _lastAttackResult = value; }
    }

    /** @brief  타격에 필요한 변수들 */
    public float hitBeginDelay
    {
        // These three read and write the FSM delay variables; without the FSM the getters return
        // NaN, so any comparison against them is false.
        get { return _hitBeginDelay != null ? _hitBeginDelay.Value : Single.NaN; }
        protected set { if (_hitBeginDelay != null) _hitBeginDelay.Value = value; }
    }
    public float hitEndDelay
    {
        get { return _hitEndDelay != null ? _hitEndDelay.Value : Single.NaN; }
        protected set { if (_hitEndDelay != null) _hitEndDelay.Value = value; }
    }
    public float attackDuration
    {
        get { return _attackEndDelay != null ? _attackEndDelay.Value : Single.NaN; }
        protected set { if (_attackEndDelay != null) _attackEndDelay.Value = value; }
    }

    protected bool _isHitBeforeMyHitBegin = false;
    public bool isHitBeforeMyHitBegin { get { return _isHitBeforeMyHitBegin; } }

    /// <summary>
    /// Null means no hit-begin event is pending. UpdateAttackState only tests the deadline while it
    /// has a value, and ProcAttackHit clears it so the hit fires once. The setter clamps to zero
    /// and the getter returns NaN when unset.
    /// </summary>
    protected System.Nullable<float> _hitBeginTime;
    public float hitBeginTime
    {
        get { return _hitBeginTime.HasValue ? _hitBeginTime.Value : Single.NaN; }
        protected set { _hitBeginTime = Mathf.Max(0.0f, value); }
    }

    protected System.Nullable<float> _hitEndTime;

    /** @brief
      * 가드를 제외하고 공격 성공 시 공격측과 피격자 격측 즉시 이전 상태로 돌아감.
      * 하지만 본 캐릭터 측에서 타격시점에 Command가 들어오는 경우, 콤보공격이 아닌 이상 
      * 상태 변화가 되지 않으며 { 타격 종료 -> 공격 종료 -> (Command 실행) -> 타격 회복 } 의 과정을
      * 거치게 됩니다.
      */
    public float hitEndTime
    {
        get { return _hitEndTime.HasValue ? _hitEndTime.Value : Single.NaN; }
        protected set { _hitEndTime = Mathf.Max(0.0f, value); }
    }

    /// <summary>
    /// Absolute time at which ProcAttackEnd may finish the action. Like the hit deadlines, it is
    /// compared against Time.time and is moved by Resume, ResetAttackSpeed and OnMegaPunchHitDown.
    /// </summary>
    protected System.Nullable<float> _attackEndTime;
    public float attackEndTime
    {
        get { return _attackEndTime.HasValue ? _attackEndTime.Value : Single.NaN; }
        protected set { _attackEndTime = Mathf.Max(0.0f, value); }
    }

    /// <summary>
    /// Gap between hit begin and hit end of the last Attack: delays of 0.2 and 0.5 give 0.3.
    /// </summary>
    public float lastAttackEndDuration
    {
        get;
        private set;
    }

    /** @brief
      * 공격 속도 배율.
      * Ingame 시에는 스테이터스에 의해 결정되지만 결과창 재생 시에는
      * Replay 데이터에 의해 결정 됨.
      */
    protected System.Nullable<float> _attackSpeed;
    /// <summary>
    /// Falls back to 1 until first assigned; the setter clamps negatives to zero.
    /// </summary>
    public float attackSpeed
    {
        get { return _attackSpeed.HasValue ? _attackSpeed.Value : 1.0f; }
        protected set { _attackSpeed = Mathf.Max(0.0f, value); }
    }
    /// <summary>
    /// Static, so every Character shares it; it is built lazily on the first lookup and not rebuilt
    /// afterwards.
    /// </summary>
    private static Dictionary<AttackType, GearOptionType> AttackSpeedUpOnEvadeTable = null;

    /// <summary>
    /// Both combo counts are read from the result record that Awake creates.
    /// </summary>
    public int comboCount
    {
        get { return gameResultAttribute.curComboCount; }
    }

    public int maxComboCount
    {
        get { return gameResultAttribute.maxComboCount; }
    }

    /** 타격 위치 반환 */
    public Vector3 GetHitPosition()
    {
        // Prefers the attack that matches the animation now playing, so the point follows the clip
        // even when curAttack was already reset; otherwise it uses curAttack.
        AttackAttribute attack = AttackAttributeTable.instance.FindAttackByAnim(curAnimName) ?? curAttack;
        return GetHitPosition(attack);
    }

    /// <summary>
    /// With an attack, its hitPosition is an offset in the character's unrotated frame, turned by
    /// TM.rotation: an offset of (0, 1, 0.5) on a character turned 90 degrees about Y lands at
    /// TM.position + (0.5, 1, 0). With no attack, the finger of curSide is used, or TM.position
    /// when that finger is missing.
    /// </summary>
    public Vector3 GetHitPosition(AttackAttribute attack)
    {
        if (attack == null)
        {
            // GroggyTargetPosition 같은연출을 위해 'Finger' 위치를 사용
            Transform fingerTm = GetFingerTransform(curSide);
            return fingerTm != null ? fingerTm.position : TM.position;
        }

        // NOTE: attack.hitPosition은 진행 방향에 상관없이 기본 방향을
        // 바라보고 있을 때의 위치임.
        return TM.position + TM.rotation * attack.hitPosition;
    }

    /** 회피 성공 시 공격 속도 상승 옵션 테이블 초기화 */
    private void InitAttackSpeedUpOnEvadeTable()
    {
        // Builds the option name from each attack type's upper-cased enum string and keeps only
        // names that GearOptionType defines. For a type whose string is "Jab" the key is
        // SPEED_UP_ON_EVADE_JAB, and types without such an option get no entry.
        AttackSpeedUpOnEvadeTable = new Dictionary<AttackType, GearOptionType>();

        AttackType[] attacks = EnumUtil<AttackType>.Instance.EnumValues;
        for (int attack = 0, count = EnumUtil<AttackType>.Instance.EnumCount; attack < count; ++attack)
        {
            AttackType atkType = attacks[attack];
            string name = EnumUtil<AttackType>.Instance.GetEnumString(atkType).ToUpper();
            string optionName = string.Format("SPEED_UP_ON_EVADE_{0}", name);
            if (EnumUtil<GearOptionType>.Instance.IsDefined(optionName))
            {
                GearOptionType option = EnumUtil<GearOptionType>.Instance.Parse(optionName);
                AttackSpeedUpOnEvadeTable.Add(atkType, option);
            }
        }
    }

    /** 공격을 회피하여 성공 했을 경우, 해당 액션에 설정된 속도력 상승값 반환 */
    private int GetAttackSpeedUpOnEvadeSuccess(AttackType attackType)
    {
        // Returns the special extra level of the gear option paired with the attack type, or 0
        // when the type has no such option.
        int SpUpTierVal = 0;

        if (AttackSpeedUpOnEvadeTable == null)
        {
            InitAttackSpeedUpOnEvadeTable();
        }

        GearOptionType optionType;
        if (AttackSpeedUpOnEvadeTable.TryGetValue(attackType, out optionType))
        {
            SpUpTierVal = this.stats.GetSpecialExtraLevel(optionType);
        }

        return SpUpTierVal;
    }

    /** 공격속도 계산 */
    private float CalcAttackSpeed(AttackAttribute attribute, bool originalSpeed, bool evadeSuccess, Character opponent)
    {
        // With originalSpeed set, only the attribute's own speed is used and stats and stamina are
        // ignored; Attack passes isAttackingMegaPunch here. Otherwise the evade-bonus tier,
        // counted only after a successful evade and only when positive, feeds
        // CalcAttackeSpeedDown. That result then joins stats, stamina gauge, the costume
        // attack-speed option and the opponent in the final GameLogicFunc.CalcAttackSpeed.
        if (originalSpeed)
            return GameLogicFunc.CalcAttackSpeed(attribute);

        float spUpTierVal = 0.0f;
        if (evadeSuccess)
        {
            int SpUpTierVal = GetAttackSpeedUpOnEvadeSuccess(attribute.type);
            if (SpUpTierVal > 0)
            {
                spUpTierVal += (float)SpUpTierVal;
            }
        }

        float fFinalSPDownValue = GameLogicFunc.CalcAttackeSpeedDown(spUpTierVal, this);

        float speed = 0.0f;

        float fVipSPUpValue = GetEquipCostumeOptionValue(CostumeItemOption.OPEN_ATTACKSPEED_UP);

        speed = GameLogicFunc.CalcAttackSpeed(attribute, stats, staminaGauge, fFinalSPDownValue, fVipSPUpValue, opponent);

        return speed;
    }

    /// <summary>
    /// Called from UpdateRoundTime. The three deadlines are tested in order and each Proc method
    /// checks attackState first, so one late tick can run Begin to Hit to End to reset in a single
    /// call, and a later deadline cannot fire before the earlier phase has.
    /// </summary>
    protected void UpdateAttackState()
    {
        if (curAttack == null)
            return;

        // 타격연출 이전에 타격이 일어나는 경우가 있을 수 있으므로 타격연출 전에 타격 처리
        if (_hitBeginTime.HasValue && hitBeginTime <= Time.time)
            ProcAttackHit();

        if (_hitEndTime.HasValue && hitEndTime <= Time.time)
            ProcAttackHitEnd();

        if (_attackEndTime.HasValue && attackEndTime <= Time.time)
            ProcAttackEnd();
    }

    /// <summary>
    /// Returns the character to having no attack. It clears the three deadlines so
    /// UpdateAttackState stops, moves curAttack into prevAttack, zeroes the FSM delays and drops a
    /// deferred hit cancel. ExecuteCommand calls this before every command.
    /// </summary>
    public void ResetAttackState()
    {
        curAttack = null;
        attackState = AttackState.Invalid;
        _hitBeginTime = null;
        _hitEndTime = null;
        _attackEndTime = null;
        doHitCancel = false;

        hitBeginDelay = 0.0f;
        hitEndDelay = 0.0f;
        attackDuration = 0.0f;

        isWhileAvoidingAttack = false;
    }

    /// <summary>
    /// Coroutine. When the character is hit during its own attack's Begin phase, it raises
    /// isHitBeforeMyHitBegin for one frame and lowers it on the next; otherwise it ends at once.
    /// The check runs synchronously at StartCoroutine, which is why GetHit starts it before
    /// resetting the attack.
    /// </summary>
    protected IEnumerator SetIsHitBeforeMyHitBegin()
    {
        if (CheckState(BoxerState.Attack) && attackState == AttackState.Begin)
        {
            _isHitBeforeMyHitBegin = true;
            yield return null;
            _isHitBeforeMyHitBegin = false;
        }
    }

    /// <summary>
    /// Runs once per attack: it leaves unless in Begin, then moves to Hit and nulls the hit-begin
    /// deadline. onAttackResult is raised after the state change, so listeners see Hit.
    /// </summary>
    protected void ProcAttackHit()
    {
        if (attackState != AttackState.Begin)
            return;

        if (resetAnimSpeedOnHit)
        {
            animSpeed = GameLogicFunc.CalcAttackSpeed(curAttack);
            SetAnimSpeed(curAnimName, animSpeed);
            resetAnimSpeedOnHit = false;
        }

        attackState = AttackState.Hit;
        _hitBeginTime = null;

        if (onAttackResult != null)
            onAttackResult(this);
    }

    public event Action<Character> onAttackResult;
    public event Action<Character> onAttackHitEnd;

    /// <summary>
    /// Moves Hit to End, nulls the hit-end deadline, then tells GameManager and each component.
    /// When the queued command would count as a combo, the attack ends at once rather than at
    /// attackEndTime, so the combo does not wait out the remaining attack duration.
    /// </summary>
    protected void ProcAttackHitEnd()
    {
        if (attackState != AttackState.Hit)
            return;

        attackState = AttackState.End;
        _hitEndTime = null;

        GameManager.OnAttackEnd(this);

        for (int index = 0; index < components.Count; ++index)
        {
            components[index].OnAttackHitEnd();
        }

        // 타격체크가 끝나고 콤보동작이 들어온 경우 attackState 변경
        if (this.hasCommands && IsComboCommand(this.nextCommand))
        {
            this.ProcAttackEnd();
        }

        if (onAttackHitEnd != null)
            onAttackHitEnd(this);
    }

    /// <summary>
    /// Only acts in End. Components are told first, then the FSM gets "COMMAND DONE", and the
    /// attack state is cleared last.
    /// </summary>
    protected void ProcAttackEnd()
    {
        if (attackState != AttackState.End)
            return;

        // components loop
        for (int index = 0; index < components.Count; ++index)
        {
            components[index].OnAttackEnd();
        }

        SendFsmEvent("COMMAND DONE");
        ResetAttackState();
    }
    #region GearOption

    /// <summary>
    /// Set bonus matched from the gear list by ApplyGearOptions; RefreshGearOptions and OnRage
    /// apply its options, parts and effect.
    /// </summary>
    public GearSetItem GearSet
    {
        get;
        private set;
    }

    public OmegaSet OmegaSet
    {
        get;
        private set;
    }

    /// <summary>
    /// Removes gear-group skills, clears every option and extra-level layer in the stats and lets
    /// components react, then clears the opponent's NPC stat-down level. Each subsystem is skipped
    /// when it is null, so this also runs before Init.
    /// </summary>
    public void ResetGearOptions()
    {
        if (this.skillSystem != null)
        {
            this.skillSystem.RemoveSkill(Champion.Skill.SkillGroup.Gear);
        }


        if (this.stats != null)
        {
            this.stats.ResetOptionValues();
            this.stats.ResetExtraLevel();
            this.stats.ResetSpecialExtraLevel();
            this.stats.ResetStanceSkillDamage();
        }

        foreach (var comp in components)
        {
            comp.OnStatsChanged();
            comp.OnOptionReset();
        }

        Character opponent = GameManager.GetOpponent(this);
        if (opponent != null && opponent.stats != null)
        {
            opponent.stats.ResetNpcStatDownLevel();
        }
    }

    /// <summary>
    /// Always starts from ResetGearOptions, so calling it again does not stack values. Options are
    /// applied in this order: each gear's options at that gear's level index, the set's options at
    /// the set level, the set's costume part swapped in and equipped, and the Omega set option at
    /// level 1.
    /// </summary>
    public void RefreshGearOptions()
    {
        ResetGearOptions();

        if (this.equippedGears != null)
        {
            foreach (GearItem item in this.equippedGears)
            {
                if (item == null || item.Options == null) continue;

                foreach (GearOption option in item.Options)
                {
                    if (option == null) continue;

                    option.Apply(this, item.GetOptionLevelIndex(option));
                }
            }
        }

        if (this.GearSet != null)
        {
            foreach (GearOption option in GearSet.Options)
            {
                if (option == null) continue;

                option.Apply(this, GearSet.Level);
            }

            // The set's costume part replaces the part of the same type in the current list before
            // Equip, which also refreshes part effects and notifies components.
            var partsData = PartsAsset.instance[GearSet.SetData.PartsName];
            if (partsData != null)
            {
                var partsNames = GetPartsNames();
                PartsAsset.SetPartsName(ref partsNames, (CostumeType)partsData.Type, partsData.Name);

                Equip(partsNames);
            }
        }

        if (this.OmegaSet != null)
        {
            GearOption gearOption = BaseTable<int, OmegaLaboratoryData, OmegaLaboratoryContainer, OmegaLaboratoryTable>.Instance.GetOmegaSetOption(OmegaSet);

            if (gearOption != null)
            {
                // 오메가 세트효과는 하나의 레벨만 존재함
                gearOption.Apply(this, 1);
            }
        }
    }

    // 개조를 적용 (regardless of kind)
    public void ApplyGearOptions(List<GearItem> gears, OmegaSet omegaSet)
    {
        // Stores the list and the Omega set, derives the gear set from the list, then re-applies
        // everything.
        this.equippedGears = gears;
        this.GearSet = BaseTable<int, GearSetData, GearSetContainer, GearSetTable>.Instance.GetGearSet(gears);
        this.OmegaSet = omegaSet;

        this.RefreshGearOptions();
    }

    /** @summary
     * 특화 개조 옵션 수치 얻어오기
     */
    public int GetOptionValue(GearOptionType type)
    {
        // Reads only the stats' special extra level; returns 0 when stats is null.
        int result = 0;

        if (stats != null)
            result += stats.GetSpecialExtraLevel(type);

        return result;
    }

    public float GetEquipCostumeOptionValue(CostumeItemOption type)
    {
        if (costumeOptionSystem != null)
            return costumeOptionSystem.GetEquipCostumeOptionValue(type);
        else
            return 0.0f;
    }

    #endregion

    #region Preload
    /// <summary>
    /// True when there is nothing to wait for; false while any registered preload is still loading.
    /// </summary>
    public bool isDone
    {
        get
        {
            if (preloads != null)
                foreach (var preload in preloads)
                {
                    if (!preload.isDone)
                        return false;
                }

            return true;
        }
    }

    /// <summary>
    /// Restarts the wait list; only an AnimationHelper on the same object is preloaded and tracked.
    /// </summary>
    public void Preload(PreloadData data)
    {
        if (preloads == null)
            preloads = new List<Champion.IPreload>();
        else preloads.Clear();

        AnimationHelper helper = GetComponent<AnimationHelper>();
        if (helper != null)
        {
            helper.Preload(data);
			preloads.Add(helper);
        }
    }

    /// <summary>
    /// Passes compilation on to the components that also implement IPreloadable; before Init the
    /// list is empty and nothing happens.
    /// </summary>
    public void Compile(GameObject owner, PreloadData data)
    {
        for (int i = 0; i < components.Count; ++i)
        {
            var preload = components[i] as Champion.IPreloadable;
            if (preload != null) preload.Compile(owner, data);
        }
    }
    #endregion

    #region Equipment - Body shape
    // 현재 체형 이름.
    public string BodyShape { get; private set; }

    /// <summary>
    /// A null name is ignored. Any other name is stored even when no BodyShape component is present
    /// to apply it.
    /// </summary>
    public void SelectShape(string shapeName)
    {
        if (shapeName == null)
            return;

        BodyShape = shapeName;

        Champion.CharacterComponent.BodyShape bodyShape = GetComponent<Champion.CharacterComponent.BodyShape>();
        if (bodyShape != null)
            bodyShape.Set(shapeName);
    }

    #endregion

    // Fsm State
    //
    public event Action<Character, BoxerState, BoxerState> onStateChange;

    /// <summary>
    /// Empty when there is no FSM; isClinching also tests this name.
    /// </summary>
    public string stateName
    {
        get { return _FSM != null ? _FSM.ActiveStateName : string.Empty; }
    }

    public string prevStateName
    {
        get { return _FSM != null && _FSM.Fsm.PreviousActiveState != null ? _FSM.Fsm.PreviousActiveState.Name : string.Empty; }
    }

    /// <summary>
    /// Grows by GameTime.deltaRoundTime on each unpaused UpdateRoundTime. It returns to 0 when
    /// OnStateChange reports a real change while onStateChange has a subscriber.
    /// </summary>
    public float roundTimeInCurrentState
    {
        get;
        private set;
    }

    public void SendFsmEvent(string eventName)
    {
        if (_FSM == null)
            return;

        _FSM.SendEvent(eventName);
    }

    public BoxerState curState
    {
        get;
        private set;
    }

    public EvadeState evadeState
    {
        get;
        private set;
    }

    /// <summary>
    /// Stores the new state before raising onStateChange, so listeners reading curState see the new
    /// value. Any state other than Evade clears evadeState.
    /// </summary>
    public void OnStateChange(BoxerState newState)
    {
        var oldState = curState;
        curState = newState;

        if (onStateChange != null && oldState != curState)
        {
            onStateChange(this, oldState, curState);
            ResetStateTimeInfo();
        }

        if (newState != BoxerState.Evade)
            evadeState = EvadeState.Invalid;
    }

    public bool CheckState(BoxerState state)
    {
        return curState == state;
    }

    /// <summary>
    /// True only in the Attack state with the given phase; a ClinchTry also uses attackState but
    /// never passes here.
    /// </summary>
    public bool CheckAttackState(AttackState state)
    {
        return CheckState(BoxerState.Attack) && attackState == state;
    }

    public bool CheckPrevState(string name)
    {
        return prevStateName == name;
    }

    public bool CheckPrevState(BoxerState state)
    {
        return CheckPrevState(EnumUtil<BoxerState>.Instance.GetEnumString(state));
    }

    private void UpdateStateTimeInfo()
    {
        roundTimeInCurrentState += GameTime.deltaRoundTime;
    }

    private void ResetStateTimeInfo()
    {
        roundTimeInCurrentState = 0.0f;
    }

    /** 현재 상태에서 변경될 애니메이션을 대체한다.
      * 아무 상태가 아니라 변경해주고자 하는 state를 기입
      * 액션별(e. 승리포즈, 워밍업 포즈 등) 반환되는 animation 이 달라질 때 사용한다.
     */
    public void SetAnimation(BoxerState state, string animName, int priority = 0)
    {
        customAnimations.Set(state, animName, priority);
    }
    public void ResetAnimation(BoxerState state)
    {
        customAnimations.Reset(state);
    }
    // RollupFlag
    //
    protected bool[] _rollupFlag = new bool[3];
    /// <summary>
    /// The rollup arrays are indexed by RollupEnum HP, DP and RAGE. A flag marks a recovery in
    /// progress, and the target is the value UpdateRollupData moves toward.
    /// </summary>
    protected float[] _rollupTargetData = new float[3];
    /// <summary>
    /// Rage rollups do not count here; only HP or DP rollups do.
    /// </summary>
    public bool isRollUp { get { return _rollupFlag != null && (_rollupFlag[0] || _rollupFlag[1]); } }

    public bool isWhileAvoidingAttack { get { return _isWhileAvoidingAttack; } set { _isWhileAvoidingAttack = value; } }
    public bool isSuccessEvade { get { return _isSuccessEvade; } set { _isSuccessEvade = value; } }

    protected bool _isWhileAvoidingAttack = false;
    protected bool _isSuccessEvade = false;

    /// <summary>
    /// Multiplier handed to GameLogicFunc.CalcWeavingSpeed whenever Evade sets its animation speed.
    /// </summary>
    protected float _weavingSpeed = 1.0f;
    public float weavingSpeed { get { return _weavingSpeed; } set { _weavingSpeed = value; } }

    public bool wasRingCollision
    {
        get
        {
            if (wanderSystem != null)
                return wanderSystem.isCollision;
            else
                return false;
        }
    }

    public bool isHitMoving
    {
        get
        {
            if (wanderSystem != null)
                return wanderSystem.CheckHitMove();
            else
                return false;
        }
    }

	public PlayMakerFSM fsm { get { return _FSM; } }

    public GameObject cachedGameObject { get { return _go; } }
    /// <summary>
    /// BAN_ACTION blocks all three; canGuard and canAttack test the same two buffs.
    /// </summary>
    public bool canEvade { get { return !CheckBuffActivated(SkillAbilityType.BAN_EVADE) && !CheckBuffActivated(SkillAbilityType.BAN_ACTION); } }
    public bool canGuard { get { return !CheckBuffActivated(SkillAbilityType.BAN_ATTACK) && !CheckBuffActivated(SkillAbilityType.BAN_ACTION); } }
    public bool canAttack { get { return !CheckBuffActivated(SkillAbilityType.BAN_ATTACK) && !CheckBuffActivated(SkillAbilityType.BAN_ACTION); } }

    /// <summary>
    /// Returns the first component assignable to T, typed as the base CharacterComponent, so
    /// callers still cast; returns null when none match or before Init.
    /// </summary>
    public CharacterComponent GetCharacterComponent<T>()
    {
        if (components == null || components.Count == 0)
            return null;
        for (int i = 0; i < components.Count; ++i)
        {
            var comp = components[i];

            if (comp is T)
                return comp;
        }

        return null;
    }

    public string curAnimName { get { return _curAnimName != null ? _curAnimName.Value : string.Empty; } }

    /// <summary>
    /// The getter falls back to "Idle" without the FSM variable. The setter ignores empty names and
    /// names without a clip, so OnStatusChange with a missing stance animation keeps the previous
    /// idle.
    /// </summary>
    public string defaultIdleAnimName
    {
        get { return _defaultIdleAnimName != null ? _defaultIdleAnimName.Value : "Idle"; }
        set
        {
            if(!string.IsNullOrEmpty(value) && IsAnimExists(value))
			{
                _defaultIdleAnimName.Value = value;
            }
        }
    }

    protected SideType _curSide;
    public SideType curSide { get { return _curSide; } }

    #region special Skill
    public bool isSuperArmor { get { return _skillSystem != null ? _skillSystem.isSuperArmor : false; } }
    public float superArmorTime { get { return _skillSystem != null ? _skillSystem.superArmorTime : 0.0f; } }
    public float superArmorLeftTime { get { return _skillSystem != null ? _skillSystem.superArmorLeftTime : 0.0f; } }
    public float shieldValue { get { return _skillSystem != null ? _skillSystem.shieldValue : 0.0f; } }
    public float shieldLeftValue { get { return _skillSystem != null ? _skillSystem.shieldLeftValue : 0.0f; } }
    #endregion

    #region Command
    /// <summary>
    /// Set when HitCancel is asked with nothing queued. Command calls HitCancel again once a
    /// command lands in the queue, and ResetAttackState clears the flag.
    /// </summary>
    protected bool doHitCancel;

    protected RageSystem _rageSystem;
    protected FaceScar _faceScar;
    protected DamageRecovery _damageRecovery;
    protected DownRecoverySystem _downRecoverySystem;
    protected SkillSystem _skillSystem;
    protected WanderSystem wanderSystem;
    protected ClinchSystem clinchSystem;
    protected StatusSystem statusSystem;
    protected BaseCharacterData _characterData;
    protected CostumeOptionSystem costumeOptionSystem;
    protected StaminaSystem staminaSystem;
	protected GroggyStateSystem groggyStateSystem;

    protected ColorEffect _colorEffect;

    /// <summary>
    /// Shake settings from Shake; _ShakeTime counts down in UpdateShaking and becomes null when
    /// spent, which ends isShaking.
    /// </summary>
    protected Vector3 _ShakeRange;
    protected System.Nullable<float> _ShakeTime;
    protected bool _IsShakeRealTime;

    #endregion

    /// <summary>
    /// Both are fractions of maxHP clamped to 0..1, recomputed only by the curHP and curDP setters.
    /// </summary>
    private ev_float _normalizeHP;
    private ev_float _normalizeDP;

    protected BoxerStats _stats;

    public GameResultAttribute gameResultAttribute
    {
        get { return _gameResultAttribute; }
    }

    public CommandID lastCommand
    {
        get { return _lastCommand; }
        set { this._lastCommand = value; }
    }

    public float commandTime
    {
        get { return _CommandTime; }
        protected set { this._CommandTime = value; }
    }

    // command info
    //
    protected CommandID _lastCommand;
    /// <summary>
    /// Round time of the last UpdateCommandTime call, made by Command, by Idle when the last
    /// command changes, and by OnDown.
    /// </summary>
    public float _CommandTime = 0.0f;

    #region Force State
    // ForceState.
    [HideInInspector]
    public ForceState blockBreakState = ForceState.Invalid;
    [HideInInspector]
    public ForceState clinchState = ForceState.Invalid;
    [HideInInspector]
    public ForceState megaPunchState = ForceState.Invalid;
    [HideInInspector]
    public ForceState groggyForceState = ForceState.Invalid;
    #endregion

    // character status
    //
    public CommandID nextCommand
    {
        get
        {
            // Peeks without removing; returns Invalid when nothing is queued.
            if (this.hasCommands)
                return queueCommands.Peek().command;

            return CommandID.Invalid;
        }
    }

	public bool hasCommands
    {
        get { return queueCommands.Count > 0; }
    }

    public bool blockCommands
    {
        get { return this._blockCommands != null ? this._blockCommands.Value : false; }
    }

    public bool facingOpponent
    {
        get { return this._facingOpponent != null ? this._facingOpponent.Value : false; }
    }

    public bool wandering
    {
        get { return this._wandering != null ? this._wandering.Value : false; }
    }
    public bool isAttackSuccess
    {
        get;
        protected set;
    }

    /** @brief
    * 타격 히트백 때문에 히트 타이밍 이전에 Command에 의한 공격이 들어올 경우
    * 히트-히트백 중 무한으로 히트가 들어가는 경우를 방지하기 위한 Hit 체크 방식.
    * 히트백 이펙트가 없었던 구버전에는 히트가 한번 들어가면 Hit End를 거쳐 Evade End가 진행되므로
    * 히트 후 종료가 보장되었으나 히트백 이후에는 뒤로 밀리기 때문에 타격 지속이 될 수 있음.
    * 따라서 통합 Begin 상태인 경우에는 Hit 체크가 되기 전 공격 단계를 건너뛰고 Hit이 체크되지 않게 함.
    * 히트백, 인풋에 의한 Hit 스킴이 없었던 일반 공격단계에서는 정상적으로 Hit 체크를 함.
    */
    private bool isHitDelayNow
    {
        // Checked by the evade, attack, custom attack and block checks, but not by the clinch or
        // mega punch checks.
        get { return this.CheckState(BoxerState.Attack) && this.attackState == AttackState.Hit; }
    }

    /// <summary>
    /// While a clinch attempt is still in Begin, CheckExecutable refuses every command.
    /// </summary>
    public bool isHitClinchPreviousState
    {
        get { return this.CheckState(BoxerState.ClinchTry) && this.attackState == AttackState.Begin; }
    }

    // groggy
    //
    public bool isGroggy { get { return groggyStateSystem != null ? groggyStateSystem.isGroggy : false; } }
    public bool isGroggyWarning { get { return groggyStateSystem != null ? groggyStateSystem.isWarning : false; } }
    /// <summary>
    /// False after GroggyForce, which makes RecoveryGroggy do nothing until GroggyStop or Reset
    /// sets it true again.
    /// </summary>
    public bool groggyRecoverable { get;private set; }

    // down
    //
    public bool isDown { get { return curDP <= 0.0f; } }
    public bool isMegaPunchDown { get; protected set; }

    // rage
    //
    public bool isRage { get { return _rageSystem != null ? _rageSystem.isRage : false; } }
    public float rageGauge { get { return _rageSystem != null ? _rageSystem.gauge : 0.0f; } }
    public float rageDuration
    {
        get
        {
            if (_rageSystem == null)
                return 0.0f;
            return _rageSystem.duration;
        }
    }

    // hp
    //
    public float curHP
    {
        get { return (float)_curHP; }
        set
        {
            // Clamps to 0..maxHP and refreshes normalizeHP: with maxHP 200, setting 250 stores 200
            // (1.0) and setting 50 stores 50 (0.25). DP is not re-clamped here; ProcDamage lowers
            // HP before DP so the DP clamp sees the new HP.
            _curHP = (ev_float)Mathf.Clamp(value, 0.0f, maxHP);
            _curHP.customMessage = "CurrentHP";
            _normalizeHP = (ev_float)Mathf.Clamp01((float)(_curHP * (ev_float)inverseMaxHP));
            _normalizeHP.customMessage = "NormalizeHP";

            // For the player during an active mission, reports HP as a percentage rounded up:
            // 0.423 becomes 43.
            if (GameManager.IsPlayer(this) && MonoSingleton<SuperrichMissionManager>.instance.isMissionActive)
            {
                MonoSingleton<SuperrichMissionManager>.instance.UpdateHPRate(Mathf.CeilToInt(GameManager.player.normalizeHP * 100.0f));
            }
        }
    }

    // dp
    //
    public float curDP
    {
        get { return (float)_curDP; }
        set
        {
            // DP is clamped to the current HP, not maxHP, but normalized against maxHP: with maxHP
            // 200 and HP 100, setting 150 stores 100 and normalizeDP becomes 0.5. isDown is true
            // once this reaches 0.
            _curDP = (ev_float)Mathf.Clamp(value, 0.0f, curHP);
            _curDP.customMessage = "CurrentDP";
            _normalizeDP = (ev_float)Mathf.Clamp01((float)(_curDP * (ev_float)inverseMaxHP));
            _normalizeDP.customMessage = "NormalizeDP";
        }
    }

    /// <summary>
    /// Rounded up, so 12.1 shows as 13 and only exactly 0 shows as 0.
    /// </summary>
    public int displayDP
    {
        get { return Mathf.CeilToInt(curDP); }
    }

    public float normalizeHP { get { return (float)_normalizeHP; } }
    public float normalizeDP { get { return (float)_normalizeDP; } }

    // status
    //
    public BoxerStats stats { get { return _stats; } }

    public CostumeOptionSystem costumeOption { get { return costumeOptionSystem; } }

    // clinch
    //
    public bool isTriedToClinch { get { return this.clinchSystem.isTriedToClinch; } }
    /// <summary>
    /// True while the clinch system reports clinching or while the FSM state name contains
    /// "Clinch"; false without a clinch system.
    /// </summary>
    public bool isClinching { get { return clinchSystem != null ? clinchSystem.isClinching || this.stateName.Contains("Clinch") : false; } }
    public float clinchTime { get { return clinchSystem != null ? clinchSystem.clinchTime : 0.0f; } }
    public bool isClinchEnabled { get { return clinchSystem != null ? clinchSystem.enabled : false; } }
    public bool isReservationClinchBlock { get { return clinchSystem != null ? clinchSystem.isReservationClinchBlock : false; } }
    public void SetClinchEnable(bool enable)
    {
        clinchSystem.SetEnable(enable);
    }

    //health
    public float maxHP { get { return _stats.HP; } }
    /// <summary>
    /// Both come from BoxerStats, so HP limits follow whatever data SetStats loaded.
    /// </summary>
    public float inverseMaxHP { get { return _stats.inverseHP; } }
    public bool lowHP
    {
        // Tests normalized DP, not HP, against the lowHpValue constant.
        get { return this.normalizeDP < MonoSingleton<Constants>.instance.lowHpValue; }
    }

    // animation properties
    //
    protected string animName
    {
        // Setting animName only changes the FSM variable; throughout this class it is set first
        // and an FSM event such as "idle", "hit" or "attack" is sent after it.
        get { return _animName != null ? _animName.Value : string.Empty; }
        set { if (_animName != null) _animName.Value = value; }
    }

    protected float animSpeed
    {
        get { return _animSpeed != null ? _animSpeed.Value : 1.0f; }
        set { if (_animSpeed != null) _animSpeed.Value = value; }
    }

    protected float animSkip
    {
        get { return _animSkip != null ? _animSkip.Value : 0.0f; }
        set { if (_animSkip != null) _animSkip.Value = value; }
    }

    protected float animBlendTime
    {
        get { return _animBlendTime != null ? _animBlendTime.Value : 0.0f; }
    }

    protected float evadeBlendTime
    {
        get { return _evadeBlendTime != null ? _evadeBlendTime.Value : 0.0f; }
        set { if (_evadeBlendTime != null) _evadeBlendTime.Value = value; }
    }

    // skill
    //
    public bool hasFeiting
    {
        get
        {
            if (this._skillSystem == null)
                return false;

            // Any positive OPEN_MOVE_EVADE value counts. CheckExecutableEvade uses this to allow a
            // switch to the other evade while an evade is beginning.
            if (this._skillSystem.GetSkillAbilityValue(Evdebex.Skill.SkillAbilityType.OPEN_MOVE_EVADE) > 0.0f)
            {
                return true;
            }

            return false;
        }
    }

    /** 상대방의 위빙력을 상승 시킨다(배경 적용 ) */
    public float ADUpOpponentWeavingValue
    {
        // Returns 0 without a skill system.
        get
        {
            if (this._skillSystem == null)
                return 0.0f;

            return _skillSystem.GetSkillAbilityValue(Evdebex.Skill.SkillAbilityType.OPEN_WEAVING_UP);
        }
    }

    /// <summary>
    /// CheckExecutableBlock allows a block during the Begin phase of the character's own attack
    /// only when this is true.
    /// </summary>
    public bool hasQuickBlock
    {
        get { return (bool)this._enableQuickBlock; }
    }

    public DownRecoverySystem downRecoverySystem
    {
        get
        {
            return this._downRecoverySystem;
        }
    }

	public SkillSystem skillSystem { get { return _skillSystem; } }
    public Transform TM { get { return _TM; } }
    public Transform hitTransform { get { return GetFingerTransform(this.curSide); } }

    [HideInInspector]
    public Color _SkinColor = Color.white;
    public Color skinColor { get { return _SkinColor; } protected set { _SkinColor = value; } }

    protected Dictionary<string, Color> _PartsColors = new Dictionary<string, Color>();
    public Dictionary<string, Color> partsColors
    {
        get { return _PartsColors; }
        set { _PartsColors = value; }
    }
    public ColorEffect colorEffect { get { return _colorEffect; } }


    public bool paused { get; protected set; }
    public float pausedTime { get; protected set; }

    public bool isShaking { get { return _ShakeTime.HasValue && _ShakeTime.Value > 0.0f; } }

    #region IPreload

    private List<Champion.IPreload> preloads = new List<Champion.IPreload>();

    #endregion
    public BaseCharacterData characterData { get { return _characterData; } }
    /// <summary>
    /// Without a stamina system, the gauge, the post-attack gauge and the penalty all read as 1, so
    /// lowStamina is false and speed calculations see a full gauge.
    /// </summary>
    public float staminaGauge
    {
        get
        {
            return this.staminaSystem != null ? this.staminaSystem.gauge : 1.0f;
        }
    }
    public bool staminaInfinite
    {
        get
        {
            return this.staminaSystem != null ? this.staminaSystem.infiniteGauge : false;
        }
    }
    public float staminaGauge_thenAttack
    {
        get
        {
            return this.staminaSystem != null ? this.staminaSystem.gauge_then_attack : 1.0f;
        }
    }

    public float staminaPenalty
    {
        get
        {
            return this.staminaSystem != null ? this.staminaSystem.penaltyValue : 1.0f;
        }
    }

    public bool lowStamina
    {
        get
        {
            return this.staminaPenalty < 1.0f;
        }
    }

    #region Animation, Component event listener
    public void SetSide(SideType side)
    {
        _curSide = side;
    }

    /// <summary>
    /// An Invalid side picks a random hand: Random.Range(0, 100) returns 0..99, values 51..99 (49
    /// of 100) choose Left, and the rest choose Right. The array is indexed by the side's integer
    /// value, as laid out in InitTransforms.
    /// </summary>
    public Transform GetFingerTransform(SideType side)
    {
        if (side == SideType.Invalid)
        {
            side = (SideType)(UnityEngine.Random.Range(0, 100) > 50 ? SideType.Left : SideType.Right);
        }

        return _fingerTransforms[(int)side];
    }

    public Transform GetHandTransform(SideType side)
    {
        if (side == SideType.Invalid)
        {
            side = (SideType)(UnityEngine.Random.Range(0, 100) > 50 ? SideType.Left : SideType.Right);
        }

        return _handTransforms[(int)side];
    }

    /// <summary>
    /// Returns the stored array itself, not a copy, or a new empty array when nothing is equipped.
    /// </summary>
    public string[] GetPartsNames()
    {
        return _PartsNames ?? new string[0];
    }

    public string GetPartsName(CostumeType type)
    {
        int index = (int)type;

        if (_PartsNames == null || index >= _PartsNames.Length)
            return string.Empty;

        return _PartsNames[index];
    }
    #endregion

    /// <summary>
    /// Prefers AnimationHelper. Without it, the method asks the legacy Animation component, where
    /// casting the clip to bool tests that it exists. Empty names always give false.
    /// </summary>
    private bool IsAnimExists(string anim)
    {
        if (string.IsNullOrEmpty(anim))
            return false;

        if (animationHelper != null)
        {
            return animationHelper.IsExist(anim);
        }
        else
        {
            Animation animation = GetComponent<Animation>();
            if (animation != null)
                return (bool)animation.GetClip(anim);
        }

        return false;
    }


    /// <summary>
    /// 주어진 태그가 설정된 Character를 찾는다.
    /// </summary>
    public static Character FindWithTag(string tagName)
    {
        // Returns null when no object has the tag or the tagged object carries no Character.
        Character boxer = null;
        GameObject go = GameObject.FindGameObjectWithTag(tagName);

        if (go != null)
        {
            boxer = go.GetComponent<Character>();
        }

        return boxer;
    }

    /// <summary>
    /// 현재 애니메이션의 길이에 맞게 표정의 재생 시간을 계산하여 반환한다.
    /// </summary>
    protected float GetExpressionDuration()
    {
        // Length of the clip named by animName divided by the current speed: a 1.2 s clip at speed
        // 2 gives 0.6. Returns 1 s when the clip is missing.
        AnimationClip clip = GetComponent<Animation>().GetClip(animName);
        if (clip == null)
            return 1.0f;

        return clip.length / animSpeed;
    }



    /// <summary>
    /// Builds the subsystems, fills both command tables and clears rollups, then puts the rigidbody
    /// to sleep and disables the collider. Awake must already have created stats and read the FSM.
    /// </summary>
    public virtual void Init()
    {
        InitComponents();
        InitCheckExecutableFuncs();
        InitCommandExecuteFuncs();

        ResetRollupFlag();

        SleepBoxer(true);
    }

    #region Unreal Script
    /// <summary>
    /// Registers for game and round events; OnDestroy undoes this.
    /// </summary>
    void Start()
    {
        AttachListener();
    }

    /// <summary>
    /// Creates stats and the result record first, because later getters such as maxHP and
    /// comboCount read them. It then adds a ColorEffect when no child has one, caches the FSM
    /// variables and indexes the bone transforms.
    /// </summary>
    void Awake()
    {
        _stats = new BoxerStats(this);
        _gameResultAttribute = new GameResultAttribute();

        _colorEffect = GetComponentInChildren<ColorEffect>();

        if (_colorEffect == null)
        {
            _colorEffect = gameObject.AddComponent<ColorEffect>();
        }

        _FSM = GetComponent<PlayMakerFSM>();
        if (_FSM != null)
        {
            _curAnimName = _FSM.FsmVariables.GetFsmString("curAnimName");
            _defaultIdleAnimName = _FSM.FsmVariables.GetFsmString("defaultIdleAnimName");
            _animSpeed = _FSM.FsmVariables.GetFsmFloat("animSpeed");
            _animName = _FSM.FsmVariables.GetFsmString("animName");
            _animSkip = _FSM.FsmVariables.GetFsmFloat("animSkip");
            _animBlendTime = _FSM.FsmVariables.GetFsmFloat("blendTime");
            _evadeBlendTime = _FSM.FsmVariables.GetFsmFloat("evadeBlendTime");

            this._blockCommands = _FSM.FsmVariables.GetFsmBool("blockCommands");
            this._facingOpponent = this._FSM.FsmVariables.GetFsmBool("facingOpponent");
            this._wandering = this._FSM.FsmVariables.GetFsmBool("wandering");

            _hitBeginDelay = _FSM.FsmVariables.GetFsmFloat("hitBeginDelay");
            _hitEndDelay = _FSM.FsmVariables.GetFsmFloat("hitEndDelay");
            _attackEndDelay = _FSM.FsmVariables.GetFsmFloat("attackEndDelay");
        }


        _TM = transform;
        _go = gameObject;

        InitTransforms();
    }


    /// <summary>
    /// Lets each component clean up, then unregisters from the event manager.
    /// </summary>
    void OnDestroy()
    {
        if (components != null && components.Count > 0)
        {
            for (int i = 0; i < components.Count; ++i)
            {
                components[i].OnDestory();
            }
        }
        DetachListener();
    }
    #endregion
    #region Listener
    private void AttachListener()
    {
        MonoSingleton<EventDelegateManager>.instance.AddListener(EventExecuteID.GameStart, this);
        MonoSingleton<EventDelegateManager>.instance.AddListener(EventExecuteID.GameEnd, this);
        MonoSingleton<EventDelegateManager>.instance.AddListener(EventExecuteID.RoundStart, this);
        MonoSingleton<EventDelegateManager>.instance.AddListener(EventExecuteID.RoundResumeAfterDown, this);
        MonoSingleton<EventDelegateManager>.instance.AddListener(EventExecuteID.RoundEnd, this);
    }


    /// <summary>
    /// Skips unregistering when the event manager singleton is no longer available.
    /// </summary>
    private void DetachListener()
    {
        if (MonoSingleton<EventDelegateManager>.available)
        {
            MonoSingleton<EventDelegateManager>.instance.DetachListener(EventExecuteID.GameStart, this);
            MonoSingleton<EventDelegateManager>.instance.DetachListener(EventExecuteID.GameEnd, this);
            MonoSingleton<EventDelegateManager>.instance.DetachListener(EventExecuteID.RoundStart, this);
            MonoSingleton<EventDelegateManager>.instance.DetachListener(EventExecuteID.RoundResumeAfterDown, this);
            MonoSingleton<EventDelegateManager>.instance.DetachListener(EventExecuteID.RoundEnd, this);
        }
    }
    #endregion



    /// <summary>
    /// Clears all three rollup flags and targets; Init and Reset call it.
    /// </summary>
    private void ResetRollupFlag()
    {
        this._rollupFlag[(int)RollupEnum.HP] = false;
        this._rollupFlag[(int)RollupEnum.DP] = false;
        this._rollupFlag[(int)RollupEnum.RAGE] = false;

        this._rollupTargetData[(int)RollupEnum.HP] = 0.0f;
        this._rollupTargetData[(int)RollupEnum.DP] = 0.0f;
        this._rollupTargetData[(int)RollupEnum.RAGE] = 0.0f;
    }

    /// <summary>
    /// Returns without building anything when GameManager is not available, leaving every subsystem
    /// field null; the wrappers that null-check those fields then return defaults. The order of the
    /// Add calls is the order in which components receive callbacks.
    /// </summary>
    private void InitComponents()
    {
        if (components == null)
            return;

        if (!MonoSingleton<GameManager>.available)
            return;


        _rageSystem = new RageSystem(this);
        components.Add(_rageSystem);

        _faceScar = new FaceScar(this);
        components.Add(_faceScar);

        _damageRecovery = new DamageRecovery(this);
        components.Add(_damageRecovery);

        _skillSystem = new SkillSystem(this);
        components.Add(_skillSystem);

        wanderSystem = new WanderSystem(this);
        components.Add(wanderSystem);

        groggyStateSystem = new GroggyStateSystem(this);
        components.Add(groggyStateSystem);

        clinchSystem = new ClinchSystem(this);
        components.Add(clinchSystem);

        statusSystem = new StatusSystem(this);
        components.Add(statusSystem);

        costumeOptionSystem = new CostumeOptionSystem(this);
        components.Add(costumeOptionSystem);

        staminaSystem = new StaminaSystem(this);
        components.Add(staminaSystem);

        // Starts with the recovery system for no match; OnStartGame chooses again for the real
        // match type.
        InitDownRecoverySystem(MatchType.NONE);
        // The clinch system listens to damage recovery events.
        _damageRecovery.AddListener(clinchSystem);
    }

    /// <summary>
    /// League matches and non-player characters use AiDownRecoverySystem; otherwise the player uses
    /// ControllDownRecoverySystem. When the wanted type matches the current one nothing changes;
    /// otherwise the old system is removed from components and the new one is appended.
    /// </summary>
    private void InitDownRecoverySystem(MatchType match)
    {
        bool battleType = match == MatchType.LEAGUE_MATCH;
        bool typeAi = !GameManager.IsPlayer(this);
        bool aiRecoverySystem = battleType || typeAi;

        Type before = downRecoverySystem != null ? downRecoverySystem.GetType() : null;
        Type next = aiRecoverySystem ? typeof(AiDownRecoverySystem) : typeof(ControllDownRecoverySystem);

        if (before == next)
            return;

        if (downRecoverySystem != null)
            components.Remove(downRecoverySystem);

        if (aiRecoverySystem)
            _downRecoverySystem = new AiDownRecoverySystem(this);
        else
            _downRecoverySystem = new ControllDownRecoverySystem(this);

        components.Add(_downRecoverySystem);
    }

    /// <summary>
    /// Each scar method does nothing before Init creates the face scar system.
    /// </summary>
    public void MakeScar()
    {
        if (_faceScar == null)
            return;

        _faceScar.Scar();

        return;
    }

    public void MakeFullScar()
    {
        if (_faceScar == null)
            return;

        _faceScar.FullScar();

        return;
    }

    public void ResetScar()
    {
        if (_faceScar == null)
            return;

        _faceScar.Reset();

        return;
    }

    /// <summary>
    /// Builds a name-to-transform table once, including inactive children; when names repeat, the
    /// first one found wins. The hand bones and the Bip001 root must exist, because the dictionary
    /// indexer is used for them.
    /// </summary>
    private void InitTransforms()
    {
        if (transformTable != null)
            return;

        transformTable = new Dictionary<string, Transform>();
        foreach (Transform tm in this.gameObject.GetComponentsInChildren<Transform>(true))
        {
            if (transformTable.ContainsKey(tm.name))
                continue;

            transformTable.Add(tm.name, tm);
        }

        // The arrays are sized by the number of SideType values and indexed by each side's integer
        // value, with the Invalid slot left null.
        int count = Enum.GetValues(typeof(SideType)).Length;
        _handTransforms = new Transform[count];
        _fingerTransforms = new Transform[count];

        _handTransforms[(int)SideType.Invalid] = null;
        _handTransforms[(int)SideType.Left] = transformTable["Bip001 L Hand"];
        _handTransforms[(int)SideType.Right] = transformTable["Bip001 R Hand"];

        _fingerTransforms[(int)SideType.Invalid] = null;

        Transform fingerTm;
        // Custom Bone_FingerL/R bones take priority; the Bip001 finger nub bones are used only
        // when Bone_FingerL is absent.
        if (transformTable.TryGetValue("Bone_FingerL", out fingerTm))
        {
            // Bone_FingerL/R 지정.
            _fingerTransforms[(int)SideType.Left] = transformTable["Bone_FingerL"];
            _fingerTransforms[(int)SideType.Right] = transformTable["Bone_FingerR"];
        }
        else
        {
            _fingerTransforms[(int)SideType.Left] = transformTable["Bip001 L Finger0Nub"];
            _fingerTransforms[(int)SideType.Right] = transformTable["Bip001 R Finger0Nub"];
        }


        // Root bone that UpdateShaking offsets.
        _RootBone = transformTable["Bip001"];
    }

    /// <summary>
    /// Writes the FSM's current animation name directly, so curAnimName and the hit and block clip
    /// lookups use the given clip.
    /// </summary>
    public void InvalidateCurrentAnimation(string animName)
    {
        _curAnimName.Value = animName;
    }

    /// <summary>
    /// Names containing "/" are resolved as paths below this transform. Plain names use the table
    /// and return null when absent. The table is built first if needed.
    /// </summary>
    public Transform FindTransform(string name)
    {
        if (transformTable == null)
            InitTransforms();

        if (name.Contains("/"))
        {
            return transform.Find(name);
        }
        else
        {
            Transform tm = null;
            transformTable.TryGetValue(name, out tm);

            return tm;
        }
    }

    #region Commands / Attack / Skill / Animation / Controlling local data
    /// <summary>
    /// Returns the character to a fresh round state. It clears commands and pause, the attack, the
    /// evade flags, HP and DP to full, components, the result record, the idle animation, scheduled
    /// Invokes, rollups, skill execution and forced states, then resets temporary stat levels and
    /// scaling. OnStatsChanged refills HP and DP again after those stat resets, and the character
    /// data reference is dropped.
    /// </summary>
    public void Reset()
    {
        lastCommand = CommandID.Invalid;

        evadeState = EvadeState.Invalid;

        commandTime = 0.0f;
        queueCommands.Clear();

        // Leaving pause here only resumes the animation; deadlines are not shifted as Resume would
        // shift them.
        if (paused)
        {
            if (animationHelper != null)
                animationHelper.Resume();

            paused = false;
        }

        isMegaPunchDown = false;
        ResetAttackState();

        _isWhileAvoidingAttack = false;
        _isSuccessEvade = false;

        curHP = this.maxHP;
        curDP = this.maxHP;

        foreach (var comp in components)
        {
            comp.Reset();
        }

        if (gameResultAttribute != null)
            gameResultAttribute.Reset();

        // reset important data.
        animName = defaultIdleAnimName;
        SendFsmEvent("idle");

        postponedInvokes.Clear();
        // CancelInvoke stops every pending Invoke on this MonoBehaviour, including the Idle
        // scheduled by IdleSafely.
        CancelInvoke();

        ResetRollupFlag();
        ResetSkillExecute();
        ResetForceState();
        ResetStateTimeInfo();

        //여기서 기본 스텟 레벨을 임시데이터를 초기화 시킴.
        //즉 비정상 종료시에 낮아진 능력치를 회복 시키기 위함.
        _stats.ResetTempLevel();

        //여기서 show gear효과를 초기화 시킴.
        _stats.ResetStatsScaling();
        OnStatsChanged();
        this._characterData = null;


        this.isSkillActive = true;
        this.groggyRecoverable = true;
    }

    /// <summary>
    /// All four forced states go back to Invalid; Reset calls this.
    /// </summary>
    public void ResetForceState()
    {
        blockBreakState = ForceState.Invalid;
        clinchState = ForceState.Invalid;
        megaPunchState = ForceState.Invalid;

        groggyForceState = ForceState.Invalid;
    }

    public void Equip(string[] partsNames)
    {
        Equip(partsNames, null);
    }

    /// <summary>
    /// Null or empty lists are ignored.
    /// </summary>
    public void Equip(string[] partsNames, string bodyShapeName)
    {
        if (partsNames == null || partsNames.Length == 0)
            return;

        //partsName을 저장해둔다.
        _PartsNames = new string[PartsAsset.TypeCount];
        // Each name is placed in its asset's type slot. Empty names and names unknown to
        // PartsAsset are skipped, and a later name of the same type overwrites an earlier one.
        foreach (var partsName in partsNames)
        {
            if (string.IsNullOrEmpty(partsName) == true)
                continue;

            var data = PartsAsset.instance[partsName];
            if (data == null)
                continue;

            _PartsNames[data.Type] = data.Name;
        }

        // 파츠 변경 및 체형 변경.
        if (string.IsNullOrEmpty(bodyShapeName) == true)
        {
            // Without a body shape name, the current shape is kept. With no BodyShape component at
            // all, the method stops after storing the names, without refreshing meshes or effects.
            Champion.CharacterComponent.BodyShape shape = GetComponent<Champion.CharacterComponent.BodyShape>();
            if (shape == null)
                return;

            // 기존 체형으로.
            bodyShapeName = shape.curShapeName;
        }

        // The list as passed in goes to Refresh, not the rebuilt slot array.
        PartsAsset.Refresh(gameObject, partsNames, bodyShapeName);
        SelectShape(bodyShapeName);
        RefreshPartsEffects();

        OnPartsChanged();
    }

    /// <summary>
    /// Compares the effects wanted by the current parts with the live ones: with live {A, B} and
    /// wanted {B, C}, A is destroyed, B is kept and C is created and played. An empty or null
    /// result destroys them all.
    /// </summary>
    private void RefreshPartsEffects()
    {
        HashSet<string> effects = PartsAsset.instance.GetPartsEffects(_PartsNames);
        if (effects == null || effects.Count == 0)
        {
            ClearPartsEffects();
            return;
        }

        // Kept entries are removed from the wanted set as they are copied, so what remains
        // afterwards is only the effects that must be created.
        Dictionary<string, EffectObject> newEffectTable = new Dictionary<string, EffectObject>();

        // 이펙트 파괴 상태 파악.
        foreach (KeyValuePair<string, EffectObject> kyPair in effectTable)
        {
            if (effects.Contains(kyPair.Key))
            {
                // 기존꺼 유지.
                newEffectTable[kyPair.Key] = kyPair.Value;

                effects.Remove(kyPair.Key);
            }
            else
            {
                kyPair.Value.Destroy();
            }
        }

        // 신규 이펙트 생성.
        foreach (string name in effects)
        {
            // A name that fails to create is left out of the new table.
            EffectObject effObj = EffectObject.Create(gameObject, name);

            if (effObj == null)
                continue;

            newEffectTable[name] = effObj;

            effObj.Play();
        }

        this.effectTable = newEffectTable;
    }

    private void ClearPartsEffects()
    {
        foreach (EffectObject eff in effectTable.Values)
        {
            eff.Destroy();
        }

        effectTable.Clear();
    }


    public void ChangePartsColor(string partsName, Color color)
    {
    }

    public void ChangeFaceTexture(Texture2D newTexture)
    {

        Material[] mat = PartsAsset.instance.GetPartsMaterials(this.gameObject, CostumeType.FACE);

        mat[1].mainTexture = newTexture;
    }


    [Obsolete("Diffuse Texture 를 사용하는 방식으로 변경해야 합니다.")]
    public void ChangeSkinColor(Color color)
    {
    }

    /// <summary>
    /// Sets the DP target to the current DP plus injuryRecoveryRate percent of the gap up to HP,
    /// capped at HP: HP 100, DP 0 and a rate of 30 give a target of 30. The target array goes to
    /// GameManager, and UpdateRollupData moves DP toward it.
    /// </summary>
    public void DownHealthRecovery()
    {
        this._rollupFlag[(int)RollupEnum.DP] = true;
        this._rollupTargetData[(int)RollupEnum.DP] = Mathf.Min(this.curDP + MonoSingleton<Constants>.instance.injuryRecoveryRate / 100.0f * (this.curHP - this.curDP), this.curHP);
        MonoSingleton<GameManager>.instance.OnStatListener(this, _rollupTargetData);

        return;
    }

    /// <summary>
    /// Raises HP by chocolateBarHPRecoveryRate percent of maxHP, capped at maxHP. DP rises by the
    /// smaller of its own percent of maxHP and the room left under the new HP. With maxHP 200, HP
    /// 80, DP 0 and rates 20 and 50, the HP gain of 40 gives a target of 120, the DP gain is
    /// min(100, 120) = 100, and the DP target is min(100, 120) = 100.
    /// </summary>
    public void KoHealthRecovery()
    {
        this._rollupFlag[(int)RollupEnum.HP] = true;
        this._rollupFlag[(int)RollupEnum.DP] = true;

        float newHP = MonoSingleton<Constants>.instance.chocolateBarHPRecoveryRate / 100.0f * this.maxHP;
        this._rollupTargetData[(int)RollupEnum.HP] = Mathf.Min(this.curHP + newHP, this.maxHP);
        float newDP = Mathf.Min(MonoSingleton<Constants>.instance.chocolateBarDPRecoveryRate / 100.0f * this.maxHP, newHP + this.curHP - this.curDP);
        this._rollupTargetData[(int)RollupEnum.DP] = Mathf.Min(this.curDP + newDP, this._rollupTargetData[(int)RollupEnum.HP]);
        MonoSingleton<GameManager>.instance.OnStatListener(this, _rollupTargetData);

        return;
    }

    /// <summary>
    /// Only in a tutorial with AutoRecovery are both targets set to maxHP, and in tutorial mode
    /// during a round the round panel's damage effects are also cleared. In every case GameManager
    /// is sent the current target array.
    /// </summary>
    public void FullUpHealthRecovery()
    {
        if (TutorialManager.Use && MonoSingleton<TutorialManager>.instance.isTutorial && MonoSingleton<TutorialManager>.instance.IsTutorialOptionActive(TutorialOptionType.AutoRecovery))
        {
            this._rollupFlag[(int)RollupEnum.HP] = true;
            this._rollupFlag[(int)RollupEnum.DP] = true;

            this._rollupTargetData[(int)RollupEnum.HP] = this.maxHP;
            this._rollupTargetData[(int)RollupEnum.DP] = this.maxHP;

            if (MonoSingleton<GameManager>.available && MonoSingleton<GameManager>.instance.CheckGameMode(GameType.InGameTutorialMode) &&
                GameManager.rounding)
            {
                UIRoundPanel roundPanel = MonoSingleton<UIPanelManager>.instance.FindPanel("RoundPanel") as UIRoundPanel;
                roundPanel.ClearDamageEffect();
            }
        }

        MonoSingleton<GameManager>.instance.OnStatListener(this, _rollupTargetData);

        return;
    }

    /// <summary>
    /// Lets the rage system apply its break-time choice, then reports the rollup targets.
    /// </summary>
    public void RageGauseRise()
    {
        _rageSystem.OnBreakTimeSelect();

        MonoSingleton<GameManager>.instance.OnStatListener(this, _rollupTargetData);

        return;
    }


    public void SetRageInitGauge(float value)
    {
        _rageSystem.SetInitGauge(value);
    }


    public void AddRageGuage(float value)
    {
        _rageSystem.AddRageGauge(value, true);
    }

    /// <summary>
    /// Loads the new data into stats and refills HP and DP to the new maximum.
    /// </summary>
    public void SetStats(BaseCharacterData newData)
    {
        this._characterData = newData;

        _stats.SetData(newData);

        OnStatsChanged();
    }
    /// <summary>
    /// Refills HP before DP, so the DP clamp uses the new HP.
    /// </summary>
    private void OnStatsChanged()
    {
        curHP = this.maxHP;
        curDP = this.maxHP;

        foreach (var comp in components)
        {
            comp.OnStatsChanged();
        }
    }


    /// <summary>
    /// 캐릭터의 스탯 값을 반환한다.
    /// </summary>
    public int GetStat(StatType type)
    {
        return this.stats.GetStatLevel(type);
    }

    /// <summary>
    /// 캐릭터가 트레이싱 한 스탯 값을 반환
    /// </summary>
    public int GetTrainingLevel(StatType type)
    {
        return this.stats.GetTrainingLevel(type);
    }

    /// <summary>
    /// Runs after Update and animation each frame, so facing and the root-bone shake are applied on
    /// top of the animated pose.
    /// </summary>
    private void LateUpdate()
    {
        if (!MonoSingleton<GameManager>.available)
            return;

        UpdateFacing();
        UpdateShaking();
    }

    /// <summary>
    /// Only runs while the FSM wants to face the opponent, a round is running and the character is
    /// not paused.
    /// </summary>
    private void UpdateFacing()
    {
        if (!facingOpponent || !GameManager.rounding || paused)
            return;

        Facing();
    }

    public void Facing()
    {
        Character opponent = GameManager.GetOpponent(this);
        if (opponent == null)
            return;

        TurnAround(opponent.TM.position);
    }

    private void TurnAround(Vector3 target)
    {
        // Brings the target to this character's height, so the turn is only around the vertical
        // axis.
        target.y = TM.position.y;
        TM.LookAt(target);
    }

    /// <summary>
    /// Non-positive durations are ignored; a new shake replaces the range and time of one in
    /// progress.
    /// </summary>
    public void Shake(Vector3 range, float duration, bool realtime)
    {
        if (duration <= 0.0f)
            return;

        _ShakeRange = range;
        _ShakeTime = duration;

        _IsShakeRealTime = realtime;
    }

    /// <summary>
    /// Counts the shake down and, while time remains, moves the root bone by a random offset within
    /// ±range on each axis. Realtime mode subtracts the fixed-step setting each frame, which
    /// timeScale does not change; otherwise scaled deltaTime is used. A 0.3 s shake at 0.1 s per
    /// frame applies offsets on two frames and ends on the third.
    /// </summary>
    private void UpdateShaking()
    {
        if (GameManager.paused || this.paused || !isShaking)
            return;

        float deltaTime = _IsShakeRealTime ? Time.fixedDeltaTime : Time.deltaTime;
        _ShakeTime = Mathf.Max(0.0f, _ShakeTime.Value - deltaTime);

        if (_ShakeTime.Value == 0.0f)
        {
            _ShakeTime = null;
            return;
        }

        if (_RootBone != null)
        {
            _RootBone.position += new Vector3(
                UnityEngine.Random.Range(-_ShakeRange.x, _ShakeRange.x),
                UnityEngine.Random.Range(-_ShakeRange.y, _ShakeRange.y),
                UnityEngine.Random.Range(-_ShakeRange.z, _ShakeRange.z));
        }
    }

    /// <summary>
    /// Round tick, skipped while paused. Otherwise it updates state time, then components, then
    /// rollups, then the attack deadlines and the replay check, in that order.
    /// </summary>
    public void UpdateRoundTime()
    {
        if (paused)
            return;

        UpdateStateTimeInfo();

        for (int i = 0; i < components.Count; ++i)
        {
            components[i].Update();
        }

        UpdateRollupData();
        UpdateAttackState();

        // replay
        UpdateReplayState();
    }

    protected void ResetRollup(RollupEnum flag)
    {
        this._rollupFlag[(int)flag] = false;
        this._rollupTargetData[(int)flag] = 0.0f;
    }
    /// <summary>
    /// Each call adds fixedDeltaTime × 50 × target / 2 toward a target, or nothing while the game
    /// is paused. With fixedDeltaTime 0.02, DP 10, HP 100 and a DP target of 60, DP goes to 40 and
    /// then 70; 70 passes the target, so DP is set back to exactly 60, the rollup ends and a replay
    /// sync is recorded.
    /// </summary>
    protected void UpdateRollupData()
    {
        float increaseValue = 0.0f;

        if (!GameManager.paused)
        {
            increaseValue = Time.fixedDeltaTime * 50.0f;
        }

        if (this._rollupFlag[(int)RollupEnum.HP] && this._rollupTargetData[(int)RollupEnum.HP] > 0.0f)
        {
            float newValue = increaseValue * (this._rollupTargetData[(int)RollupEnum.HP] / 2.0f);
            this.ProcRecovery(newValue, 0.0f);

            // HP also finishes once it reaches maxHP, and is then set to the target clamped to
            // maxHP.
            if (this._rollupTargetData[(int)RollupEnum.HP] <= this.curHP || this.curHP >= this.maxHP)
            {
                this.curHP = Mathf.Clamp(this._rollupTargetData[(int)RollupEnum.HP], 0.0f, this.maxHP);
                ResetRollup(RollupEnum.HP);
                MonoSingleton<NewReplayManager>.instance.Record(new Champion.NewReplay.NewReplayEventSyncHPDP(GameTime.totalTime, GameManager.IsPlayer(this), this.curHP, this.curDP));
            }
        }

        if (this._rollupFlag[(int)RollupEnum.DP] && this._rollupTargetData[(int)RollupEnum.DP] > 0.0f)
        {
            float newValue = increaseValue * (this._rollupTargetData[(int)RollupEnum.DP] / 2.0f);
            this.ProcRecovery(0.0f, newValue);

            if (this._rollupTargetData[(int)RollupEnum.DP] <= this.curDP)
            {
                this.curDP = Mathf.Clamp(this._rollupTargetData[(int)RollupEnum.DP], 0.0f, this.maxHP);
                ResetRollup(RollupEnum.DP);
                MonoSingleton<NewReplayManager>.instance.Record(new Champion.NewReplay.NewReplayEventSyncHPDP(GameTime.totalTime, GameManager.IsPlayer(this), this.curHP, this.curDP));
            }
        }

        if (this._rollupFlag[(int)RollupEnum.RAGE] && this._rollupTargetData[(int)RollupEnum.RAGE] > 0.0f)
        {
            float newValue = increaseValue * (this._rollupTargetData[(int)RollupEnum.RAGE] / 2.0f);
            ProcRageGauge(newValue, true);

            // Rage stops only once the gauge is full and rage is active.
            if (_rageSystem.gauge >= 1.0f && _rageSystem.isRage)
            {
                ResetRollup(RollupEnum.RAGE);
            }
        }
    }

    public void ClinchEnable()
    {
        this.clinchSystem.ClinchEnable();
    }

    public void ApplyActiveSkillClinch(bool isActive)
    {
        this.clinchSystem.ApplyActiveSkillClinch(isActive);
    }

    public void ClinchStop()
    {
        this.clinchSystem.Stop();
    }

    /// <summary>
    /// Only works through AnimationHelper. Records the speed change for replay and, when the clip
    /// is the current one, also records its current time so playback stays aligned.
    /// </summary>
    public void SetAnimSpeed(string name, float speed)
    {
        if (animationHelper != null)
        {
            animationHelper.SetSpeed(name, speed);

            MonoSingleton<NewReplayManager>.instance.Record(new Champion.NewReplay.NewReplayEventResetAnimationSpeed(GameTime.totalTime, GameManager.IsPlayer(this), name, speed));

            if (animationHelper.current == name)
                MonoSingleton<NewReplayManager>.instance.Record(new Champion.NewReplay.NewReplayEventSyncAnimation(GameTime.totalTime, GameManager.IsPlayer(this), animationHelper.animTime));
        }
    }
    /// <summary>
    /// Sleeping puts the rigidbody to sleep and disables the collider; waking reverses both.
    /// Missing components are skipped.
    /// </summary>
    public void SleepBoxer(bool sleep)
    {
        Rigidbody _rigidbody = GetComponent<Rigidbody>();
        if (_rigidbody != null)
        {
            if (sleep)
            {
                _rigidbody.Sleep();
            }
            else
            {
                _rigidbody.WakeUp();
            }
        }
        Collider boxCollider = GetComponent<Collider>();
        if (boxCollider != null)
        {
            boxCollider.enabled = !sleep;
        }
    }


    #region Callback - Do not call heavyweight function
    /// <summary>
    /// Does nothing without a pending hit end. Without force and with nothing queued, it only marks
    /// doHitCancel, which Command turns into a real cancel once a command is queued. Otherwise the
    /// hit end moves to now, and the next UpdateAttackState ends the hit phase.
    /// </summary>
    public void HitCancel(bool force = false)
    {
        if (!_hitEndTime.HasValue)
            return;

        if (!force && !hasCommands)
        {
            doHitCancel = true;
            return;
        }

        hitEndTime = Time.time;
        doHitCancel = false;
    }

    public void PlayDummyAnimation()
    {
        if (animationHelper != null)
        {
            animationHelper.Play("Idle");
        }
    }
    /// <summary>
    /// Lowers HP before DP so the DP clamp uses the new HP, then notifies the current UI panel and
    /// records both values for replay.
    /// </summary>
    public void ProcDamage(float damageHP, float damageDP)
    {
        curHP -= damageHP;
        curDP -= damageDP;

        MonoSingleton<UIPanelManager>.instance.BroadcastToCurPanel("OnBoxerDamage", this);
        MonoSingleton<NewReplayManager>.instance.Record(new Champion.NewReplay.NewReplayEventSyncHPDP(GameTime.totalTime, GameManager.IsPlayer(this), this.curHP, this.curDP));
    }

    public void OnProcDownAnimation()
    {
        if (this._downRecoverySystem != null)
        {
            this._downRecoverySystem.ProcRecovery();
        }
    }

    public void SetRecoveryRollup(bool isIncrease)
    {
        if (this._downRecoverySystem != null)
        {
            this._downRecoverySystem.SetRecoveryRollup(isIncrease);
        }
    }

    /// <summary>
    /// Zero amounts are skipped; the UI recovery broadcast is sent only when DP changed.
    /// </summary>
    public void ProcRecovery(float hp, float dp)
    {
        if (hp != 0.0f)
            curHP += hp;

        if (dp != 0.0f)
            curDP += dp;


        if (dp != 0.0f)
            MonoSingleton<UIPanelManager>.instance.BroadcastToCurPanel("OnBoxerRecovery", this);
    }

    public void ProcRageGauge(float value, bool isAddForce = false)
    {
        if (_rageSystem != null)
        {
            _rageSystem.AddRageGauge(value, isAddForce);
        }

        return;
    }

    public void ProcForceGauge(float value)
    {
        if (_rageSystem != null)
        {
            _rageSystem.ForceRageGauge(value);
        }

        return;
    }


    public bool ShouldGroggyOnDamage(AttackType attack)
    {
        return this.groggyStateSystem != null && this.groggyStateSystem.ShouldGroggyOnDamage(attack);
    }

    /// <summary>
    /// Takes the status system's idle animation as the default idle, which is ignored if the clip
    /// is missing. When already idle, it restarts idle so the change shows now.
    /// </summary>
    protected void OnStatusChange()
    {
        this.defaultIdleAnimName = this.statusSystem.idleAnimName;

        if (this.CheckState(BoxerState.Idle))
            this.Idle();
    }

    /** SkillSystem 에서 장착된 스킬중 우선순위에 맞는 스킬매칭하여 idle애니메이션(탄성동작)을 설정*/
    public void ApplyStance()
    {
        //스킬 시스템에서 우선순위에 맞는 스킬을 장착한다.
        string anim = null;

        // Uses the idle animation tied to the stance skill. When there is no stance skill or no
        // animation data, null is passed on.
        BaseSkillItem item = this.skillSystem.stanceSkill;

        if (item != null)
        {
            SkillIdleAnimationData skillIdleAnimData = BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.GetIdleAnimationData(item.Skill_ID);
            if (skillIdleAnimData != null)
            {
                anim = skillIdleAnimData.Idle_Animation;
            }
        }

        this.ApplyStance(anim);
    }

    public void ApplyStance(string animName)
    {
        this.statusSystem.ApplyAnim(animName);
        this.OnStatusChange();
    }

    public void ApplyStatus(int id, string animName, string effectName)
    {
        this.statusSystem.Apply(id, animName, effectName);
        this.OnStatusChange();
    }

    public void ResetStance()
    {
        this.ApplyStance(null);
    }

    public void ResetStatus(int id)
    {
        this.statusSystem.Reset(id);
        this.OnStatusChange();
    }

    public void PlayEffectStatus(int id, bool play)
    {
        this.statusSystem.PlayEffect(id, play);
    }


    /// <summary>
    /// Cached on first access. Unity's bool conversion also treats a destroyed component as
    /// missing, in which case it is looked up again.
    /// </summary>
    public AnimationHelper animationHelper
    {
        get
        {
            if (!_animationHelper)
            {
                _animationHelper = GetComponent<AnimationHelper>();
            }
            return _animationHelper;
        }
    }

    /// <summary>
    /// Tells the AI that the idle clip ended, but only during play.
    /// </summary>
    public void OnIdleAnimEnd()
    {
        if (GameManager.playing)
            AiManager.OnIdle(this);

        return;
    }

    /// <summary>
    /// Re-issues the Invokes saved by Pause with their remaining delays, then shifts each pending
    /// deadline by the time spent paused: paused at 10.0 and resumed at 12.5, a hit begin at 10.2
    /// moves to 12.7. Does nothing when not paused.
    /// </summary>
    public void Resume()
    {
        if (!this.paused)
            return;

        paused = false;

        foreach (var item in postponedInvokes)
        {
            this.Invoke(item.Key, item.Value);
        }

        postponedInvokes.Clear();

        float time = Time.time - this.pausedTime;
        if (time > 0.0f)
        {
            if (_hitBeginTime.HasValue)
                hitBeginTime += time;

            if (_hitEndTime.HasValue)
                hitEndTime += time;

            if (_attackEndTime.HasValue)
                attackEndTime += time;
        }

        if (animationHelper != null)
            animationHelper.Resume();
    }

    /// <summary>
    /// Saves the remaining delay of five known Invoke targets, then cancels all Invokes, pauses the
    /// animation and records the pause time for Resume.
    /// </summary>
    public void Pause()
    {
        if (paused)
            return;

        paused = true;

        string[] invokables = new string[] { "OnClinchTryBegin", "OnClinchTryHit", "OnClinchEnd", "OnClinchPush", "TryNextCommand" };
        // The clinch hit target is measured up to hitBeginTime, while the others are saved with no
        // delay. With the hit begin at 10.4 and now at 10.1, OnClinchTryHit runs 0.3 s after
        // Resume.
        float[] invokeTimes = new float[] { Time.time, hitBeginTime, Time.time, Time.time, Time.time };

        for (int i = 0; i < invokables.Length; ++i)
        {
            if (!IsInvoking(invokables[i]))
                continue;

            postponedInvokes[invokables[i]] = Mathf.Max(0.0f, invokeTimes[i] - Time.time);
        }

        CancelInvoke();

        AnimationHelper animHelper = GetComponent<AnimationHelper>();
        if (animHelper != null)
        {
            animHelper.Pause();
        }

        this.pausedTime = Time.time;
    }

    /// <summary>
    /// Drops queued commands and forgets the last command. An attack past its Begin phase is left
    /// to finish on its own deadlines; otherwise the character idles and every component is
    /// stopped.
    /// </summary>
    public void Stop()
    {
        _lastCommand = CommandID.Invalid;

        ClearQueuedCommands();
        if (CheckState(BoxerState.Attack) && attackState != AttackState.Begin)
            return;

        ExecuteCommand(CommandID.Idle);

        this.components.ForEach(p => p.Stop());
        return;
    }

    #region Script Event
    public void ClearQueuedCommands()
    {
        this.queueCommands.Clear();
    }

    /** script event */
    public virtual void ClinchMiss()
    {
        // Only acts during a clinch attempt; it sends "miss" and halts movement.
        if (!CheckState(BoxerState.ClinchTry))
            return;

        SendFsmEvent("miss");
        Expression(ExpressionType.Embarrass, GetExpressionDuration());

        if (wanderSystem != null)
        {
            wanderSystem.Stop();
        }
    }

    /** script event */
    public virtual void Blocking(AttackResult result)
    {
        // A perfect block uses a clip named after the hitter's animation if one exists: a hitter
        // playing "Jab_L" gives "Blocking_Jab_L". Every other case plays "Blocking".
        string anim = "Blocking";
        if (result.type == AttackResultType.PerfectBlock)
        {
            string perfectBlockingAnimation = string.Format("Blocking_{0}", result.hitter.curAnimName);
            if (IsAnimExists(perfectBlockingAnimation))
                anim = perfectBlockingAnimation;
        }

        animName = anim;
        SendFsmEvent("block");
    }

    /** script event */
    public virtual void BlockBroken()
    {
        // Plays the block-broken clip and tells the AI.
        animName = "Block_Broken";
        SendFsmEvent("broken");

        Expression(ExpressionType.Embarrass, GetExpressionDuration());

        AiManager.OnBlockBroken(this);
    }

    public void Expression(ExpressionType type, float duration = 0.0f)
    {
    }

    public void ResetExpression()
    {
    }

    /// <summary>
    /// Schedules Idle for when the current clip ends: length 1.0, time 0.4 and speed 2 give 0.3 s.
    /// Without a playing state, or with speed 0, the delay is 0. A downed character is left alone.
    /// </summary>
    public void IdleSafely()
    {
        if (isDown)
            return;

        float time = 0.0f;
        AnimationState state = GetComponent<Animation>()[this.curAnimName];
        if (state != null && state.speed != 0.0f)
            time = (state.length - state.time) / state.speed;

        base.Invoke("Idle", time);
    }

    /// <summary>
    /// Looks for a follow-up idle named after the current clip, such as "Hook_L_Idle" after
    /// "Hook_L"; Idle(string) falls back to the default idle when it does not exist.
    /// </summary>
    public virtual void Idle()
    {
        string anim = string.Format("{0}_Idle", curAnimName);
        Idle(anim);
    }


    /// <summary>
    /// 장비 초기화면 프리뷰를 위한 설정 함수
    /// </summary>
    public virtual void Preview(string anim, SideType side)
    {
        Idle(anim);
        _curSide = side;
    }


    public virtual void Preview(SideType side)
    {
        Idle();
        _curSide = side;
    }


    /// <summary>
    /// Ignored during a clinch. When coming from another state, the AI is told of the block end
    /// (when leaving Block) and of the return to idle. The evade blend flags are cleared, and
    /// lastCommand and commandTime change only when the last command was not already Idle.
    /// </summary>
    public virtual void Idle(string anim)
    {
        if (isClinching)
            return;

        if (!CheckState(BoxerState.Idle))
        {
            if (CheckState(BoxerState.Block))
                AiManager.OnBlockEnd(this);

            AiManager.OnIdle(this);
        }

        if (!IsAnimExists(anim))
            anim = defaultIdleAnimName;

        animName = anim;

        SendFsmEvent("idle");


        // Reset all blending flags.
        _isSuccessEvade = false;
        _isWhileAvoidingAttack = false;

        if (lastCommand != CommandID.Idle)
        {
            lastCommand = CommandID.Idle;
            UpdateCommandTime();
        }
    }

    /// <summary>
    /// Only from the Idle state while the default idle clip is playing; ForceProvoke skips this
    /// check.
    /// </summary>
    public virtual void Provoke()
    {
        if (!CheckState(BoxerState.Idle) || curAnimName != defaultIdleAnimName)
            return;

        Idle(provokeAnimNames);
    }

    public void ForceProvoke()
    {
        Idle(provokeAnimNames);
    }

    public virtual void Gesture()
    {
        Idle(gestureAnimNames);
    }

    public virtual void PromoterGesture()
    {
        Idle(promoterAnimNames);
    }

    public void Idle(List<string> animNames)
    {
        if (animNames == null || animNames.Count == 0)
            return;

        int index = UnityEngine.Random.Range(0, animNames.Count);
        string idle = animNames[index];
        Idle(idle);
    }

    /// <summary>
    /// Tries, in order: the hitter's attack's own hit clip, "Hit_" plus the hitter's animation,
    /// that name with its direction removed by GameManager.RemoveDirectionFromTypeName, and finally
    /// "Hit_Jab".
    /// </summary>
    protected string GetHitAnimName(Character hitter)
    {
        string anim = (hitter != null && hitter.curAttack != null ? hitter.curAttack.hitAnimName : string.Empty);
        if (IsAnimExists(anim))
            return anim;

        anim = string.Format("Hit_{0}", hitter.curAnimName);
        if (IsAnimExists(anim))
            return anim;

        anim = GameManager.RemoveDirectionFromTypeName(anim);
        if (IsAnimExists(anim))
            return anim;

        return "Hit_Jab";
    }
    #endregion

    #region Animation Event
    ///<summary>
    /// 피격
    /// </summary>
    public virtual void GetHit(Character hitter, bool useHitMove = true)
    {
        string anim = GetHitAnimName(hitter);

        // Being hit while attacking cancels the attack. The coroutine is started first, so it
        // still sees the Attack state and the Begin phase.
        if (curAttack != null)
        {
            StartCoroutine(SetIsHitBeforeMyHitBegin());

            ResetAttackState();
        }

        // Stretches the hit clip to the hitter's hit-begin delay: a 0.6 s clip and a 0.3 s delay
        // give speed 2. Without the clip or a positive delay, the hitter's attack speed is used.
        float hitBeginTime = hitter.hitBeginDelay;
        AnimationClip anim2 = GetComponent<Animation>().GetClip(anim);
        if (anim2 != null && hitBeginTime > 0.0f)
        {
            animSpeed = anim2.length / hitBeginTime;
        }
        else
        {
            animSpeed = hitter.attackSpeed;
        }

        this.animName = anim;
        this.SetAnimSpeed(animName, animSpeed);

        // Queued player input is dropped so that TryNextCommand does not run it after the hit
        // reaction.
        if (GameManager.IsPlayer(this))
        {
            ClearQueuedCommands();
        }

        Expression(ExpressionType.Cry, GetExpressionDuration());

        SendFsmEvent("hit");

        if (useHitMove)
            MonoSingleton<GameManager>.instance.HitMove(this);
    }
    /// <summary>
    /// Afterwards retimes the hit clip to last duration seconds: a 0.6 s clip over 1.2 s plays at
    /// speed 0.5.
    /// </summary>
    public virtual void GetHit(Character hitter, bool useHitMove, float duration)
    {
        GetHit(hitter, useHitMove);
        if (duration > 0.0f)
        {
            AnimationClip currentAnim = GetComponent<Animation>().GetClip(animName);
            if (currentAnim != null)
            {
                animSpeed = currentAnim.length / duration;
                SetAnimSpeed(animName, animSpeed);
            }
        }
    }

    /// <summary>
    /// 팔만 맞았을때 살짝 뒤로 물러나게 하는 함수
    /// </summary>
    public void HitMove(bool isHitter)
    {
        if (this.wanderSystem != null)
            wanderSystem.HitMove(isHitter);
    }

    /** Self Hit 이펙트 처리 */
    public virtual void GetDamage(Character hitter)
    {
        // Sets the same one-frame flag and expression as GetHit, without the hit animation or the
        // FSM event.
        StartCoroutine(SetIsHitBeforeMyHitBegin());
        Expression(ExpressionType.Cry, GetExpressionDuration());
    }

    /// <summary>
    /// 그로기
    /// </summary>
    public virtual void Groggy()
    {
        // Skipped under super armor, when already groggy, or while the groggy cooldown has not
        // completed. Without a skill system, CheckCompletedSkillCooltime returns false, so groggy
        // never starts here.
        if (this.isSuperArmor || this.isGroggy || !this.CheckCompletedSkillCooltime(SkillPrioritiesType.Groggy))
        {
            return;
        }

        // Replays and tutorial practice mode never start groggy from this method.
        if (MonoSingleton<GameManager>.instance.isReplayMatch)
            return;

        if (TutorialManager.Use && MonoSingleton<TutorialManager>.instance.isTutorial
            && MonoSingleton<GameManager>.available && GameManager.practiceMode)
        {
            return;
        }

        if (this.groggyStateSystem != null)
        {
            this.groggyStateSystem.ExcuteGroggy();
        }

        // When already in Hit, only the groggy state is applied and the animation is not started.
        if (!this.CheckState(BoxerState.Hit))
        {
            this.GroggyAnimation();
        }

        if (GameManager.IsPlayer(this))
        {
            this.ClearQueuedCommands();
        }
    }

    protected virtual void GroggyAnimation()
    {
        this.animName = "Groggy";
        this.SendFsmEvent("groggy");
    }

    /// <summary>
    /// Applies the groggy system state directly, without the cooldown and replay checks in Groggy,
    /// and marks it unrecoverable until GroggyStop. When not in Hit, Groggy() is still called,
    /// subject to its own checks.
    /// </summary>
    public void GroggyForce()
    {
        this.groggyRecoverable = false;

        if (this.groggyStateSystem != null)
        {
            this.groggyStateSystem.ExcuteGroggy();
        }

        if (!this.CheckState(BoxerState.Hit))
        {
            this.Groggy();
        }

        if (GameManager.IsPlayer(this))
        {
            this.ClearQueuedCommands();
        }
    }

    ///<summary>
    /// 그로기 재 실행 
    /// </summary>
    public void GroggyResume()
    {
        // Calls Groggy again only while the groggy state is still set.
        if (this.isGroggy == false)
            return;

        this.Groggy();
    }

    /// <summary>
    /// Makes groggy recoverable again and resets the groggy system.
    /// </summary>
    public void GroggyStop()
    {
        this.groggyRecoverable = true;

        if (groggyStateSystem != null)
        {
            this.groggyStateSystem.Reset();
        }
    }

    public void GroggyEffectHide()
    {
        if (groggyStateSystem != null)
        {
            groggyStateSystem.GroggyEffect(false);
        }
    }

    /// <summary>
    /// 그로기 해제
    /// </summary>
    public void RecoveryGroggy()
    {
        // Blocked while groggyRecoverable is false.
        if (this.groggyRecoverable == false)
        {
            return;
        }

        if (this.groggyStateSystem != null)
        {
            this.groggyStateSystem.GroggyRecovery();            
        }
    }

    /// <summary>
    /// Ends any attack, clears player input and starts the clinch movement. It then picks the
    /// clinching clip by role before activating the clinch system and sending "clinch".
    /// </summary>
    public void Clinching(bool hitter)
    {
        if (clinchSystem == null)
            return;

        ResetAttackState();

        // 클린치 성공 후 커맨드를 수행하여 먼저 빠져나가는 경우 재공격이 불가능한 문제
        if (GameManager.IsPlayer(this))
        {
            ClearQueuedCommands();
        }

        if (this.wanderSystem != null)
        {
            wanderSystem.StartClinchMove();
        }

        this.animName = ClinchSystem.GetClinchingAnimName(hitter);
        clinchSystem.Activate(hitter);
        SendFsmEvent("clinch");
    }

    public void CheckAttackResultToClinch(AttackResult result)
    {
        clinchSystem.OnAttackResult(result);
    }

    public void RecoveryClinch()
    {
        if (clinchSystem == null)
            return;

        clinchSystem.Recovery();
    }

    public void RecoveryDown(string anim)
    {
        animName = anim;
        SendFsmEvent("recover");
    }


    /// <summary>
    /// 일어나기
    /// </summary>
    public void StandUp(bool vipExecute)
    {
        // Sends "recover" only when not already in Recovery, then notifies skills and starts the
        // recovery rollup.
        isMegaPunchDown = false;
        if (!this.CheckState(BoxerState.Recovery))
        {
            SendFsmEvent("recover");
        }

        skillSystem.OnDownRecoveryComplete(vipExecute);

        SetRecoveryRollup(true);

        animName = customAnimations.Get(BoxerState.Recovery);

        if (string.IsNullOrEmpty(animName))
            animName = "Recover";

        // Outside the VIP path, the FSM replay pause flag is set before "standup", and a replay
        // pause event is recorded after it.
        if (!vipExecute)
        {
            PlayMakerUtils.SetVariable(this.fsm, "newReplayAnimPause", true);
        }

        SendFsmEvent("standup");

        // :::: NEW REPLAY :::
        if (!vipExecute)
            MonoSingleton<NewReplayManager>.instance.Record(new Champion.NewReplay.NewReplayEventPause(GameTime.totalTime));
    }


    /// <summary>
    /// 쓰러짐(KO)
    /// </summary>
    public void Down(MegaPunchAttribute megapunch)
    {
        // A null mega punch is ignored. If paused, the pause flag and the postponed Invokes are
        // cleared directly, without Resume shifting any deadlines.
        if (megapunch == null)
            return;

        if (paused)
        {
            postponedInvokes.Clear();
            paused = false;
        }

        isMegaPunchDown = true;

        // Falls back to the generic Down() when the mega punch's own down clip is missing.
        if (!this.IsAnimExists(megapunch.downAnimName))
        {
            Down();
            return;
        }

        Down(megapunch.downAnimName, megapunch.downSideType, megapunch.downAttackType, false);
    }

    public void Down()
    {
        // Builds the down clip from the opponent's current or last attack; when there is none, the
        // defaults are an empty name, Left and Jab.
        string downAnimName = string.Empty;
        SideType downSide = SideType.Left;
        AttackType downAttack = AttackType.Jab;

        Character opponent = GameManager.GetOpponent(this);

        if (opponent != null)
        {
            AttackAttribute attack = opponent.curAttack ?? opponent.prevAttack;

            if (attack != null)
            {
                downAnimName = attack.downAnimName;
                downSide = attack.side;
                downAttack = attack.type;
            }
        }

        // When that clip is missing, tries names built from the opponent's animation, attack type
        // and side: an opponent playing "Hook_R" with a Hook gives "Down_Hook_R", "Down_Hook_R"
        // and then "Down_R". Any side other than Left becomes "R".
        if (!IsAnimExists(downAnimName))
        {
            string[] tryAnimName = new string[] {
				string.Format("Down_{0}", opponent.curAnimName),
				string.Format("Down_{0}_{1}", downAttack.ToString(), ( opponent.curSide == SideType.Left ? "L": "R" ) ),
				string.Format("Down_{0}", ( opponent.curSide == SideType.Left ? "L": "R" ) )
			};

            foreach (string name in tryAnimName)
            {
                if (IsAnimExists(name))
                {
                    downAnimName = name;
                    break;
                }
            }
        }

        Down(downAnimName, downSide, downAttack, false);
    }

    /** PlayerInputDown */
    public void ImmediatelyDown(string downAnimName, SideType downSide, AttackType downAttack)
    {
        Down(downAnimName, downSide, downAttack, true);
    }

    private void Down(string downAnimName, SideType downSide, AttackType downAttack, bool immediately)
    {
        // An immediate down sends "recover" rather than "down", applies the recovery system's
        // immediate-down effect and leaves the replay pause flag unset.
        string stateEvent = immediately ? "recover" : "down";

        if (IsAnimExists(downAnimName))
        {
            animName = downAnimName;
        }
        // convert side
        else
        {
            // Fallback clip by side: any side other than Left uses "Down_R".
            animName = downSide == SideType.Left ? "Down_L" : "Down_R";
        }

        if (this._downRecoverySystem != null)
        {
            this._downRecoverySystem.Init(animName, downSide, downAttack);

            if (immediately)
            {
                this._downRecoverySystem.ApplyImmediatelyDownEffect();
            }
        }

        if (!immediately)
        {
            PlayMakerUtils.SetVariable(this.fsm, "newReplayAnimPause", true);
        }

        SendFsmEvent(stateEvent);

        Expression(ExpressionType.Cry);
        ResetAttackState();
    }
    #endregion

    /// <summary>
    /// Only acts while down.
    /// </summary>
    public void ApplyForceDownRecovery(bool isFullRecovery = false)
    {
        if (isDown == false) return;

        _downRecoverySystem.ApplyForceDownRecovery(isFullRecovery);
    }

    /// <summary>
    /// 그로기와 같은 강제된 히트가 다운, 블록브레이크 직전에 들어온 경우 커맨드 캔슬로 처리해야 함, 
    /// 캔슬 플래그
    /// </summary>
    public bool isGroggyHitCancel
    {
        // CheckExecutableAttack consumes this flag: reading true lets the attack through and
        // clears it. Reads false without a groggy system.
        get
        {
            if (this.groggyStateSystem != null)
                return this.groggyStateSystem.isGroggyHitCancel;
            else
                return false;
        }
        set
        {
            this.groggyStateSystem.isGroggyHitCancel = value;
        }
    }

    #endregion
    #endregion

    #region Animation Events
    /// <summary>
    /// Notifies the sequence manager if present, then sound and components, before marking the
    /// evade End.
    /// </summary>
    private void OnEvadeEnd()
    {
        if (MonoSingleton<SequenceManager>.available)
        {
            MonoSingleton<SequenceManager>.instance.OnEvadeEnd();
        }

        SoundManager.OnEvadeEnd();

        for (int index = 0; index < components.Count; ++index)
        {
            components[index].OnEvadeEnd();
        }

        evadeState = EvadeState.End;
    }
    #endregion


    #region Command Process
    /// <summary>
    /// Signatures for the per-command check table and the dispatch table.
    /// </summary>
    protected delegate bool CheckExecutablFunc(CommandID command);
    protected delegate void CommandExecuteFunc(CommandID command, string param);

    #region CheckExecutableFunc
    /// <summary>
    /// Filled once. Idle has no check, so it passes whenever the general CheckExecutable conditions
    /// allow.
    /// </summary>
    private void InitCheckExecutableFuncs()
    {
        if (_executableFuncs.Count > 0)
            return;

        _executableFuncs.Add(CommandID.Evade_L, CheckExecutableEvade);
        _executableFuncs.Add(CommandID.Evade_R, CheckExecutableEvade);

        _executableFuncs.Add(CommandID.Jab_L, CheckExecutableAttack);
        _executableFuncs.Add(CommandID.Jab_R, CheckExecutableAttack);
        _executableFuncs.Add(CommandID.Hook_L, CheckExecutableAttack);
        _executableFuncs.Add(CommandID.Hook_R, CheckExecutableAttack);
        _executableFuncs.Add(CommandID.Uppercut_L, CheckExecutableAttack);
        _executableFuncs.Add(CommandID.Uppercut_R, CheckExecutableAttack);
        _executableFuncs.Add(CommandID.CustomAttack, CheckExecutableCustomAttack);

        _executableFuncs.Add(CommandID.Clinch, CheckExecutableClinch);
        _executableFuncs.Add(CommandID.Block, CheckExecutableBlock);
        _executableFuncs.Add(CommandID.MegaPunch, CheckExecutableMegaPunch);
    }
    /// <summary>
    /// Replays always allow a clinch; otherwise the clinch system must be enabled.
    /// </summary>
    protected bool CheckExecutableClinch(CommandID command)
    {
        if (MonoSingleton<GameManager>.instance.isReplayMatch)
            return true;

        return clinchSystem.enabled;
    }
    protected bool CheckExecutableEvade(CommandID cmd)
    {
        if (isHitDelayNow)
            return false;

        // During an evade's Begin phase, only a different evade command is allowed, and only with
        // the feint ability: Evade_L then Evade_R passes, Evade_L twice does not.
        if (CheckState(BoxerState.Evade) && evadeState == EvadeState.Begin)
        {
            return lastCommand != cmd && hasFeiting;
        }

        return true;
    }
    protected bool CheckExecutableAttack(CommandID cmd)
    {
        // A pending groggy hit cancel lets the attack through before all other checks and is
        // consumed.
        if (isGroggyHitCancel)
        {
            isGroggyHitCancel = false;
            return true;
        }

        if (isHitDelayNow)
            return false;

        if (CheckState(BoxerState.Attack))
        {
            switch (attackState)
            {
                case AttackState.Begin:
                case AttackState.Hit:
                    return false;

                // After the hit, a further attack must count as a combo; outside the Attack state,
                // attacks are allowed.
                case AttackState.End:
                    return IsComboCommand(cmd);
            }
        }

        return true;
    }
    /// <summary>
    /// Like the attack check, except that the End phase allows any custom attack without the combo
    /// test and no groggy cancel is read.
    /// </summary>
    protected bool CheckExecutableCustomAttack(CommandID command)
    {
        if (isHitDelayNow)
            return false;

        if (CheckState(BoxerState.Attack))
        {
            switch (attackState)
            {
                case AttackState.Begin:
                case AttackState.Hit:
                    return false;
            }
        }

        return true;
    }
    protected bool CheckExecutableBlock(CommandID cmd)
    {
        if (isHitDelayNow)
            return false;

        if (CheckState(BoxerState.Attack))
        {
            switch (attackState)
            {
                // A block can cancel the start of the character's own attack only with quick
                // block; the End phase allows it.
                case AttackState.Begin:
                    return hasQuickBlock;

                case AttackState.Hit:
                    return false;
            }
        }

        return true;
    }
    /// <summary>
    /// Mega punch needs rage and a mega punch skill. It is refused while one plays, during a
    /// clinch, when groggy, and in Hit or BlockBroken.
    /// </summary>
    protected bool CheckExecutableMegaPunch(CommandID cmd)
    {
        if (this.isPlayingMegaPunch ||
            this.isClinching ||
            this.isGroggy ||
            this.CheckState(BoxerState.Hit) ||
            this.CheckState(BoxerState.BlockBroken))
            return false;

        return canUseMegaPunch;
    }
    #endregion

    #region CommandExecuteFunc
    /// <summary>
    /// Filled once. A CommandID reaching ExecuteCommand without an entry only resets the attack
    /// state and updates lastCommand.
    /// </summary>
    private void InitCommandExecuteFuncs()
    {
        if (_commandFuncs.Count > 0)
            return;

        _commandFuncs.Add(CommandID.Jab_L, ExecuteCommandAttack);
        _commandFuncs.Add(CommandID.Jab_R, ExecuteCommandAttack);
        _commandFuncs.Add(CommandID.Hook_L, ExecuteCommandAttack);
        _commandFuncs.Add(CommandID.Hook_R, ExecuteCommandAttack);
        _commandFuncs.Add(CommandID.Uppercut_L, ExecuteCommandAttack);
        _commandFuncs.Add(CommandID.Uppercut_R, ExecuteCommandAttack);
        _commandFuncs.Add(CommandID.CustomAttack, ExecuteCommandCustomAttack);

        _commandFuncs.Add(CommandID.Evade_L, ExecuteCommandEvade);
        _commandFuncs.Add(CommandID.Evade_R, ExecuteCommandEvade);

        _commandFuncs.Add(CommandID.Clinch, ExecuteCommandClinch);
        _commandFuncs.Add(CommandID.Block, ExecuteCommandBlock);

        _commandFuncs.Add(CommandID.Idle, ExecuteCommandIdle);
        _commandFuncs.Add(CommandID.MegaPunch, ExecuteCommandMegaPunch);
    }
    #endregion

    /// <summary>
    /// Decides whether a follow-up attack counts as a combo. Every command counts while forced
    /// after a block break, until the next Attack; a mega punch never counts; against a groggy
    /// opponent any command counts. Otherwise it must differ from lastCommand: Jab_L then Jab_R is
    /// a combo, Jab_L twice is not.
    /// </summary>
    public bool IsComboCommand(CommandID command)
    {
        if (_forceCombo)
            return true;

        if (command == CommandID.MegaPunch)
            return false;

        Character enemy = GameManager.GetOpponent(this);
        if (enemy != null && enemy.isGroggy)
            return true;

        return lastCommand != command;
    }

    /// <summary>
    /// Scans the queue for the command; returns false when the queue is empty.
    /// </summary>
    public bool CheckQueueCommand(CommandID id)
    {
        if (queueCommands.Count <= 0) return false;
        foreach (var cmdData in queueCommands)
        {
            if (cmdData.command == id)
                return true;
        }

        return false;
    }

    /** 미션, 버프에 의해 무시되는 커맨드 체크 함수 */
    private bool CheckIgnoreCommand(CommandID cmd)
    {
        // Nothing is ignored outside a running round.
        if (!GameManager.rounding)
            return false;

        // For the player in an NPC mission, the punch kind named by the mission type is ignored: a
        // MISSION_JAB drops both jab commands.
        if (GameManager.IsPlayer(this) && MonoSingleton<Npc>.instance.selectedMission != null)
        {
            NpcMissionType missionType = MonoSingleton<Npc>.instance.selectedMission.MissionType;
            if (missionType == NpcMissionType.MISSION_JAB)
            {
                if (cmd == CommandID.Jab_L || cmd == CommandID.Jab_R)
                    return true;
            }

            if (missionType == NpcMissionType.MISSION_HOOK)
            {
                if (cmd == CommandID.Hook_L || cmd == CommandID.Hook_R)
                    return true;
            }

            if (missionType == NpcMissionType.MISSION_UPPERCUT)
            {
                if (cmd == CommandID.Uppercut_L || cmd == CommandID.Uppercut_R)
                    return true;
            }


        }

        bool isActiveBanEvade = CheckBuffActivated(SkillAbilityType.BAN_EVADE) || CheckBuffActivated(SkillAbilityType.BAN_ACTION);
        if (isActiveBanEvade)
        {
            if (cmd == CommandID.Evade_L || cmd == CommandID.Evade_R)
                return true;
        }

        // BAN_GUARD drops hook commands.
        if (CheckBuffActivated(SkillAbilityType.BAN_GUARD))
        {
            if (cmd == CommandID.Hook_L || cmd == CommandID.Hook_R)
            {
                return true;
            }
        }

        bool isActiveBanAttack = CheckBuffActivated(SkillAbilityType.BAN_ATTACK) || CheckBuffActivated(SkillAbilityType.BAN_ACTION);
        if (isActiveBanAttack)
        {
            // The range test relies on the declared order of CommandID: every value from Jab_L to
            // Uppercut_R counts, plus Block and MegaPunch.
            if ((cmd >= CommandID.Jab_L && cmd <= CommandID.Uppercut_R) ||
                 cmd == CommandID.Block || cmd == CommandID.MegaPunch)
                return true;
        }

        return false;
    }

    /// <summary>
    /// for ai, input, tutorial
    /// </summary>
    public void Command(CommandID cmd, string param = "")
    {
        // Entry point for AI, input and tutorial. Invalid or ignored commands do nothing, not even
        // a command time update.
        if (cmd == CommandID.Invalid || CheckIgnoreCommand(cmd))
            return;

        this.UpdateCommandTime();

        GameManager.OnPlayerCommand(this, cmd);

        // A new command replaces whatever was queued.
        queueCommands.Clear();

        // A command that cannot run now is kept for TryNextCommand, and a hit cancel deferred for
        // lack of a command is applied now.
        if (!CheckExecutable(cmd))
        {
            queueCommands.Enqueue(new CommandQueueData(cmd, param));

            if (doHitCancel)
                HitCancel();
        }
        else
        {
            // When the command cancels the start of the character's own attack, the AI is told,
            // and an evade used for it counts as a fake; cancelling an evade is reported too. The
            // command then runs at once.
            if (CheckAttackState(AttackState.Begin))
            {
                AiManager.OnAttackCancel(this, cmd);

                if (cmd == CommandID.Evade_L || cmd == CommandID.Evade_R)
                {
                    // 공격 시작 중 회피로 취소한 경우 페이크 횟수 증가
                    gameResultAttribute.FakeCount++;
                }
            }
            else if (CheckState(BoxerState.Evade))
                AiManager.OnEvadeCancel(this, cmd);

            ExecuteCommand(cmd, param);
        }
    }

    /// <summary>
    /// Input controller, npc dialogue, replay그 외 지정 되지 않은 경우에 사용되는 커맨드 컨트롤러
    /// </summary>
    public void SystemCommand(CommandID command, string param = "")
    {
        // Skips the ignore rules, the executable checks and the queue and runs the command
        // directly; Invalid is the only value refused.
        if (command == CommandID.Invalid)
            return;

        // 시스템 관련 커맨드는 무시해서는 안됨.
        ExecuteCommand(command, param);
    }

    public void TryNextCommand()
    {
        // Waits while clinching, down, blocked by skills or during a mega punch hit; the queued
        // command stays in the queue.
        if (isClinching ||
            isDown ||
            _skillSystem.blockCommands ||
            MegaPunchHandler.isProcessingHit) return;

        CommandID command = CommandID.Idle;
        string param = string.Empty;
        // Dequeues the one queued command; if it cannot run now, it is discarded and Idle runs
        // instead. With nothing queued, Idle with an empty name plays the default idle.
        if (hasCommands)
        {
            CommandQueueData data = queueCommands.Dequeue();
            if (CheckExecutable(data.command))
            {
                command = data.command;
                param = data.param;
            }
        }

        ExecuteCommand(command, param);
    }

    public bool CheckExecutable(CommandID cmd)
    {
        // Replay 매치에선 무조건 실행
        if (MonoSingleton<GameManager>.instance.isReplayMatch)
        {
            return true;
        }

        // General blocks come before the per-command rules: the FSM command lock, a clinch
        // attempt's Begin phase, pause, the skill command lock and a mega punch hit. Commands
        // without a rule then pass.
        if (blockCommands ||
            isHitClinchPreviousState ||
            paused ||
            _skillSystem.blockCommands ||
            MegaPunchHandler.isProcessingHit)
            return false;

        CheckExecutablFunc func = null;
        if (_executableFuncs.TryGetValue(cmd, out func))
        {
            return func(cmd);
        }

        return true;
    }

    /// <summary>
    /// Set by OnBreakBlocking and cleared by each Attack; IsComboCommand treats every command as a
    /// combo while it is set.
    /// </summary>
    private bool _forceCombo;
    #region ExecuteCommand Funcs
    #region ExecuteCommand
    /// <summary>
    /// Needs both the owned skill item and its data; the attack comes from the skill parameter and
    /// the side. The skill is executed and reported even when no attack is found.
    /// </summary>
    public void ExecuteSkillAttack(int skill_id, SideType sideType)
    {
        AttackAttribute attack = null;
        BaseSkillItem skillItem = GetSkillItem(skill_id);
        SkillItemData itemData = MonoSingleton<SkillManager>.instance.GetSkillItemData(skill_id);

        if (skillItem != null && itemData != null)
        {
            attack = AttackAttributeTable.GetAttack(itemData.Skill_Param, sideType);
            SkillExecute(skillItem);

            if (attack != null)
                Attack(attack);

            MonoSingleton<GameManager>.instance.OnSkillListener(this, sideType, skill_id);
        }
    }

    protected void ExecuteCommandAttack(CommandID command, string param)
    {
        AttackAttribute attack = null;
        BaseSkillItem skillExecute = null;

        // The side is parsed from the command's name by GameManager.ParseDirectionFromTypeName.
        SideType side = GameManager.ParseDirectionFromTypeName(command.ToString());
        // A param names an attack, which is used only when the skill system owns a skill for that
        // name. Without a param, the skill system may trigger a skill matching the punch kind.
        if (!string.IsNullOrEmpty(param))
        {
            skillExecute = _skillSystem != null ? _skillSystem.FindSkillByAttackName(param) : null;
            attack = skillExecute != null ? AttackAttributeTable.GetAttack(param, side) : null;
        }
        else
        {
            SkillControlType skillControl = SkillControlType.AppearProbUp;

            // 타격 스킬 분류 처리.
            CommandSkillControllTable.TryGetValue(command, out skillControl);

            skillExecute = CheckSkillAppearRateUp(skillControl);
        }

        // Clears the last-used skill before the new choice.
        if (_skillSystem != null)
            _skillSystem.ResetLastUse();

        // A chosen skill supplies the attack from its parameter if none was set, and is executed
        // and reported; without a skill, skill execution is cleared and a plain attack is
        // reported.
        if (skillExecute != null)
        {
            BaseSkillItem skillItem = skillExecute;
            SkillItemData itemData = MonoSingleton<SkillManager>.instance.GetSkillItemData(skillItem.Skill_ID);

            if (itemData != null)
            {
                if (attack == null)
                    attack = AttackAttributeTable.GetAttack(itemData.Skill_Param, side);
            }

            SkillExecute(skillExecute);

            MonoSingleton<GameManager>.instance.OnSkillListener(this, side, skillItem.Skill_ID);
        }
        else
        {
            ResetSkillExecute();

            MonoSingleton<GameManager>.instance.OnAttackListener(this, command.ToString());
        }

        // Without a skill attack, the default attack for the command is used; if there is none,
        // nothing happens.
        if (attack == null)
        {
            attack = AttackAttributeTable.GetAttack(command);
            if (attack == null)
                return;
        }

        Attack(attack);
    }
    /// <summary>
    /// Plays the attack named by param, records it for replay, and keeps its speed through the hit
    /// by passing false.
    /// </summary>
    protected void ExecuteCommandCustomAttack(CommandID command, string param)
    {
        AttackAttribute attack = AttackAttributeTable.GetAttack(param);
        if (attack == null)
            return;

        OnReplayEvent(Evdebex.Replay.ACTION_TYPE.ATTACK, param.ToString());
        Attack(attack, false);
    }
    protected void ExecuteCommandEvade(CommandID command, string param)
    {
        OnReplayEvent(Evdebex.Replay.ACTION_TYPE.EVADE, command.ToString());
        Evade(command);
    }
    protected void ExecuteCommandBlock(CommandID command, string param)
    {
        OnReplayEvent(Evdebex.Replay.ACTION_TYPE.BLOCK);
        Block(command);
    }
    protected void ExecuteCommandClinch(CommandID command, string param)
    {
        Clinch(command);
    }

    /// <summary>
    /// param is the idle clip name; an empty one falls back to the default idle.
    /// </summary>
    protected void ExecuteCommandIdle(CommandID command, string param)
    {
        Idle(param);
    }

    /// <summary>
    /// Ignored in Hit or while groggy; otherwise the skill system runs the mega punch skill.
    /// </summary>
    protected void ExecuteCommandMegaPunch(CommandID command, string param)
    {
        if (this.CheckState(BoxerState.Hit)) return;

        if (this.isGroggy)
            return;

        skillSystem.SkillExecute(skillSystem.megapunchSkill);
    }
    #endregion

    public void OnCommand(CommandID cmd)
    {
        for (int i = 0; i < components.Count; ++i)
        {
            components[i].OnCommand(cmd);
        }
    }

    /// <summary>
    /// Every command first clears the attack state, so a new command ends whatever attack was
    /// running. Components hear of the command only when a handler exists, but lastCommand is
    /// updated in either case.
    /// </summary>
    protected void ExecuteCommand(CommandID command, string param = "")
    {
        // reset attack state.
        ResetAttackState();

        CommandExecuteFunc func = null;
        _commandFuncs.TryGetValue(command, out func);

        if (func != null)
        {
            func(command, param);
            OnCommand(command);
        }

        _lastCommand = command;
    }

    public virtual void Evade(CommandID cmd)
    {
        // The command name, such as "Evade_L", is the default clip.
        string animName = cmd.ToString();

        _curSide = GameManager.ParseDirectionFromTypeName(cmd.ToString());

        animSkip = 0.0f;
        evadeBlendTime = animBlendTime;

        // Default sideways move angle from constants, mirrored for a left evade.
        float evadeMoveDir = MonoSingleton<Constants>.instance.moveDirOnEvading;
        if (curSide == SideType.Left)
        {
            evadeMoveDir = -evadeMoveDir;
        }
        float evadeMoveSpeed = MonoSingleton<Constants>.instance.moveSpeedOnEvading;

        Character opponent = GameManager.GetOpponent(this);

        if (opponent != null)
        {
            if (opponent.CheckState(BoxerState.Attack) ||
                opponent.CheckState(BoxerState.ClinchTry))
            {
                // Against an opponent in the Begin phase of an attack or clinch attempt, a
                // matching clip is chosen: an opponent Hook evaded with Evade_R gives
                // "Evade_Hook_R", and a clinch attempt gives "Evade_Uppercut_R". An attack also
                // supplies its own move angle and speed, while a clinch attempt always counts as a
                // matching side.
                if (opponent.attackState == AttackState.Begin)
                {
                    bool blendSuccess = false;
                    if (opponent.CheckState(BoxerState.ClinchTry))
                    {
                        blendSuccess = true;
                        animName = string.Format("Evade_Uppercut_{0}", animName.Substring(animName.Length - 1, 1));
                    }
                    else
                    {
                        AttackAttribute attack = opponent.curAttack;

                        blendSuccess = GameLogicFunc.CheckEvadeSide(attack.side, curSide);

                        animName = string.Format("Evade_{0}_{1}", attack.type.ToString(), animName.Substring(animName.Length - 1, 1));

                        evadeMoveDir = attack.evadeMoveDir;
                        evadeMoveSpeed = attack.evadeMoveSpeed;
                    }

                    // If that clip is missing, the plain command clip is used.
                    if (!IsAnimExists(animName))
                        animName = cmd.ToString();

                    if (blendSuccess)
                    {
                        // When the opponent's hit is less than evadeSkipTime away, the blend time
                        // is set to 0 and the clip starts evadeSkipTime seconds in: with a skip
                        // time of 0.1 and the hit 0.05 s away, the clip starts at 0.1 with no
                        // blend.
                        if (opponent.hitBeginTime - Time.time < MonoSingleton<Constants>.instance.evadeSkipTime)
                        {
                            evadeBlendTime = 0.0f;
                            animSkip = MonoSingleton<Constants>.instance.evadeSkipTime;
                        }
                    }
                }
            }
        }

        // 위빙보정 스탯 + 능력장착에 의한 보정
        float AdjustValue = 0.0f;
        // Under BAN_ATTACK, the buff's weaving value is added to the weaving speed adjustment.
        if (CheckBuffActivated(SkillAbilityType.BAN_ATTACK))
        {
            AdjustValue = GetBuffAbilityValue(SkillAbilityType.OPEN_SKILL_WEAVIN_UP, SkillAbilityType.BAN_WEAVING_STATS);
        }

        animSpeed = GameLogicFunc.CalcWeavingSpeed(this.staminaGauge, this._weavingSpeed, AdjustValue);

        this.animName = animName;
        SetAnimSpeed(this.animName, animSpeed);

        SendFsmEvent("evade");

        this.gameResultAttribute.AddAction(ActionType.EVADE);

        // Begin, the AI notice and movement happen only if the state is Evade after the event is
        // sent.
        if (CheckState(BoxerState.Evade))
        {
            evadeState = EvadeState.Begin;

            AiManager.OnEvade(this);

            if (wanderSystem != null && evadeMoveSpeed > 0.0f && MonoSingleton<Constants>.instance.moveOnEvading)
            {
                AnimationClip evadeAnim = GetComponent<Animation>().GetClip(this.animName);
                if (evadeAnim != null)
                {
                    // Moves for the part of the clip that plays: a 0.8 s clip skipped by 0.1 moves
                    // for 0.7 s, along the forward direction turned around Y by the move angle.
                    float evadeDuration = evadeAnim.length - animSkip;
                    Vector3 evadeDir = Quaternion.Euler(0.0f, evadeMoveDir, 0.0f) * transform.forward;
                    wanderSystem.Move(evadeDir, evadeMoveSpeed, evadeDuration);
                }
            }
        }
    }

    /// <summary>
    /// Counts the punch kind and, for a punch thrown while avoiding, also counts it against the
    /// kind of the opponent's attack.
    /// </summary>
    protected void AddGameResult(AttackAttribute attack)
    {
        if (attack == null || gameResultAttribute == null) return;

        switch (attack.type)
        {
            case AttackType.Hook:
                gameResultAttribute.AddAction(ActionType.HOOK);
                break;
            case AttackType.Jab:
                gameResultAttribute.AddAction(ActionType.JAB);
                break;
            case AttackType.Uppercut:
                gameResultAttribute.AddAction(ActionType.UPPERCUT);
                break;
            default:
                break;
        }

        if (isWhileAvoidingAttack)
        {
            var opponent = GameManager.GetOpponent(this);
            if (opponent.curAttack != null && opponent.curAttack.type != AttackType.None)
            {
                // The row index is the opponent's attack type value minus one.
                int index = (int)opponent.curAttack.type - 1;
                switch (attack.type)
                {
                    case AttackType.Jab:
                        gameResultAttribute.evadeAttackCounts[index].jab++;
                        break;
                    case AttackType.Hook:
                        gameResultAttribute.evadeAttackCounts[index].hook++;
                        break;
                    case AttackType.Uppercut:
                        gameResultAttribute.evadeAttackCounts[index].uppercut++;
                        break;
                    default:
                        break;
                }
            }
        }
    }

    public void Attack(AttackAttribute attribute)
    {
        Attack(attribute, true);
    }

    private void Attack(AttackAttribute attribute, bool resetAnimSpeed)
    {
        if (attribute == null)
            return;

        // An attack right after a successful evade is flagged as made while avoiding. The flag
        // grants the evade speed bonus in CalcAttackSpeed and feeds evadeAttackCounts;
        // OnAttackResult clears it.
        if (isSuccessEvade)
        {
            // Blending.
            isWhileAvoidingAttack = true;
            isSuccessEvade = false;
        }

        curAttack = attribute;

        attackState = AttackState.Begin;

        Character opponent = GameManager.GetOpponent(this);

        // Against a groggy opponent, hit end uses a ratio that depends on the attack type.
        System.Nullable<float> customHitEndDelayRatio = null;
        if (opponent.isGroggy)
        {
            customHitEndDelayRatio = GameLogicFunc.CalcGroggyHitDelayRatio(attribute.type);
        }

        // 스테미나를 고려한 AttackSpeed 수치
        // 그로기 필살기의 경우 attack speed 값이 null 로 속도력은 무관함.
        attackSpeed = CalcAttackSpeed(attribute, isAttackingMegaPunch, isWhileAvoidingAttack, opponent);

        // The delays are chained: hit begin comes from the speed, hit end from stats, stamina, the
        // opponent and hit begin, and duration from hit begin.
        hitBeginDelay = GameLogicFunc.CalcHitBeginTime(attribute, attackSpeed);
        hitEndDelay = GameLogicFunc.CalcHitEndTime(attribute, this.stats, hitBeginDelay, lowStamina, opponent, customHitEndDelayRatio);
        attackDuration = GameLogicFunc.CalcAttackDuration(attribute, hitBeginDelay);

        // The deadlines are absolute: starting at 10.0 with delays 0.2, 0.5 and 0.8 gives 10.2,
        // 10.5 and 10.8, and lastAttackEndDuration is 0.3.
        hitBeginTime = Time.time + hitBeginDelay;
        hitEndTime = Time.time + hitEndDelay;
        attackEndTime = Time.time + attackDuration;
        lastAttackEndDuration = hitEndDelay - hitBeginDelay;

        animName = attribute.animName;
        animSpeed = attackSpeed;
        SetAnimSpeed(animName, animSpeed);
        resetAnimSpeedOnHit = resetAnimSpeed;

        _forceCombo = false;

        SendFsmEvent("attack");

        AddGameResult(attribute);

        GameManager.OnAttackBegin(this);
    }

    /** @brief
     * attackSpeed 값을 담고 관련 수치들을 갱신.
     */
    public void ResetAttackSpeed()
    {
        // Only acts during an attack. It recalculates speed and delays and shifts each deadline by
        // the change in its delay.
        if (!this.CheckState(BoxerState.Attack) || curAttack == null)
            return;

        Character opponent = GameManager.GetOpponent(this);
        attackSpeed = CalcAttackSpeed(curAttack, this.isAttackingMegaPunch, this.isWhileAvoidingAttack, opponent);

        System.Nullable<float> customHitEndDelayRatio = null;
        if (opponent.isGroggy)
        {
            customHitEndDelayRatio = GameLogicFunc.CalcGroggyHitDelayRatio(this.curAttack.type);
        }

        float newHitBeginDelay = GameLogicFunc.CalcHitBeginTime(curAttack, this.attackSpeed);
        float newHitEndDelay = GameLogicFunc.CalcHitEndTime(curAttack, this.stats, newHitBeginDelay, this.lowStamina, opponent, customHitEndDelayRatio);
        float newAttackDuration = GameLogicFunc.CalcAttackDuration(curAttack, newHitBeginDelay);

        // Only pending hit deadlines move: a hit begin at 10.2 with an old delay of 0.2 and a new
        // one of 0.15 moves to 10.15. The animation speed changes only while the hit is still
        // ahead.
        if (this._hitBeginTime.HasValue)
        {
            this._hitBeginTime = this._hitBeginTime - hitBeginDelay + newHitBeginDelay;
            hitBeginDelay = newHitBeginDelay;
            animSpeed = attackSpeed;
            SetAnimSpeed(this.curAnimName, animSpeed);
        }

        if (this._hitEndTime.HasValue)
        {
            this._hitEndTime = this._hitEndTime - hitEndDelay + newHitEndDelay;
            hitEndDelay = newHitEndDelay;
        }

        attackEndTime = attackEndTime - attackDuration + newAttackDuration;
        attackDuration = newAttackDuration;
    }

    public virtual void Block(CommandID cmd)
    {
        Character enemy = GameManager.GetOpponent(this);
        string blockAnimName = "Block_On";
        // On a perfect block, a clip named after the enemy's animation is used if it exists, for
        // example "Block_Jab_L".
        if (GameLogicFunc.CheckPerfectBlock(enemy, this))
        {
            string name = string.Format("Block_{0}", enemy.curAnimName);

            if (IsAnimExists(name))
                blockAnimName = name;
        }

        // When that block is already showing, nothing is sent or counted again.
        if (this.curAnimName == blockAnimName)
            return;

        animName = blockAnimName;

        SendFsmEvent("block");

        gameResultAttribute.BlockCount++;
        gameResultAttribute.AddAction(ActionType.BLOCK);

        AiManager.OnBlockBegin(this);
    }

    public virtual void Clinch(CommandID cmd)
    {
        // Outside replays, a disabled clinch does nothing.
        if (!MonoSingleton<GameManager>.instance.isReplayMatch)
        {
            if (!this.clinchSystem.enabled)
                return;
        }


        ClinchAttribute attribute = AttackAttributeTable.instance.clinchAttribute;
        ResetAttackState();

        // Clinch timing comes from fixed attribute values, not attack speed, and the animation
        // speed is 1.
        hitBeginDelay = attribute._HitBeginTime;
        hitEndDelay = attribute._HitEndTime;
        attackDuration = attribute.duration;

        hitBeginTime = Time.time + hitBeginDelay;
        hitEndTime = Time.time + hitEndDelay;
        attackEndTime = Time.time + attackDuration;

        animName = attribute.animName;
        animSpeed = 1.0f;

        // Set after ResetAttackState, so the clinch attempt enters Begin, which
        // isHitClinchPreviousState checks.
        attackState = AttackState.Begin;

        SendFsmEvent("clinchTry");
        Expression(ExpressionType.Embarrass, GetExpressionDuration());

        gameResultAttribute.ClinchCount++;
        gameResultAttribute.AddAction(ActionType.CLINCH_TRY);

        if (clinchSystem != null)
			clinchSystem.OnClinchTry();


		GameManager.OnClinchBegin( this );

        // During a round, the round panel's clinch button is disabled.
        if (MonoSingleton<GameManager>.available && MonoSingleton<UIPanelManager>.available && GameManager.rounding == true)
        {
            UIPanelActivity uiRoundPanel = MonoSingleton<UIPanelManager>.instance.FindPanel("RoundPanel");

            if (uiRoundPanel != null)
            {
                uiRoundPanel.SendMessage("OnClinchButtonEnable", false, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    /// <summary>
    /// 리플레이 데이터에 이벤트 삽입.
    /// </summary>
    protected void OnReplayEvent(Evdebex.Replay.ACTION_TYPE actionType, string param = "")
    {
        MonoSingleton<GameManager>.instance.OnReplayListener(this, actionType, param);
    }

    #endregion
    #endregion

    public delegate void SimpleEventFunc();
    /// <summary>
    /// Raised by OnPartsChanged after the components have been told.
    /// </summary>
    public event SimpleEventFunc onPartsChange;

    /// <summary>
    /// These events forward to the stamina and groggy systems; a subscription made while the system
    /// is null is not kept, so subscribers must attach after Init.
    /// </summary>
    public event Action<Character, bool> onStaminaWarning
    {
        add { if (this.staminaSystem != null) this.staminaSystem.onWarningChange += value; }
        remove { if (this.staminaSystem != null) this.staminaSystem.onWarningChange -= value; }
    }

    public event Action<Character, float> onStaminaChange
    {
        add { if (this.staminaSystem != null) this.staminaSystem.onGaugeChange += value; }
        remove { if (this.staminaSystem != null) this.staminaSystem.onGaugeChange -= value; }
    }

	public event Action<Character, GroggyState> OnGroggyStateChange
	{
		add { if (this.groggyStateSystem != null) this.groggyStateSystem.OnStateChange += value; }
		remove { if (this.groggyStateSystem != null) this.groggyStateSystem.OnStateChange -= value; }
	}

    #region ScheduleCallback

    ////////////////////////////////////////////////////////////////////

    public void OnAttackResult(AttackResult result)
    {
        // Only the attacker keeps the result. Every component hears every result, and the avoiding
        // flag is cleared on each call.
        if (result.hitter == this)
        {
            lastAttackResult = result;
        }

        for (int index = 0; index < components.Count; ++index)
        {
            components[index].OnAttackResult(result);
        }

        isWhileAvoidingAttack = false;
    }

    public void OnFakeFunctionCall()
    {
        for (int i = 0; i < components.Count; ++i)
            components[i].OnFakeFunctionCall();
    }

    public void OnPartsChanged()
    {
        for (int i = 0; i < components.Count; ++i)
            components[i].OnPartsChanged();

        if (onPartsChange != null)
            onPartsChange();
    }

    /** 다운 액션 시 recovery system 에 current anim 정보 supply */
    public void OnDown()
    {
        // Starts the down recovery and stamps the command time.
        if (_downRecoverySystem == null)
            return;

        _downRecoverySystem.Start();

        this.UpdateCommandTime();
    }

    protected void UpdateCommandTime()
    {
        this.commandTime = GameTime.totalRoundTime;
    }

    /** 다운 회복 런타임 */
    public void OnRecovery()
    {
        if (_downRecoverySystem == null)
            return;

        _downRecoverySystem.ProcRecovery();
    }

    public void OnRage()
    {
        if (skillSystem != null)
        {
            skillSystem.OnRage();
        }

        // The gear set's rage effect plays only with a mega punch skill and a set whose effect
        // name is not empty.
        if (this.hasMegaPunch && this.GearSet != null)
        {
            string effectName = this.GearSet.SetData.EffectName;
            if (string.IsNullOrEmpty(effectName) == false)
            {
                EffectObject seteffectObj = EffectObject.Create(this.gameObject, this.GearSet.SetData.EffectName);
                if (seteffectObj != null)
                {
                    seteffectObj.Play();
                }

            }
        }
    }

    public void OnRemoveBuff()
    {
        if (skillSystem != null)
        {
            skillSystem.OnRemoveBuff();
        }
    }

    public void OnClinchBegin()
    {
        for (int i = 0; i < components.Count; ++i)
            components[i].OnClinchBegin();
    }

    public void OnClinchEnd()
    {
        for (int i = 0; i < components.Count; ++i)
            components[i].OnClinchEnd();
    }

    public void OnHitDown(Character downer)
    {
        this.components.ForEach(p => p.OnHitDown(downer));
    }

    public void OnEvadeSuccess()
    {
        Character opponent = GameManager.GetOpponent(this);

        // Counts the dodged punch by kind, except for a mega punch. It then marks Evading and
        // success, so the next Attack is flagged as made while avoiding, and sends "miss".
        if (opponent.isAttackingMegaPunch == false)
        {
            switch (opponent.curAttack.type)
            {
                case AttackType.Jab:
                    gameResultAttribute.evadeSuccess.jab++;
                    break;
                case AttackType.Hook:
                    gameResultAttribute.evadeSuccess.hook++;
                    break;
                case AttackType.Uppercut:
                    gameResultAttribute.evadeSuccess.uppercut++;
                    break;
            }
        }

        evadeState = EvadeState.Evading;
        isSuccessEvade = true;

        SendFsmEvent("miss");
    }

    public void OnCommandDone()
    {
        AiManager.OnCommandDone(this);
    }

    #region Game Logic Processing
    void OnCollisionEnter(Collision collision)
    {
        // During new replay playback, collisions go to the replay mode instead of the components.
        if (MonoSingleton<GameManager>.available && MonoSingleton<GameManager>.instance.isNewReplayPlaying)
        {
            ((NewReplayMode)(MonoSingleton<GameManager>.instance.curGameMode)).CollisionEnter(this, collision);
            return;
        }

        for (int i = 0; i < components.Count; ++i)
            components[i].OnCollisionEnter(collision);
    }

    void OnCollisionExit(Collision collision)
    {
        if (MonoSingleton<GameManager>.available && MonoSingleton<GameManager>.instance.isNewReplayPlaying)
        {
            ((NewReplayMode)(MonoSingleton<GameManager>.instance.curGameMode)).CollisionExit(this, collision);
            return;
        }

        for (int i = 0; i < components.Count; ++i)
            components[i].OnCollisionExit(collision);
    }

    public void OnBreakBlocking()
    {
        HitCancel();
        // After a block break, the next command counts as a combo.
        this._forceCombo = true;
    }
    #endregion

    /// <summary>
    /// Only components that implement RoundEventHandler hear round events.
    /// </summary>
    public void OnRoundStart()
    {
        foreach (var comp in this.components)
        {
            RoundEventHandler roundComp = comp as RoundEventHandler;
            if (roundComp == null) continue;

            roundComp.OnRoundStart();
        }
    }

    public void OnRoundResumeAfterDown()
    {
        foreach (var comp in this.components)
        {
            RoundEventHandler roundComp = comp as RoundEventHandler;
            if (roundComp == null) continue;

            roundComp.OnRoundResumeAfterDown();
        }
    }

    public void OnRoundEnd()
    {
        foreach (var comp in this.components)
        {
            RoundEventHandler roundComp = comp as RoundEventHandler;
            if (roundComp == null) continue;

            roundComp.OnRoundEnd();
        }

        // After the components, the FSM gets "ROUND END" and Stop clears the commands.
        SendFsmEvent("ROUND END");

        this.Stop();
    }

    public void OnStartGame(MatchType matchType)
    {
        // The recovery system is chosen for the match type before components hear of the start, so
        // the new system receives it.
        InitDownRecoverySystem(matchType);

        foreach (var comp in this.components)
        {
            MatchEventHandler matchComp = comp as MatchEventHandler;
            if (matchComp == null) continue;

            matchComp.OnStartGame(matchType);
        }
    }

    public void OnEndGame()
    {
        foreach (var comp in this.components)
        {
            MatchEventHandler matchComp = comp as MatchEventHandler;
            if (matchComp == null) continue;

            matchComp.OnEndGame();
        }
    }

    /// <summary>
    /// Without a super armor skill, nothing happens.
    /// </summary>
    public void OnSuperArmorHit()
    {
        if (superArmorSkill == null)
            return;

        superArmorSkill.ApplySuperArmorHit(null, null);
    }

    public void OnMegaArmor()
    {
        if (superArmorSkill == null)
            return;

        // Uses the mega armor buff's self effect when the table has one; otherwise no effect name
        // is passed.
        SkillEffectData effectData = Evdebex.Xml.BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.GetSkillEffect(SkillAbilityType.ENEMY_BUFF_MEGA_ARMOR);
        string effectName = null;
        if (effectData != null)
            effectName = effectData.EffectNameSelf;

        superArmorSkill.ApplySuperArmorHit(null, effectName);
    }

    public void OnActiveGroggyNotice(GroggyState state)
    {
        this.groggyStateSystem.OnActiveGroggyNotice(state);
        this.staminaSystem.OnActiveGroggyNotice(state);
    }

    public void OnDeactiveGroggyNotice(GroggyState state)
    {
        this.groggyStateSystem.OnDeactiveGroggyNotice(state);
    }

    /// <summary>
    /// Ends any mega punch and clears groggy.
    /// </summary>
    public void OnReplayReset()
    {
        this.skillSystem.EndMegaPunch();
        this.GroggyStop();
    }

    public void OnMegaPunchStart(Character hitter)
    {
        this.components.ForEach(p => p.OnMegaPunchStart(hitter));

        // The round panel's mega punch button is disabled when the player is the hitter during a
        // round.
        if (MonoSingleton<GameManager>.available && MonoSingleton<UIPanelManager>.available && GameManager.rounding == true && GameManager.IsPlayer(hitter))
        {
            UIPanelActivity uiRoundPanel = MonoSingleton<UIPanelManager>.instance.FindPanel("RoundPanel");

            if (uiRoundPanel != null)
            {
                uiRoundPanel.SendMessage("OnMegaPunchButtonEnable", false, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    public void OnMegaPunchEnd(Character hitter)
    {
        this.SendFsmEvent("MEGAPUNCH END");
        this.components.ForEach(p => p.OnMegaPunchEnd(hitter));
    }

    public void OnMegaPunchStop(Character hitter)
    {
        this.components.ForEach(p => p.OnMegaPunchStop(hitter));
    }

    public void OnClinchTryEnd()
    {
        ResetAttackState();
		GameManager.OnClinchEnd( this );
    }

    public void OnClinchTryHit()
    {
        if (clinchSystem == null)
        {
            return;
        }

        // Ignored when the round clock has run out.
        if (GameTime.leftRoundTime == 0.0f)
        {
            return;
        }

        attackState = AttackState.Hit;

		GameManager.OnClinchHit( this );
    }

    public void ProcClinchEnd()
    {
        if (clinchSystem == null)
        {
            return;
        }

        // Picks the push clip by whether this side started the clinch.
        animName = ClinchSystem.GetClinchPushAnimName(clinchSystem.isTriedToClinch);

        if (wanderSystem != null)
        {
            wanderSystem.StopClinchMove();
            MonoSingleton<NewReplayManager>.instance.Record(new Champion.NewReplay.NewReplayEventStopWanderSystem(GameTime.totalTime, GameManager.IsPlayer(this)));
        }

        // Outside a round, the character idles and stops; during a round, the FSM gets "end".
        if (!GameManager.rounding)
        {
            SendFsmEvent("idle");
            Stop();
        }
        else
        {
            SendFsmEvent("end");
        }

		GameManager.OnClinchEnd( this );
        clinchSystem.Reset();
        clinchSystem.HideEffect();
    }

    /// <summary>
    /// Lets the current clip play out: length 1.5, time 0.5 and speed 1 set the attack end 1.0 s
    /// ahead. The hit deadlines are cleared so only ProcAttackEnd remains, a zero speed becomes 1,
    /// and a stopped clip is restarted at the same time.
    /// </summary>
    public void OnMegaPunchHitDown()
    {
        AnimationState state = GetComponent<Animation>()[this.curAnimName];
        if (state == null)
            return;

        if (state.speed == 0.0f)
            state.speed = 1.0f;

        float time = (state.length - state.time) / state.speed;

        _hitBeginTime = null;
        _hitEndTime = null;
        _attackEndTime = Time.time + time;

        if (!GetComponent<Animation>().IsPlaying(this.curAnimName))
        {
            float animTime = state.time;
            GetComponent<Animation>().Play(curAnimName);
            state.time = animTime;
        }

        MonoSingleton<NewReplayManager>.instance.Record(new Champion.NewReplay.NewReplayEventOnMegapunchHitDown(GameTime.totalTime, GameManager.IsPlayer(this)));
    }

    /// <summary>
    /// Only acts during replay matches while a mega punch plays with a pending hit. It fires the
    /// replay hit once this side's hit begin minus the replay manager's hit begin time has passed.
    /// </summary>
    protected void UpdateReplayState()
    {
        if (this.curAttack == null || !MonoSingleton<GameManager>.instance.isReplayMatch)
            return;

        if (!this.isPlayingMegaPunch || _hitBeginTime == null)
            return;

        if (this.hitBeginTime - MonoSingleton<ReplayManager>.instance.hitBeginTime <= Time.time)
            MonoSingleton<ReplayManager>.instance.HitAttackEvade(this);
    }
    #endregion

    #region Effect Table
    #region Skill Interface

    //Effect table
    private Dictionary<string, EffectObject> effectTable = new Dictionary<string, EffectObject>();
    #endregion

    /// <summary>
    /// Reset sets this true.
    /// </summary>
    public bool isSkillActive { get; set; }

    public BaseSkillItem skillExecuteItem
    {
        get { return _skillSystem != null ? _skillSystem.executingSkill : null; }
    }

    public BaseSkillItem lastUseSkill
    {
        get { return _skillSystem != null ? _skillSystem.lastUseSkill : null; }
    }

    public SkillItemData skillExecuteItemData
    {
        get { return _skillSystem != null ? _skillSystem.executingSkillData : null; }
    }

    public SkillItemData lastUseSkillData
    {
        get { return _skillSystem != null ? _skillSystem.lastUseSkillData : null; }
    }



    public bool hasMegaPunch
    {
        get { return _skillSystem != null ? _skillSystem.hasMegaPunch : false; }
    }

    /// <summary>
    /// Needs both active rage and a mega punch skill.
    /// </summary>
    public bool canUseMegaPunch { get { return this.isRage && this.hasMegaPunch; } }
    public bool isPlayingMegaPunch { get { return _skillSystem != null ? _skillSystem.isPlayingMegaPunch : false; } }
    public bool dontRestoreBackground { get { return _skillSystem != null ? _skillSystem.dontRestoreBackground : false; } }
    public bool isAttackingMegaPunch { get { return _skillSystem != null ? _skillSystem.isAttackingMegaPunch : false; } }


    public SuperArmorSkill superArmorSkill
    {
        get { return _skillSystem != null ? _skillSystem.superArmorSkill : null; }
    }

    public bool isBuffTextSpawned
    {
        get { return _skillSystem != null ? _skillSystem.isTextSpawned : false; }
    }

    /// <summary>
    /// The skill wrappers below return a neutral value when there is no skill system: null, false
    /// or 0, with 1 for CalcVIPAbilityValue and an empty list for GetAllSkillItem.
    /// </summary>
    public BaseSkillItem GetSkillItem(int skillId)
    {
        if (_skillSystem == null)
            return null;

        return _skillSystem.GetSkillItem(skillId);
    }

    public void ResetIdleAnimation()
    {
        this.ApplyStance();
    }


    public BaseSkillItem CheckSkillAppearRateUp(SkillControlType type)
    {
        if (_skillSystem != null)
            return _skillSystem.CheckSkillAppearRateUp(type);

        return null;
    }

    public void SkillExecute(BaseSkillItem skillItem)
    {
        if (_skillSystem != null)
            _skillSystem.SkillExecute(skillItem);
    }

    public void ResetSkillExecute()
    {
        if (_skillSystem != null)
            _skillSystem.ResetSkillExecute();
    }



    public float GetSkillExecuteAbility(SkillAbilityType type)
    {
        if (_skillSystem != null)
            return _skillSystem.GetSkillExecuteAbility(type);

        return 0.0f;
    }

    public float GetPassiveSkillExecuteAbility(SkillAbilityType type)
    {
        if (_skillSystem != null)
            return _skillSystem.GetSkillAbilityValue(type);

        return 0.0f;
    }

    public void InitSkillAbility(VipOption option)
    {
        if (_skillSystem != null)
            _skillSystem.InitSkillAbility(option);
    }

    /** 버프 온오프 기능 추가 셋팅 */
    public void ExecuteBuffSkill(BaseSkillItem skillItem)
    {
        // No buffs are added once a KO has left the downed character at 0 HP.
        if (MonoSingleton<GameManager>.instance.isKO && MonoSingleton<GameManager>.instance.downPlayer.curHP <= 0.0f)
            return;

        if (_skillSystem != null)
            _skillSystem.AddBuff(skillItem);
    }

    public List<BaseBuff> GetActivatedBuffList()
    {
        if (_skillSystem != null)
            return _skillSystem.GetActivatedBuffList();
        return null;
    }

    /// <summary>
    /// True when any active buff's main ability is BAN_RECOVERY.
    /// </summary>
    public bool IsRecoveryBlock()
    {
        List<BaseBuff> activedBuff = GetActivatedBuffList();
        if (activedBuff == null)
        {
            return false;
        }

        for (int i = 0; i < activedBuff.Count; ++i)
        {
            BuffItemData data = activedBuff[i].buffItemData;
            if (data != null && data.MainAbilityType == SkillAbilityType.BAN_RECOVERY)
            {
                return true;
            }
        }

        return false;
    }

    public bool RemoveBuffFromType(BuffType buffType, BuffTarget targetType)
    {
        if (_skillSystem != null)
            return _skillSystem.RemoveBuffFromType(buffType, targetType);

        return false;
    }

    public bool CheckBuffActivated(SkillAbilityType type)
    {
        if (this._skillSystem != null)
            return _skillSystem.CheckBuffActivated(type);

        return false;
    }

    public float GetBuffAbilityValue(SkillAbilityType mainAbilityType, SkillAbilityType checkAbilityType)
    {
        if (this._skillSystem != null)
            return _skillSystem.GetBuffAbilityValue(mainAbilityType, checkAbilityType);

        return 0.0f;
    }

    /** @desc VIP 옵션이 활성화 되었는지 여부를 반환하는 함수. */
    public bool CheckVIPOptionActivated(VIPOptionSystem.abilityType type)
    {
        if (this._skillSystem != null)
            return this._skillSystem.VIPOptionActivated(type);

        return false;
    }

    public float CalcVIPAbilityValue(VIPOptionSystem.abilityType type)
    {
        if (this._skillSystem != null)
            return this._skillSystem.CalcVIPAbilityValue(type);

        return 1.0f;
    }


    public List<BaseSkillItem> GetAllSkillItem()
    {
        if (this._skillSystem != null)
            return this._skillSystem.GetAllSkillItem();

        return new List<BaseSkillItem>();
    }

    public void ApplySkillCooltime(SkillPrioritiesType type)
    {
        if (this._skillSystem != null)
            this._skillSystem.ApplySkillCooltime(type);
    }

    /// <summary>
    /// False without a skill system, which keeps Groggy from starting.
    /// </summary>
    public bool CheckCompletedSkillCooltime(SkillPrioritiesType type)
    {
        if (this._skillSystem != null)
            return this._skillSystem.CheckCompletedSkillCooltime(type);

        return false;
    }
    #endregion

    /// <summary>
    /// One queued command and its optional parameter, either an attack name or an idle clip name.
    /// </summary>
    protected struct CommandQueueData
    {
        public CommandID command;
        public string param;

        public CommandQueueData(CommandID c, string p)
        {
            command = c;
            param = p;
        }
    }
}
