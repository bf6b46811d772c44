/*
 * Drives a mega punch as a list of production steps taken from a MegaPunchAttribute. Init stores
 * the attribute and resets progress, Start marks the run as playing and calls Next, and Next runs
 * the step at currentProductionIndex and moves the index on. Some steps call Next themselves;
 * others wait for a callback, such as OnSeqFinished for sequences, or the subclass's attack
 * handling for actions. Once the index passes the last step, End applies the result, destroys
 * effects and resets the camera. Stop aborts instead, also restoring the background and stopping
 * the sequence. During skippable sequences, holding the overlay input speeds the game and mutes
 * audio.
 */
using Evdebex.InGame;
using Champion.NewReplay;
using Champion.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using JaltaVan;

public abstract class MegaPunchHandler
{
	/// <summary>
	/// Shared by all handlers and copied into a PlayMaker global variable on every set, so
	/// PlayMaker state machines can read it.
	/// </summary>
	private static bool _IsProcessingHit;
	public static bool isProcessingHit
	{
		get { return _IsProcessingHit; }
		set
		{
			_IsProcessingHit = value;
			PlayMakerUtils.SetGlobalVariable(KeyNameProcessingHit, value);
		}
	}
	private static string KeyNameProcessingHit = "isProcessingMegaPunchHit";

	/// <summary>
	/// Next post-increments this, so while a step runs it already points one past that step.
	/// </summary>
	protected int currentProductionIndex = 0;
	/// <summary>
	/// Advanced by subclasses on each landed hit and passed to the skill sequence time-scale
	/// manager.
	/// </summary>
	protected int currentAttackIndex = 0;
	protected string playingSequenceName;

	protected bool isPlayingSkippableSequence = false; // megapunch 연출 스킵
	/// <summary>
	/// Saved when a skippable sequence starts and put back when fast-forward ends.
	/// </summary>
	protected float prevVolume = 0; // previous global audio volume
	/// <summary>
	/// True during the wait after a release; presses in that window are deferred through
	/// onSkippableSequenceDelayEnd.
	/// </summary>
	protected bool isSkippableSequenceDelay = false;
	protected Action onSkippableSequenceDelayEnd;

	public MegaPunchType megapunchType { get { return megapunch != null ? megapunch.megaPunchType : MegaPunchType.NonControl; } }

	public Character target { get; protected set; }
    public MegaPunchAttribute megapunch { get; protected set; }
    public MegaPunchProductionInfo[] productions { get { return megapunch != null ? megapunch.productionInfos : null; } }

	public bool isPlaying { get; protected set; }
	/// <summary>
	/// RestoreBackground reads this on the opponent, so the background stays while that boxer's
	/// punch or sequence is still running.
	/// </summary>
	public virtual bool dontRestoreBackground { get { return isPlaying || SequenceManager.instance.IsPlaying(playingSequenceName); } }
	public virtual bool blockCommands { get { return isPlaying; } }
	public virtual bool isSuccess { get; protected set; }
	public virtual bool isAttacking { get; protected set; }
	/// <summary>
	/// True once the index has passed the last production; false when no attribute is set.
	/// </summary>
	public virtual bool isFinished { get { return productions == null ? false : currentProductionIndex >= productions.Length; } }
    public virtual bool isSuperArmor { get { return megapunch == null ? false : isPlaying && megapunch.isSuperArmor; } }
	/// <summary>
	/// Passed to GameManager.OnMegaPunchEnd.
	/// </summary>
	public bool isNcc = false;

	public virtual float superArmorTime { get { return 0f; } }
	public virtual float superArmorLeftTime { get { return 0f; } }
	public virtual float shieldValue { get { return 0f; } }
	public virtual float shieldLeftValue { get { return 0f; } }

	public MegaPunchHandler(Character boxer)
	{
		target = boxer;
	}

	public virtual void Init(MegaPunchAttribute newMegaPunch)
    {
        // Resets progress so the handler can be reused for a new attribute; effects and
        // playingSequenceName are not touched here.
        megapunch = newMegaPunch;
		currentProductionIndex = 0;
		currentAttackIndex = 0;
		isSuccess = false;
		isPlaying = false;
		isAttacking = false;

		isPlayingSkippableSequence = false; // megapunch 연출 스킵
		isSkippableSequenceDelay = false;
	}

	public virtual void Start()
	{
		// Ignores a second Start while playing, so the chain is not entered twice.
		if (isPlaying)
			return;

		isPlaying = true;
		isPlayingSkippableSequence = false; // megapunch 연출 스킵
		GameManager.instance.OnMegaPunchStart(target, megapunch);
		Next();
	}

	public virtual void Stop()
	{
		if (!isPlaying)
			return;

		isPlaying = false;
		isAttacking = false;

		currentProductionIndex = 0;
		currentAttackIndex = 0;
		// The skippable overlay is torn down before results, so time scale and volume return to
		// normal.
		if (isPlayingSkippableSequence) // megapunch 연출 스킵
			OnSkippableSequenceFinished();

		// The result is applied with the current isSuccess before that flag is cleared.
		ProcApplyResult();
		isSuccess = false;

		// When the round clock has reached 0, the background is restored even if the opponent
		// wants it kept.
		bool twoCall = GameTime.leftRoundTime == 0f;
		RestoreBackground(twoCall);

		GameManager.instance.OnMegaPunchStop(target, megapunch.skillId);

		// Only stops the sequence manager when this handler's sequence is the one playing.
		if (SequenceManager.instance.IsPlaying(playingSequenceName))
			SequenceManager.instance.Stop();

		playingSequenceName = string.Empty;

		DestroyEffects();
	}

	protected void RestoreBackground(bool force = false)
	{
		// Without force, an opponent whose dontRestoreBackground is true keeps the background in
		// place.
		if (!force)
		{
			var opponent = GameManager.GetOpponent(target);
			if (opponent != null && opponent.dontRestoreBackground)
				return;
		}
		SequenceManager.RestoreBackground();
	}

    public virtual void End()
    {
		if (!isPlaying)
			return;

		// Unlike Stop, End neither restores the background nor stops the sequence; a
		// RestoreBackground production handles the background.
		ProcApplyResult();
		DestroyEffects();

		isPlaying = false;
		isAttacking = false;
		playingSequenceName = string.Empty;

		if (isPlayingSkippableSequence) // megapunch 연출 스킵
			OnSkippableSequenceFinished();

		// Hands the camera back to following mode once the production finishes.
		GameCamera.instance.enabled = true;
		GameCamera.instance.isFollowing = true;
		GameCamera.instance.Reset();

		GameManager.instance.OnMegaPunchEnd(target, megapunch.skillId, isNcc);
    }

    public virtual void Update()
	{
	}

    protected void Next()
    {
        // Without an attribute Next does nothing, and the handler stays playing.
        if (megapunch == null)
            return;

        if (isFinished)
        {
			End();
			return;
		}
        
		// The index moves before the step runs, so a step that calls Next moves on to the
		// following step. A null entry stalls the chain, since nothing calls Next for it.
		MegaPunchProductionInfo production = megapunch.productionInfos[currentProductionIndex++];
		if (production == null)
			return;

		// Damage, Message, RestoreBackground, Effect and DestroyEffect call Next themselves;
		// sequences resume through OnSeqFinished; actions wait for the subclass's attack result
		// handling.
		switch (production.type)
		{
			case MegaPunchProductionType.SkippableSequence: PlaySkippableSequence(production.productionName); break;
			case MegaPunchProductionType.Sequence: PlaySequence(production.productionName); break;
			case MegaPunchProductionType.Action: PlayAction(production.productionName); break;
			case MegaPunchProductionType.RandomAction: PlayRandomAction(production.productionName); break;
			case MegaPunchProductionType.Damage: ProcDamage(production.productionName); break;
			case MegaPunchProductionType.Message: ProcMessage(production.productionName); break;
			case MegaPunchProductionType.RestoreBackground: ProcRestoreBackground(); break;
			case MegaPunchProductionType.Effect: ProcCreateEffect(production.productionName); break;
			case MegaPunchProductionType.DestroyEffect: ProcDestroyEffect(); break;
		}
	}

	protected MegaPunchProductionInfo Find(MegaPunchProductionType type, int offset = 0)
	{
		MegaPunchProductionInfo[] productions = this.productions;
		int count = productions.Length;

		if (productions == null || count == 0 || offset < 0 || offset >= count)
			return null;

		// Returns the first production of the type from offset onward, or null; ProcDamage uses
		// this to check whether any later damage step remains.
		for (int i = offset; i < count; i++)
		{
			MegaPunchProductionInfo production = productions[i];
			if (production.type == type)
				return production;
		}

		return null;
	}

	protected void PlaySkippableSequence(string sequenceName) // megapunch 연출 스킵
	{
		// Set before PlaySequence, so an End triggered by a failed play also tears the overlay
		// down.
		isPlayingSkippableSequence = true;

		prevVolume = AudioController.GetGlobalVolume();

		PlaySequence(sequenceName);

		// Overlay input is hooked up only when the sequence actually started.
		if (!string.IsNullOrEmpty(playingSequenceName))
		{
			UIOverrideInput.onPress += OnPressOverrideInput;
			UIOverrideInput.onRelease += OnReleaseOverrideInput;

			UIOverrideInput.SetActive(true);
		}
	}

	protected void OnPressOverrideInput()
	{
		if (!isPlayingSkippableSequence && string.IsNullOrEmpty(playingSequenceName))
			return;

		// A press during the post-release wait is queued to run when the wait ends instead of
		// speeding up now.
		if (isSkippableSequenceDelay)
			onSkippableSequenceDelayEnd = FastforwardSkippableSequence;
		else
			FastforwardSkippableSequence();
	}

	protected void FastforwardSkippableSequence()
	{
		if (!isPlayingSkippableSequence && string.IsNullOrEmpty(playingSequenceName))
			return;

		// Speeds the game by the configured play rate and mutes all audio while the input is held.
		TimeEx.gameSpeedBoostScale = MonoSingleton<Constants>.instance.megapunchSkippableSequencePlayRate;
		AudioController.SetGlobalVolume(0f);
	}

	protected void OnReleaseOverrideInput()
	{
		if (!isPlayingSkippableSequence && string.IsNullOrEmpty(playingSequenceName))
			return;

		if (isSkippableSequenceDelay)
		{
			// Releasing during the wait cancels a queued fast-forward.
			onSkippableSequenceDelayEnd = null;
			return;
		}

		RestoreSkippableSequence();
		// Unity cannot start a coroutine on an inactive GameObject, so the target is activated
		// first.
		if (!target.gameObject.activeSelf)
			target.gameObject.SetActive(true);
		target.StartCoroutine(StartSkippableSequenceDelay());
	}

	protected void RestoreSkippableSequence()
	{
		if (!isPlayingSkippableSequence && string.IsNullOrEmpty(playingSequenceName))
			return;

		// Puts back the default game speed and the volume saved in PlaySkippableSequence.
		TimeEx.gameSpeedBoostScale = TimeEx.DefaultTimeScale;
		AudioController.SetGlobalVolume(prevVolume);
	}

	protected IEnumerator StartSkippableSequenceDelay()
	{
		isSkippableSequenceDelay = true;

		// For this configured time after a release, a new press is deferred instead of
		// fast-forwarding at once.
		yield return YieldInstructionCache.WaitForSeconds(MonoSingleton<Constants>.instance.megapunchSkippableSequenceDelay);

		isSkippableSequenceDelay = false;

		if (onSkippableSequenceDelayEnd != null)
		{
			onSkippableSequenceDelayEnd();
			onSkippableSequenceDelayEnd = null;
		}
	}

	protected void OnSkippableSequenceFinished()
	{
		// Unsubscribing here keeps handlers from piling up across repeated skippable sequences.
		RestoreSkippableSequence();

		isSkippableSequenceDelay = false;
		onSkippableSequenceDelayEnd = null;

		UIOverrideInput.onPress -= OnPressOverrideInput;
		UIOverrideInput.onRelease -= OnReleaseOverrideInput;

		UIOverrideInput.SetActive(false);

		isPlayingSkippableSequence = false;
	}

	protected void PlaySequence(string sequenceName)
	{
		OnPreSeqStart();

		// Stops any running sequence first so the new one takes over.
		SequenceManager.instance.Stop();

		playingSequenceName = SequenceManager.instance.Play(sequenceName, target, GameManager.GetOpponent(target), OnSeqFinished);
		// The coroutine starts even when Play returned no name, so the replay markers are still
		// recorded after End runs.
		target.StartCoroutine(DelayedPostSeq());

		if (string.IsNullOrEmpty(playingSequenceName))
		{
			End();
			return;
		}
	}

	protected virtual IEnumerator DelayedPostSeq()
	{
		// Waits until the end of the frame, so the replay events come after the sequence has
		// started.
		yield return new WaitForEndOfFrame();
		NewReplayManager.instance.ChangeLastSequenceResume(true);
		NewReplayManager.instance.Record(new NewReplayEventSyncTime(GameTime.totalTime));
		NewReplayManager.instance.Record(new NewReplayEventPause(GameTime.totalTime));
	}

	protected void PlayRandomAction(string actionName)
	{
		// Range(0, 100) returns 0–99, so 51–99 (49 of 100) pick "L" and the rest "R"; for example,
		// "Hook" becomes "Hook_L" or "Hook_R".
		bool actionDir = UnityEngine.Random.Range(0, 100) > 50 ? true : false;
		string actionKey = string.Format("{0}_{1}", actionName, actionDir ? "L" : "R");
		PlayAction(actionKey);
	}

	protected virtual void PlayAction(string actionName)
	{
		// An unknown action name is ignored, and the chain then waits, because Next is not called.
		var attr = AttackAttributeTable.instance[actionName];

		if (attr == null)
			return;

		target.Idle();
		isAttacking = true;

		target.Attack(attr);
		// Next is not called here; the chain continues when the subclass handles the attack
		// result.
		GameManager.OnMegaPunchCloseHitCheck(target);
	}

	protected virtual void ProcDamage(string damage)
	{
		if (isSuccess)
		{
			// An empty string keeps the multiplier at 1. A parse failure leaves 0, since TryParse
			// writes 0 on failure. The invariant culture reads "1.5" as 1.5 in any locale.
			float value = 1.0f;
			if (!string.IsNullOrEmpty(damage))
				float.TryParse(damage, NumberStyles.Float, CultureInfo.InvariantCulture, out value);

			// The index already points past this step, so this is the last damage step only when
			// no Damage step follows.
			bool lastProduction = Find(MegaPunchProductionType.Damage, currentProductionIndex) == null;

			GameManager.instance.ProcMegaPunchDamage(value, lastProduction);

			// If someone is down after the final damage step, the chain stops here: the background
			// is forced back and Next is not called.
			bool finishProduction = GameManager.instance.isSomeoneDown && lastProduction;

			if (finishProduction) // 다운이 뜨면 바로 마무리 (seq 최대 progress로 이동까지 하려다가 좌표 초기화를 방해해서 말았음)
			{
				RestoreBackground(true);
				return;
			}
		}

		Next();
	}

	protected virtual void ProcMessage(string message)
	{
		if (!string.IsNullOrEmpty(message))
		{
			// Sent to GameManager's GameObject; a missing receiver is ignored.
			GameManager.instance.SendMessage(message, SendMessageOptions.DontRequireReceiver);
		}

		Next();
	}

	protected virtual void ProcRestoreBackground()
	{
		// The hitter forces the restore; the other boxer defers to the opponent's
		// dontRestoreBackground.
		var bIsHitter = target == GameManager.instance.megapunchHitter;
		RestoreBackground(bIsHitter);
		Next();
	}

	protected void ProcCreateEffect(string prefabName)
	{
		// With hit effects off, nothing is spawned, but the replay event is still recorded.
		if (Options.hitEffect)
		{
			var eff = EffectObject.Create(target.cachedGameObject, prefabName);
			if (eff != null)
			{
				eff.Play();
				effects.Add(eff);
			}
		}

		NewReplayManager.instance.Record(new NewReplayEventMegaPunchCreateEffect(GameTime.totalTime, GameManager.IsPlayer(target), prefabName));
		Next();
	}

	protected void ProcDestroyEffect()
	{
		DestroyEffects();

		Next();
	}

	private List<EffectObject> effects = new List<EffectObject>();
	protected void DestroyEffects()
	{
		for (int i = 0; i < effects.Count; i++)
		{
			var effect = effects[i];
			// Skips effects that are no longer in use, then drops every reference.
			if (!EffectObject.IsUsing(effect))
				continue;
			effect.Destroy();
		}
		effects.Clear();

		NewReplayManager.instance.Record(new NewReplayEventMegaPunchDestroyEffect(GameTime.totalTime, GameManager.IsPlayer(target)));
	}

	protected virtual void ProcApplyResult()
    {
		// On success, the target's success count and the opponent's shot count go up, and a down
		// opponent makes the score KnockOut. On failure, only the opponent's evade count goes up.
		Character opponent = GameManager.GetOpponent(target);

		if (isSuccess)
		{
			target.gameResultAttribute.megaPunchSuccessfulCount++;
			opponent.gameResultAttribute.megaPunchShotCount++;

			if (opponent.isDown)
			{
				target.gameResultAttribute.megaPunchScore = Evdebex.MatchRound.MegaPunchScore.KnockOut;
				target.gameResultAttribute.megaPunchDownCount++;
			}
			else
			{
				target.gameResultAttribute.megaPunchScore = Evdebex.MatchRound.MegaPunchScore.Normal;
			}
		}
		else
		{
			opponent.gameResultAttribute.megaPunchEvadeCount++;
		}
	}

	protected bool IsHitter(Character boxer)
	{
		return boxer == target;
	}

	protected bool IsHitter(AttackResult result)
	{
		return IsHitter(result.hitter);
	}

	public void CompileEffectNames(HashSet<string> prefabNames)
	{
		// Adds each Effect step's prefab name to the set; duplicates collapse in the HashSet.
		for (int i = 0; i < productions.Length; i++)
		{
			var production = productions[i];
			if (production.type == MegaPunchProductionType.Effect)
				prefabNames.Add(production.productionName);
		}
	}

	public virtual void OnAttackResult(AttackResult result)
	{
	}

	public virtual void OnPreSeqStart()
	{
		GameManager.instance.OnPreMegaPunchSeqStart(target, true);
	}

	public virtual void OnSeqFinished(USSequencer seq)
	{
		// Tears down the skippable overlay even when the game has stopped, before the early return
		// below.
		if (isPlayingSkippableSequence) // megapunch 연출 스킵
			OnSkippableSequenceFinished();

		// Once play has stopped, the chain is not resumed.
		if (!GameManager.playing)
			return;

		playingSequenceName = string.Empty;
		GameManager.instance.OnMegaPunchSeqEnd(target, false, true);

		Next();
	}

	public virtual void OnHitDown(Character downer) { }
	public virtual void OnAttackHitEnd() { }
	public virtual void OnAttackEnd() { }

	protected void IdleBoxers()
	{
		OnIdleBoxer(target);
		// The opponent is idled only on success, and not while in the Hit state, so a hit reaction
		// plays out. The target's attack state resets unless the opponent is down.
		if (isSuccess)
		{
			Character opponent = GameManager.GetOpponent(target);
			if (opponent != null)
			{
				if (!opponent.CheckState(BoxerState.Hit))
					OnIdleBoxer(opponent);
				if (!opponent.isDown)
					target.ResetAttackState();
			}
		}
	}

	protected void OnIdleBoxer(Character target)
	{
		if (target != null)
			target.IdleSafely();
	}
}
