/*
 * Base for timed buffs on a character. It reads its length from ability values, counts running
 * time in round time and drives the enter, update and exit steps that subclasses override. OnEnter
 * stamps the enter time, tells the current UI panel, may start a sequence, applies status and
 * records a replay start. OnUpdate advances RunningTime unless paused and calls OnExit when it
 * reaches Duration. OnExit notifies the UI, applies skill cooltime for some ability types, resets
 * status, fires the exit callback and records a replay end. Remove flags tell callers whether
 * round end or a knockdown should clear the buff.
 */
using Champion.NewReplay;
using Evdebex.Skill;
using UnityEngine;
using USSequencer = JaltaVan.USSequencer;
using System.Collections;
using Evdebex.Xml;
using Champion.UI;

public class BaseBuff : BuffObject
{
	protected Character		_target;
	protected Character		_opponent;
	protected BuffItemData	_buffItemData;
	protected System.Collections.Generic.List<SkillAbilityItemData>	_abilitys;
	protected GameObject	textEffectObj;

	protected float	_runningTime = 0.0f;
	protected float _duration = 0.0f;
	protected bool	_paused;
	protected bool	_playEffectStatus;
    /// <summary>
    /// Set from Time.time in OnEnter; isStarted compares against it.
    /// </summary>
    protected float _enterTime;

    protected System.Action<BaseBuff> onExitCallback;

    /// <summary>
    /// Bit flags, so one buff can ask for removal on both round end and down; CheckRemoveFlag is
    /// true when any requested bit is set.
    /// </summary>
    [System.Flags]
    public enum RemoveFlag
    {
        None =0,
        OnRoundEnd =  1 <<0,
        OnDown =  1 <<1,
    }
	public BaseBuff(Character target, BuffItemData data, System.Collections.Generic.List<SkillAbilityItemData> abilitys, System.Action<BaseBuff> onExit = null)
	{
		_target = target;
		_buffItemData = data;
		_abilitys = abilitys;
		_runningTime = 0.0f;
		_duration = 0.0f;
        _paused = false;
        onExitCallback = onExit;
		// The opponent is cached here only when a target exists; the opponent getter fills it in
		// later if it is still null.
		if(target != null)
		{
			_opponent = GameManager.GetOpponent(target);
		}
	}

	public float	RunningTime
	{
		get
		{
			return _runningTime;
		}
		protected set
		{
			// Clamped to 0..Duration. Example: with Duration 5, writing 5.3 stores 5, which still
			// satisfies the >= test in OnUpdate.
			_runningTime = Mathf.Clamp(value, 0, Duration);
		}
	}

	public bool	isTextSpawned
	{
		get
		{
			if (textEffectObj == null)
				return false;

			return PoolExtension.IsSpawned(PoolExtension.PoolName.RoundEffect, textEffectObj);
		}
	}

    public override float	RemainTime
    {
        get
        {
            // Example: Duration 5 and RunningTime 3.2 give 1.8, which GetRemainTimeString rounds
            // up to "2".
            return Mathf.Clamp(Duration - RunningTime, 0f, Duration);
        }
    }
    public override float RemainTimeNorm
    {
        get
        {
            // Stops a divide by zero. This writes _duration, so later reads of Duration return
            // Epsilon instead of repeating the ability lookup.
            if (Duration <= 0f)
                Duration = Mathf.Epsilon;
            return Mathf.Clamp(RunningTime / Duration, 0f, 1f);
        }
    }
    public virtual string GetRemainTimeString()
    {
        return Mathf.CeilToInt(RemainTime).ToString();
    }

    bool IsPlayer
	{
		get
		{
			return GameManager.IsPlayer(_target);
		}
	}

	public override float Duration
	{
		get
		{
			// Zero means not yet computed. The stop-round-timer motion buff reads its own duration
			// ability and every other type reads LIMIT_DURATION. A missing ability yields 0, so
			// the lookup repeats on the next read.
			if((_duration == 0.0f))
			{
				if(_buffItemData.MainAbilityType == SkillAbilityType.MOTION_BUFF__STOP_ROUND_TIMER)
				{
					_duration = GetAbilityValue(SkillAbilityType.LIMIT_DURATION_UTIL_STOP_ROUND_TIMER);
				}
				else
				{
					_duration = GetAbilityValue(SkillAbilityType.LIMIT_DURATION);
				}
			}
			return _duration;
		}
		protected set
		{
			_duration = value;
		}
	}

    public bool isStarted
    {
        get
        {
            // Time.time does not change within a frame, so this is false during the frame in which
            // OnEnter ran.
            return Time.time > _enterTime;
        }
    }

    /// <summary>
    /// The default removes the buff on both round end and down; subclasses override this to narrow
    /// it.
    /// </summary>
    public virtual RemoveFlag removeFlags {
        get {
            return RemoveFlag.OnRoundEnd | RemoveFlag.OnDown;
        }
    }

    public bool removeOnRoundEnd {
        get { return CheckRemoveFlag( RemoveFlag.OnRoundEnd); }
    }

    public bool removeOnDown
    {
        get { return CheckRemoveFlag(RemoveFlag.OnDown); }
    }

    public bool CheckRemoveFlag(RemoveFlag check) {
        return ((removeFlags & check)) != 0;
    }

    public override Character target
    {
		get
        {
			return _target;
		}
    }

	public Character opponent
	{
		get
		{
			if(_opponent == null && target != null)
			{
				_opponent = GameManager.GetOpponent(target);
            }

            return _opponent;
		}
    }

    public override BuffItemData buffItemData
    {
		get
        {
			return _buffItemData;
		}
    }

	public bool	Paused
	{
		get
		{
			return (_paused);
		}
		set
		{
			_paused = value;
		}
	}
	
	public bool	PlayEffectStatus
	{
		get
		{
			return (_playEffectStatus);
		}
		set
		{
			_playEffectStatus = value;
			// The target's effect is switched by BuffID, and only when both target and data exist;
			// the flag itself is stored regardless.
			if ((_target != null) && (_buffItemData != null))
			{
				_target.PlayEffectStatus(_buffItemData.BuffID, value);
			}
		}
	}

	public SkillAbilityType MainAbilityType
    {
		get
        {
			if (_buffItemData == null)
				return SkillAbilityType.NONE;
			return _buffItemData.MainAbilityType;
		}
	}

	public int GroupId
	{
		get
		{
			if (_buffItemData == null)
				return 0;
			return _buffItemData.GroupID;
		}
	}

	string EffectName
    {
		get
        {
			if (_buffItemData == null)
				return string.Empty;
			// The player and the NPC each use their own effect name from the buff data.
			return (IsPlayer) ? _buffItemData.EffectNamePC : _buffItemData.EffectNameNPC;
		}
	}

	public virtual void OnEnter()
	{
		// With no data, OnEnter does nothing: no enter time, UI message, status or replay record.
		if (this._buffItemData == null)
			return;
        this._enterTime = Time.time;

        MonoSingleton<UIPanelManager>.instance.BroadcastToCurPanel("OnAddBuff", this);

		OnSeqStart();

        // Runs after the sequence starts and before status is applied, so a subclass can set
        // Duration before the replay start records it.
        CalcDuration();
		ApplyStatus(_buffItemData);
        
        MonoSingleton<NewReplayManager>.instance.Record(new NewReplayEventBuffStart(
            GameTime.totalTime, GameManager.IsPlayer(this.target), 
            this._buffItemData.BuffID, Duration));
    }

    /// <summary>
    /// Hook for subclasses; empty here.
    /// </summary>
    protected virtual void CalcDuration()
    {
    }

    void OnApplySkillCooltime()
    {
        if (this._buffItemData == null)
            return;
        // Only these motion-buff types and SHOCK put a skill priority group on cooltime when the
        // buff ends. Attack speed up and all unlisted types add none.
        switch(this._buffItemData.MainAbilityType)
        {
            case SkillAbilityType.MOTION_BUFF__DAMAGE_REDUCTION:
            case SkillAbilityType.MOTION_BUFF__HIDE_HP:
            case SkillAbilityType.MOTION_BUFF__STOP_ROUND_TIMER:
            case SkillAbilityType.MOTION_BUFF__DISABLE_AVOID:
            case SkillAbilityType.MOTION_BUFF__NEVER_FALL:
                this.target.ApplySkillCooltime(SkillPrioritiesType.MotionBuff);
                break;
            case SkillAbilityType.SHOCK:
                this.target.ApplySkillCooltime(SkillPrioritiesType.Shock);
                break;
            case SkillAbilityType.MOTION_BUFF__MY_SELF_ATTACK_SPEED_UP:
                break;

        }
    }

	public virtual void OnSeqStart()
	{
		if (CheckPlaySequence() == false)
			return;

		// OnSeqEnd is passed as the completion callback, with the target's opponent as the
		// sequence's second character.
		MonoSingleton<SequenceManager>.instance.Play(this._buffItemData.SequenceName, _target, GameManager.GetOpponent(_target), OnSeqEnd);
    }

	public virtual void OnSeqEnd(JaltaVan.USSequencer sequencer)
	{

	}

	public virtual void OnExit()
	{
        MonoSingleton<UIPanelManager>.instance.BroadcastToCurPanel("OnRemoveBuff", this);

		OnApplySkillCooltime();

		ResetStatus(_buffItemData);

        // The callback runs after status is reset but before RunningTime is cleared and the end is
        // recorded.
        if (onExitCallback != null)
            onExitCallback(this);
        RunningTime = 0f;

        MonoSingleton<NewReplayManager>.instance.Record(new NewReplayEventBuffEnd(
            GameTime.totalTime, GameManager.IsPlayer(this.target),
            this._buffItemData.BuffID));
    }

	public virtual void OnUpdate()
	{
		if (Paused)
			return;

		RunningTime += GameTime.deltaRoundTime;

		// Since the RunningTime setter clamps to Duration, the running time does reach Duration
		// exactly, so this test fires.
		if (RunningTime >= Duration)
			OnExit();
    }

	public virtual void OnAttackResult(AttackResult result)
	{
	}

	public virtual void Reset()
	{
	}

	public float GetAbilityValue(SkillAbilityType type)
	{
        // The first matching ability in list order wins; a null entry is skipped, and an absent
        // type gives 0.
        if (_abilitys == null || _abilitys.Count == 0)
            return 0f;

        for (int i = 0; i < _abilitys.Count; ++i)
        {
            if (this._abilitys[i] != null && this._abilitys[i].AbilityType == type)
                return this._abilitys[i].AbilityValue;
        }

        return 0f;
    }

	protected bool CheckPlaySequence()
	{
		if ((_buffItemData == null) || (string.IsNullOrEmpty(_buffItemData.SequenceName)))
			return false;

		// The sequence is skipped if it isn't registered, or if a round is running and too little
		// time is left. Example: leftRoundTime 2 and DelaySequenceTime 3 skip it.
		if ((!MonoSingleton<SequenceManager>.instance.IsExist(_buffItemData.SequenceName)) ||
			((GameManager.rounding) && (GameTime.leftRoundTime <= this._buffItemData.DelaySequenceTime)))
			return false;

		return true;
	}

	protected virtual void ApplyStatus(BuffItemData data)
	{
		if ((target == null) || (data == null))
			return;

        _target.ApplyStatus(data.BuffID, data.AnimName, EffectName);

        UIRoot.Broadcast("OnResumeForCutscene");
	}

	protected void OnShowTextEffect(BuffItemData data)
	{
        if (target.isPlayingMegaPunch)
            return;
    }

	protected IEnumerator	OnDelayText(BuffItemData data)
	{
		if ((target == null) || (data == null))
			yield break;

		Character	opponent = GameManager.GetOpponent(target);

		// Waits, one frame at a time, until neither this target nor its opponent has buff text
		// spawned, then waits another 0.2 seconds.
		while ((target.isBuffTextSpawned) || ((opponent != null) && (opponent.isBuffTextSpawned)))
		{
			yield return null;
		}

		yield return YieldInstructionCache.WaitForSeconds(0.2f);

		OnShowTextEffect(data);
	}

	protected virtual void ResetStatus(BuffItemData data)
	{
		// Status is reset by BuffID, which matches the ID used in ApplyStatus.
		if ((target == null) || (data == null))
			return;
		_target.ResetStatus(data.BuffID);
	}
}
