/*
 * Runs a character's knockdown. Init stores the down animation, the HP at the fall and the
 * reduction percent; Start either ends in a KO or begins the countdown, after which Update drains
 * HP each frame while the character stays down. SetRecoveryRollup switches to a mode that moves HP
 * down or DP up and records its state for replay. RecoveryCompleted stands the character up, may
 * play a recovery sequence, and resumes the round after stand-up and sequence. onFinish passes
 * false for a KO or reset and true for a recovery.
 */
using Evdebex.InGame;
using System;
using System.Collections;
using System.Collections.Generic;
using Champion.NewReplay;
using Evdebex.Security;
using Evdebex.Skill;
using UnityEngine;
using JaltaVan;

public class DownRecoverySystem : CharacterComponent, MatchEventHandler
{
	protected ev_int _recoveryCount;

	protected ev_int _downCount;

	protected ev_int _recoveryTime;

	protected bool _isDownRecovery;

	protected float _recoveryElapsedTime;

	protected string _lastDownAnimation;

	protected string downAnimation;

	protected bool _isCountDownStart;

	protected ev_float _downHP;

	protected string prefixFront;

	protected string prefixSide;

	protected Queue<string> _motionQueue = new Queue<string>();

	/// <summary>
	/// Seconds over which the drain rate applies; defaults to 1 and is replaced from Constants when
	/// that singleton exists. It divides the frame time in HealthPerformed, so a value of zero
	/// would divide by zero.
	/// </summary>
	protected float _hpDeducationActiveTime = 1f;

	protected float _HpReducePercent;

	protected bool _isRollup;

	protected bool _isRecoveryIncrease;

	/// <summary>
	/// Rollup rate source; during the drain it tracks current HP, so a later rollup starts from the
	/// HP left at that moment.
	/// </summary>
	protected ev_float _rollUpValue = 0f;

	protected bool _immediatelyRecovery;

	private string recoveryEffect;

	private bool playingSequence;

	public virtual int currentImmediatelyCount
	{
		get
		{
			return 0;
		}
	}

	public int recoveryTime
	{
		get
		{
			return _recoveryTime;
		}
		set
		{
			// Clamped to 0–10; for example, setting 12 stores 10 and setting -1 stores 0.
			_recoveryTime = Mathf.Clamp(value, 0, 10);
		}
	}

	public float rollUpValue
	{
		set
		{
			_rollUpValue = value;
		}
	}

	private bool hasRecoveryEffect
	{
		get
		{
			return !string.IsNullOrEmpty(recoveryEffect);
		}
	}

	public bool isCountDownStart
	{
		get
		{
			return _isCountDownStart;
		}
	}

	public int downCount
	{
		get
		{
			return _downCount;
		}
		protected set
		{
			// Never negative; Reset sets it to 0 and each Init adds one.
			_downCount = Mathf.Max(0, value);
		}
	}

	public float hpReducePercent
	{
		get
		{
			return _HpReducePercent;
		}
		protected set
		{
			// Clamped to 0–100 when set; ApplySkillHpDeductionRateUp caps its own result at 10.
			_HpReducePercent = Mathf.Clamp(value, 0f, 100f);
		}
	}

	public event Action<Character> onStart;

	public event Action<Character, bool> onFinish;

	public DownRecoverySystem(Character c) : base(c)
	{
		if (MonoSingleton<Constants>.instance != null)
		{
			_hpDeducationActiveTime = MonoSingleton<Constants>.instance.HpDeducationActiveTime;
		}
	}

	public void CheckImpossibleRecovery()
	{
		if (target.curHP <= 0f)
		{
			KOEventHandler();
		}
	}

	public void SetRecoveryRollup(bool isIncrease)
	{
		_isRollup = true;
		_isRecoveryIncrease = isIncrease;
		// The replay state follows the direction; an increase first records an HP/DP sync event,
		// then both directions record the state with the current rollup value.
		NewReplayDownRecoverySystem.State state = ((!isIncrease) ? NewReplayDownRecoverySystem.State.RecoveryDecrease : NewReplayDownRecoverySystem.State.RecoveryIncrease);
		if (isIncrease)
		{
			MonoSingleton<NewReplayManager>.instance.Record(new NewReplayEventSyncHPDP(GameTime.totalTime, GameManager.IsPlayer(target), target.curHP, target.curDP));
		}
		MonoSingleton<NewReplayManager>.instance.Record(new NewReplayEventUpdateDownRecoveryState(GameTime.totalTime, GameManager.IsPlayer(target), state, _rollUpValue));
	}

	/// <summary>
	/// Ends the rollup once its goal is met: DP has caught up with HP when increasing, or HP has
	/// reached zero when decreasing. Records Idle once, when the rollup ends.
	/// </summary>
	private void CheckRollupState()
	{
		if (_isRollup)
		{
			if (_isRecoveryIncrease)
			{
				if (target.curDP >= target.curHP)
				{
					_isRollup = false;
				}
			}
			else if (target.curHP <= 0f)
			{
				_isRollup = false;
			}
			if (!_isRollup)
			{
				MonoSingleton<NewReplayManager>.instance.Record(new NewReplayEventUpdateDownRecoveryState(GameTime.totalTime, GameManager.IsPlayer(target), NewReplayDownRecoverySystem.State.Idle, 0f));
			}
		}
	}

	private void HealthPerformed()
	{
		if (GameManager.paused)
		{
			return;
		}
		if (_isRollup)
		{
			// The step spreads the rollup value over 1.5 seconds; e.g. a value of 30 at 60 fps
			// moves about 0.33 per frame.
			float rollupStep = Time.deltaTime * (_rollUpValue / 1.5f);
			if (_isRecoveryIncrease)
			{
				// Increase passes the step as the second argument and decrease passes its negative
				// as the first; CheckRollupState then compares DP with HP, or HP with zero, to end
				// the rollup.
				target.ProcRecovery(0f, rollupStep);
			}
			else
			{
				target.ProcRecovery(0f - rollupStep, 0f);
			}
			CheckRollupState();
		}
		else if (target.isDown && !GameManager.rounding && _isCountDownStart)
		{
			// Frame time is scaled by the inverse of the active time and by the global recovery
			// time scale; e.g. 0.016 s with an active time of 2 and a scale of 1 gives 0.008.
			float scaledDeltaTime = Time.deltaTime * (1f / _hpDeducationActiveTime) * Constants.DownRecovery.RecoveryTimeScale;
			float hpDrain = scaledDeltaTime * GameLogicFunc.CalcHealthDeducationAmount(target, _downHP, hpReducePercent);
			target.ProcRecovery(-hpDrain, 0f);
			// Keeps the rollup value equal to the HP left after each drain step.
			_rollUpValue = target.curHP;
		}
	}

	protected virtual void DownRecoveryPerformed()
	{
		// While a recovery is in progress, HP at or below zero turns it into a KO.
		if (_isDownRecovery)
		{
			CheckImpossibleRecovery();
		}
	}

	public override void Update()
	{
		HealthPerformed();
		DownRecoveryPerformed();
	}

	public override void OnStatsChanged()
	{
		// Replaces the percent with the raw stat, so any boost added by
		// ApplySkillHpDeductionRateUp is dropped until the next Init.
		hpReducePercent = target.stats.downReducePercent;
	}

	public override void Reset()
	{
		// A down that is still counting is reported as an unsuccessful finish before its state is
		// cleared.
		if (_isCountDownStart && this.onFinish != null)
		{
			this.onFinish(target, false);
		}
		_recoveryCount = 0;
		downCount = 0;
		_recoveryTime = 0;
		_isDownRecovery = false;
		_lastDownAnimation = string.Empty;
		downAnimation = string.Empty;
		_isCountDownStart = false;
		_isRollup = false;
		MonoSingleton<NewReplayManager>.instance.Record(new NewReplayEventUpdateDownRecoveryState(GameTime.totalTime, GameManager.IsPlayer(target), NewReplayDownRecoverySystem.State.Idle, 0f));
		_downHP = 0f;
		prefixFront = string.Empty;
		prefixSide = string.Empty;
		recoveryEffect = null;
		playingSequence = false;
	}

	public virtual void Init(string lastDownAniName, SideType side, AttackType attack)
	{
		// Incremented first, so downCount includes the current fall.
		downCount++;
		_lastDownAnimation = lastDownAniName;
		// HP at the moment of the fall; the drain calculation is given this value rather than the
		// falling current HP.
		_downHP = target.curHP;
		bool isFront = false;
		bool isLeft = false;
		// Configured data for the down animation decides front and side; without it, an uppercut
		// counts as front and a left-side hit as left.
		if (MonoSingleton<Constants>.available && MonoSingleton<Constants>.instance.downAnimData.IsExist(lastDownAniName))
		{
			MonoSingleton<Constants>.instance.downAnimData.GetData(lastDownAniName, out isFront, out isLeft);
		}
		else
		{
			isFront = attack == AttackType.Uppercut;
			isLeft = side == SideType.Left;
		}
		// Example: for a front fall on the left, GetRecoveryAnimName("X") gives
		// DownrecoveryfrontX_L; a non-front fall on the right gives DownrecoveryX_R.
		prefixFront = (isFront ? "front" : string.Empty);
		prefixSide = (isLeft ? "_L" : "_R");
		downAnimation = lastDownAniName;
		hpReducePercent = target.stats.downReducePercent;
		ApplySkillHpDeductionRateUp();
	}

	private void ApplySkillHpDeductionRateUp()
	{
		Character opponent = GameManager.GetOpponent(target);
		float skillExecuteAbility = opponent.GetSkillExecuteAbility(SkillAbilityType.DownRecoverySystem_GetDownHPDeduction);
		if (skillExecuteAbility > 0f)
		{
			// The skill value is a percentage of the current percent, capped at 10; e.g. 4 with a
			// skill of 50 gives 6, while 8 with 50 gives 12 and is capped to 10.
			hpReducePercent = Mathf.Min(hpReducePercent + skillExecuteAbility * 0.01f * hpReducePercent, 10f);
		}
	}

	public virtual void KOEventHandler()
	{
		_isCountDownStart = false;
		MonoSingleton<NewReplayManager>.instance.Record(new NewReplayEventUpdateDownRecoveryState(GameTime.totalTime, GameManager.IsPlayer(target), NewReplayDownRecoverySystem.State.Idle, 0f));
		_isDownRecovery = false;
		_motionQueue.Clear();
		// Clears any queued motions and queues a single recovery animation built from the stored
		// front and side prefixes.
		_motionQueue.Enqueue(GetRecoveryAnimName("0loof"));
		if (this.onFinish != null)
		{
			this.onFinish(target, false);
		}
	}

	protected string GetRecoveryAnimName()
	{
		return GetRecoveryAnimName(string.Empty);
	}

	protected string GetRecoveryAnimName(string stepName)
	{
		return string.Format("Downrecovery{0}{1}{2}", prefixFront, stepName, prefixSide);
	}

	protected virtual bool CheckKo()
	{
		// HP of exactly zero, an active hit-down VIP option on the opponent, or a KO tutorial
		// match each count as a KO.
		bool isZeroHp = target.curHP == 0f;
		Character opponent = GameManager.GetOpponent(target);
		bool isVipHitDown = opponent.CheckVIPOptionActivated(VIPOptionSystem.abilityType.hitDown);
		bool isKoTutorial = MonoSingleton<GameManager>.instance.matchType == Evdebex.MatchRound.MatchType.TUTORIAL_KO;
		return isZeroHp || isVipHitDown || isKoTutorial;
	}

	public virtual void Start()
	{
		if (CheckKo())
		{
			KOEventHandler();
			// In fight mode the KO is also reported to the mode, after the handler has already
			// cleared the down state.
			if (MonoSingleton<GameManager>.instance.curGameMode is FightMode)
			{
				(MonoSingleton<GameManager>.instance.curGameMode as FightMode).KOEvent();
			}
			return;
		}
		_isCountDownStart = true;
		// The deduction rate recorded for replay comes from the same calculation HealthPerformed
		// applies each frame.
		float rate = GameLogicFunc.CalcHealthDeducationAmount(target, _downHP, hpReducePercent);
		MonoSingleton<NewReplayManager>.instance.Record(new NewReplayEventUpdateDownRecoveryState(GameTime.totalTime, GameManager.IsPlayer(target), NewReplayDownRecoverySystem.State.Deduction, rate));
		MonoSingleton<GameManager>.instance.CountDownStart();
		if (MonoSingleton<GameManager>.instance.isReplayMatch && MonoSingleton<ReplayManager>.available)
		{
			MonoSingleton<ReplayManager>.instance.OnSyncDownEvent();
		}
		if (this.onStart != null)
		{
			this.onStart(target);
		}
	}

	private IEnumerator OnDelayCountDown()
	{
		yield return YieldInstructionCache.WaitForSeconds(0.01f);
		_isCountDownStart = true;
		MonoSingleton<GameManager>.instance.CountDownStart();
		float rate = GameLogicFunc.CalcHealthDeducationAmount(target, _downHP, hpReducePercent);
		MonoSingleton<NewReplayManager>.instance.Record(new NewReplayEventUpdateDownRecoveryState(GameTime.totalTime, GameManager.IsPlayer(target), NewReplayDownRecoverySystem.State.Deduction, rate));
	}

	public virtual void ProcRecovery()
	{
	}

	public virtual void RecoveryCompleted(bool vipExecute = false)
	{
		// Stand-up, the replay state change and the countdown stop happen only for a recovery in
		// progress; the opponent's idle and onFinish(true) run in every case.
		if (_isDownRecovery)
		{
			_motionQueue.Clear();
			_isDownRecovery = false;
			_isCountDownStart = false;
			MonoSingleton<NewReplayManager>.instance.Record(new NewReplayEventUpdateDownRecoveryState(GameTime.totalTime, GameManager.IsPlayer(target), NewReplayDownRecoverySystem.State.Idle, 0f));
			bool vipStandUp = vipExecute;
			if (MonoSingleton<GameManager>.available)
			{
				if (!vipExecute)
				{
					// Without an explicit VIP request, the VIP option's own condition decides;
					// without a GameManager the passed flag is used as it is.
					vipStandUp = target.skillSystem.vipOptionSystem.ExecuteCondition();
				}
				MonoSingleton<GameManager>.instance.OnWakeUpListener(target, _immediatelyRecovery, vipStandUp);
				PoolExtension.DespawnAll(PoolExtension.PoolName.RoundEffect);
				MonoSingleton<GameManager>.instance.CountDownStop();
			}
			StandUp(vipStandUp);
			if (hasRecoveryEffect)
			{
				PlaySequence();
			}
		}
		Character opponent = GameManager.GetOpponent(target);
		if (opponent != null)
		{
			opponent.Idle();
		}
		_immediatelyRecovery = false;
		if (this.onFinish != null)
		{
			this.onFinish(target, true);
		}
	}

	private void StandUp(bool vipExecute)
	{
		// Subscribes before standing up so the Stand-to-Idle change is not missed; OnStandUpDone
		// unsubscribes.
		target.onStateChange += OnBoxerStateChange;
		target.StandUp(vipExecute);
	}

	private void OnStandUpDone()
	{
		target.onStateChange -= OnBoxerStateChange;
		// While a recovery sequence is playing, resuming the round is left to that sequence's
		// completion callback.
		if (!playingSequence)
		{
			RoundResume();
		}
	}

	private void OnBoxerStateChange(Character boxer, BoxerState prev, BoxerState cur)
	{
		if (boxer == target && prev == BoxerState.Stand && cur == BoxerState.Idle)
		{
			OnStandUpDone();
		}
	}

	private void RoundResume()
	{
		MonoSingleton<GameManager>.instance.RoundResume();
	}

	public virtual void ApplyImmediatelyDownEffect()
	{
	}

	public virtual void ApplyForceDownRecovery(bool isFullRecovery)
	{
	}

	public virtual void OnStartGame(Evdebex.MatchRound.MatchType matchType)
	{
	}

	public virtual void OnEndGame()
	{
	}

	public void SetRecoveryEffect(string sequenceName)
	{
		recoveryEffect = sequenceName;
	}

	private void PlaySequence()
	{
		// When no sequence is found, playingSequence stays false and the stand-up completion
		// resumes the round.
		USSequencer sequencer = MonoSingleton<SequenceManager>.instance.FindSequence(recoveryEffect, target, string.Empty);
		if (sequencer != null)
		{
			playingSequence = true;
			MonoSingleton<SequenceManager>.instance.Play(sequencer.name, target, null, 0f, SequenceManager.DefaultPlaybackRate, UnityEngine.PlayMode.StopSameLayer, (USSequencer s) =>
			{
				// Clears the effect so it plays for this recovery only, then resumes the round.
				recoveryEffect = null;
				playingSequence = false;
				RoundResume();
			});
			// Marks the last sequence as resumable and records a time sync followed by a pause for
			// replay playback.
			MonoSingleton<NewReplayManager>.instance.ChangeLastSequenceResume(true);
			MonoSingleton<NewReplayManager>.instance.Record(new NewReplayEventSyncTime(GameTime.totalTime));
			MonoSingleton<NewReplayManager>.instance.Record(new NewReplayEventPause(GameTime.totalTime));
		}
	}
}
