using Evdebex.InGame;
using UnityEngine;
using System;

using Champion.Game;
using static GameLogicFunc.Damage;
using Evdebex.Skill;

/// <summary>
/// Serialized data for one attack: animations, damage, hit timing window, evasion motion and
/// per-side sequences used for preloading.
/// </summary>
[System.Serializable]
public class AttackAttribute : Champion.Game.IAttackAttribute
{
    public string _ID;
    public AttackType _Type;
    public SideType _Side;
    public string _animName;
    public string _hitAnimName;
    public string _downAnimName;
    public float _AnimSpeedScale = 1.0f;
    public float _EvasionSpeedScale = 1.0f;
    public float _DamageHp;
    public float _DamageDp;

    [SerializeField]
    private float _Duration;
    [SerializeField]
    private float _HitBeginTime = float.MaxValue;
    [SerializeField]
    private float _HitEndTime = float.MaxValue;
    [SerializeField]
    private float _EvadeMoveDir;
    [SerializeField]
    private float _EvadeMoveSpeed;
    public string[] _SkillEffectNames;

    [SerializeField, HideInInspector]
    private Vector3 _HitPosition;

    /// <summary>
    /// 서버시퀀스
    /// </summary>
    public AttackSequeceData sequencePC = new AttackSequeceData();
    /// <summary>
    /// 클라시퀀스
    /// </summary>
    public AttackSequeceData sequenceNPC = new AttackSequeceData();

    /// <summary>
    /// 고유 아이디
    /// </summary>
    public string ID
    {
        get { return _ID; }
    }

    /// <summary>
    /// 공격 타입
    /// </summary>
    public AttackType type
    {
        get { return _Type; }
    }

    /// <summary>
    /// 좌우/상하 타입
    /// </summary>
    public SideType side
    {
        get { return _Side; }
    }

    /// <summary>
    /// 공격 애니메이션
    /// </summary>
    public string animName
    {
        get { return _animName; }
    }

    /// <summary>
    /// 피격 애니메이션 (coutner 상태에서는 이 상태에 있음)
    /// </summary>
    public string hitAnimName
    {
        get { return _hitAnimName; }
        protected set { _hitAnimName = value; }
    }

    /// <summary>
    /// 넉다운 애니메이션
    /// </summary>
    public string downAnimName
    {
        get { return _downAnimName; }
        protected set { _downAnimName = value; }
    }

    public float animSpeedScale
    {
        get { return _AnimSpeedScale; }
    }

    /// <summary>
    /// HP데미지 (스킬의 경우 적용되지 않음)
    /// </summary>
    public float damageHP
    {
        get { return _DamageHp; }
    }

    /// <summary>
    /// DP데미지 (스킬의 경우 적용되지 않음)
    /// </summary>
    public float damageDP
    {
        get { return _DamageDp; }
    }

    /// <summary>
    /// 스킬의 경우 스킬 이팩트 및 DamageData에서 uniqueDamageTime 값이 있는 경우 타이밍 시간;
    /// 그외의 경우 hitBeginTime ~ hitEndTime 사이에 계산됨
    /// uniqueDamageTime : 고유 피격 타이밍. 이 타이밍을 가질 경우 default(hitBegin~hitEnd) 타이밍 무시, MegaPunch 가능
    /// </summary>
    public float duration
    {
        get { return _Duration; }
    }

    /// <summary>
    /// 타이밍판정 공격시간
    /// </summary>
    public float hitBeginTime
    {
        get { return _HitBeginTime; }
    }

    /// <summary>
    /// 타이밍판정 종료시간
    /// </summary>
    public float hitEndTime
    {
        get { return _HitEndTime; }
    }

    /// <summary>
    /// With both ends left at float.MaxValue this is zero; for 0.2 and 0.5 it gives 0.3.
    /// </summary>
    public float hitDelayDuration
    {
        get { return hitEndTime - hitBeginTime; }
    }

    /// <summary>
    /// 위빙시 이동 방향 (x-value로만 처리함)
    /// </summary>
    public float evadeMoveDir
    {
        get { return _EvadeMoveDir; }
    }

    /// <summary>
    /// 위빙시 이동 속도
    /// </summary>
    public float evadeMoveSpeed
    {
        get { return _EvadeMoveSpeed; }
    }

    public Vector3 hitPosition
    {
        get { return _HitPosition; }
    }

    public override string ToString()
    {
        return ID;//유니티 에디터에서 하이어러키에 보게될 이름 ^^
    }

    /// <summary>
    /// 프리로드하기 위한 컴파일 - 전달한 PreloadData에 에셋 정보 추가
    /// </summary>
    /// <param name="self">본인이 사용하는 Atack데이터면 true,사용하지 않으면 false를 전송</param>
    /// <param name="pc">서버시퀀스면 true, for NPC면 false</param>
    /// <param name="data">추가할 데이터</param>
    public void Compile(bool self, bool pc, PreloadData data)
    {
        if (self)
        {
            data.AddAnimation(animName);
        }
        else
        {
            data.AddAnimation(hitAnimName);
            data.AddAnimation(downAnimName);
        }

        // Effect names are added whatever self is, so both sides preload skill effects.
        foreach (string ename in _SkillEffectNames)
        {
            data.AddEffect(ename);
        }

        // The pc flag picks sequencePC; otherwise sequenceNPC is used.
        AttackSequeceData seq = GetSequenceData(pc);
        if (seq != null)
            seq.Compile(data);
    }

    public string GetSequenceName(AttackResult result)
    {
        // The sequence is chosen by whether the hitter is the player, not by who takes the hit.
        bool pc = GameManager.IsPlayer(result.hitter);

        var seq = GetSequenceData(pc);
        if (seq == null)
            return null;

        return seq.GetSequenceName(result);
    }

    private AttackSequeceData GetSequenceData(bool pc)
    {
        return pc ? sequencePC : sequenceNPC;
    }
}

/// <summary>
/// Snapshot of one exchange; the two states are read at construction so later changes to either
/// fighter do not alter it.
/// </summary>
public struct AttackResult
{
    private Character _hitter;
    private Character _target;
    private DamageData _damage;
    private AttackResultType _type;
    private AttackFlag _attackFlag;

    /// <summary>
    /// hitter and target must be non-null, since their states are read right away.
    /// </summary>
    public AttackResult(Character hitter, Character target, AttackResultType t, float hp, float dp, float sp, AttackFlag flags, SkillAbilityType skill = SkillAbilityType.NONE)
    {
        this._hitter = hitter;
        this._target = target;
        this._type = t;
        this._attackFlag = flags;
        // DamageData takes dp before hp, the reverse of this constructor's order.
        this._damage = new DamageData(dp, hp, sp, skill);
        this.hitterState = hitter.curState;
        this.targetState = target.curState;
    }

    public BoxerState hitterState { get; set; }
    public BoxerState targetState { get; set; }
    public AttackFlag Flag { get { return _attackFlag; } }
    public AttackResultType type { get { return _type; } }
    public Character hitter { get { return _hitter; } }
    public Character target { get { return _target; } }
    public float damageDP { get { return _damage.dp; } }
    public float damageHP { get { return _damage.hp; } }
    public float damageSP { get { return _damage.sp; } }
    public bool isCounter { get { return FlagExtension.HasFlag(_attackFlag, AttackFlag.Counter); } }
    public bool isCritical { get { return FlagExtension.HasFlag(_attackFlag, AttackFlag.Critical); } }
    public bool isSkillDamageReduced { get { return FlagExtension.HasFlag(_attackFlag, AttackFlag.SkillInvalidation); } }
    /// <summary>
    /// A MegaPunch result counts as a hit, so both play hit reactions.
    /// </summary>
    public bool isHit { get { return type == AttackResultType.Hit || type == AttackResultType.MegaPunch; } }
    public bool isClinch { get { return type == AttackResultType.Clinch; } }
    public bool isDamaged { get { return type == AttackResultType.Damaged; } }
    public bool isMiss { get { return type == AttackResultType.Miss; } }
    public bool isDown
    {
        get
        {
            return FlagExtension.HasFlag(_attackFlag, AttackFlag.Down);
        }
        // A struct setter only changes the copy in hand; a result held in a readonly field or
        // returned from a property keeps its old flag.
        set
        {
            _attackFlag = _attackFlag.SetFlag(AttackFlag.Down, value);
        }
    }
    public SkillAbilityType ActiveSkill { get { return _damage.ability; } }
    public bool isMegaPunchAttack { get { return FlagExtension.HasFlag(_attackFlag, AttackFlag.MegaPunch); } }
}
