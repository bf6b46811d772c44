/*
 * Runs a mega punch as a timed super armor buff, not as an attack. Start fills a time budget and a
 * shield budget from the target's passive skill abilities. Update drains the time during the
 * round, and SuperArmor hits drain the shield by their SP damage. The armor holds while both
 * budgets are above zero; End does nothing until one of them runs out, while Stop, fired by an
 * opposing MegaPunch result, ends the buff at once. Start, end and shield changes are recorded to
 * the replay, and the target's superArmorSkill is started and ended alongside.
 */
using Champion.NewReplay;
using Evdebex.Skill;
using UnityEngine;
using JaltaVan;

/// <summary>
/// mega punch buff type (super armor, groggy)
/// </summary>
public class MegaPunchBuff : MegaPunchHandler
{
	protected static readonly string poolName = "GroggyEffect";
	protected static readonly string prefabName = "Megapunch_superarmor";

	protected Transform effectInstance;
	protected ColorEffect colorEffect;
	/// <summary>
	/// Null when not running; set to superArmorTime in Start and cleared by End and Stop.
	/// </summary>
	private float? leftTime;
	/// <summary>
	/// Set in Start and drained by SuperArmor hits; End and Stop do not clear it.
	/// </summary>
	private float? leftShield;

	public MegaPunchBuff(Character boxer) : base (boxer)
	{
		colorEffect = boxer.colorEffect;
	}

	public override bool isSuperArmor
	{
		get
		{
			// Both budgets must be set and above zero; a null budget counts as used up.
			return leftTime.HasValue && 0 < leftTime.Value &&
				   leftShield.HasValue && 0 < leftShield.Value;
		}
	}

	/// <summary>
	/// Fixed to false with an empty setter, so base code that assigns it has no effect.
	/// </summary>
	public override bool isAttacking { get { return false; } protected set { } }

	/// <summary>
	/// Unlike the base, ignores isPlaying: background restoring is held back only while the named
	/// sequence plays.
	/// </summary>
	public override bool dontRestoreBackground { get { return SequenceManager.instance.IsPlaying(playingSequenceName); } }

	public override bool blockCommands { get { return false; } }

	public override bool isSuccess { get { return false; } protected set { } }

	public override float superArmorTime
	{
		get { return target.GetPassiveSkillExecuteAbility(SkillAbilityType.FinisherSuperArmorTime); }
	}

	public override float superArmorLeftTime
	{
		get { return leftTime.HasValue ? leftTime.Value : 0; }
	}

	public override float shieldValue
	{
		get { return target.GetPassiveSkillExecuteAbility(SkillAbilityType.FinisherSuperArmorValue); }
	}

	public override float shieldLeftValue
	{
		get { return leftShield.HasValue ? leftShield.Value : 0; }
	}

	public override void Start()
	{
		// Budgets are filled before base.Start, which calls Next and may run productions that read
		// them.
		leftTime = superArmorTime;
		leftShield = shieldValue;

		base.Start();

		// NOTE : SuperArmorSkill Settings Start
		if (target.superArmorSkill != null)
			target.superArmorSkill.Start(true);
		// NOTE : SuperArmorSkill Settings End

		NewReplayManager.instance.Record(new NewReplayEventMegaPunchBuffStart(GameTime.totalTime, GameManager.IsPlayer(target), superArmorTime, shieldValue));
	}

	public override void End()
	{
		if (!isPlaying)
			return;

		// Keeps the buff alive while any armor remains; End only completes once time or shield has
		// run out.
		if (leftTime.HasValue && 0 < leftTime.Value &&
			leftShield.HasValue && 0 < leftShield.Value)
			return;

		base.End();

		leftTime = null;

		// NOTE : SuperArmorSkill Settings Start
		if (target.superArmorSkill != null)
			target.superArmorSkill.End(true);
		// NOTE : SuperArmorSkill Settings End

		NewReplayManager.instance.Record(new NewReplayEventMegaPunchBuffEnd(GameTime.totalTime, GameManager.IsPlayer(target)));
	}

	public override void Stop()
	{
		base.Stop();

		leftTime = null;

		// NOTE : SuperArmorSkill Settings Start
		if (target.superArmorSkill != null)
			target.superArmorSkill.End(true);
		// NOTE : SuperArmorSkill Settings End

		NewReplayManager.instance.Record(new NewReplayEventMegaPunchBuffEnd(GameTime.totalTime, GameManager.IsPlayer(target)));
	}

	public override void Update()
	{
		if (!leftTime.HasValue || !leftShield.HasValue || !GameManager.rounding)
			return;

		// Example: 3 seconds left and a deltaRoundTime of 0.5 leave 2.5; the clamp keeps it from
		// going below 0.
		leftTime = Mathf.Max(0, (leftTime.Value - GameTime.deltaRoundTime));

		if (leftTime.HasValue && 0 < leftTime.Value &&
			leftShield.HasValue && 0 < leftShield.Value)
			return;

		// Reached only when time or shield is used up, so End's own check passes.
		End();
	}

	public override void OnSeqFinished(USSequencer seq)
	{
		base.OnSeqFinished(seq);

		target.IdleSafely();
	}

	public override void OnAttackResult(AttackResult result)
	{
		if(result.target != target)
		{
			return;
		}

		// A mega punch landing on the armored target cancels the buff at once, skipping End's
		// budget check.
		if (result.type == AttackResultType.MegaPunch)
		{
			Stop();
		}
		else if (result.type == AttackResultType.SuperArmor && target.superArmorSkill != null)
		{
			target.superArmorSkill.ApplySuperArmorHit(null, null);

			// Example: a shield of 100 and damageSP of 30 leave 70; a hit of 120 clamps to 0 and
			// ends the buff. The shield drains only when the target has a superArmorSkill.
			leftShield = Mathf.Max(0, leftShield.Value - result.damageSP);

			if (leftShield.Value <= 0)
				End();

			NewReplayManager.instance.Record(new NewReplayEventMegaPunchBuffUpdateSP(GameTime.totalTime, GameManager.IsPlayer(target), leftShield.Value));
		}
	}

	protected override void ProcApplyResult()
	{
		// Counts every run as a success, unlike the base, which checks isSuccess and updates the
		// opponent's counts.
		target.gameResultAttribute.megaPunchSuccessfulCount++;
	}

	protected override void ProcRestoreBackground()
	{
		// Restores the background without the base's hitter check, then moves to the next
		// production.
		RestoreBackground();
		Next();
	}
}
