/*
 * Handles a mega punch whose attack actions must land. A result from the handler's own attack
 * stops the run on a miss. On a hit, it marks success, staggers the opponent and advances to the
 * next production. Hits or clinches against the handler also stop it, except super armor hits.
 * When the opponent goes down, the attribute's down sequence plays and the punch ends.
 */
using UnityEngine;
using JaltaVan;

public class MegaPunchNonControl : MegaPunchHandler
{
	public MegaPunchNonControl(Character boxer) : base (boxer)
	{
	}

	public override void Start()
	{
		base.Start();
	}

	public override void End()
	{
		if (!isPlaying)
			return;

		// Clears the shared flag that a landed hit set.
		if (isSuccess)
			MegaPunchHandler.isProcessingHit = false;

		IdleBoxers();
		base.End();
	}

	public override void OnAttackResult(AttackResult result)
	{
		if (megapunch == null) return;

		if (IsHitter(result))
		{
            if (result.type == AttackResultType.MegaArmor)
                result.target.OnMegaArmor();

            if (!result.isHit)
			{
				Stop();
				return;
			}
		}
		else
		{
			if (result.type == AttackResultType.SuperArmor)
            {
				target.OnSuperArmorHit();
				return;
			}

			if (result.isHit || result.isClinch)
			{
				Stop();
				return;
			}

			return;
		}

		// Reached only for the handler's own landed hit; the attack index advances for the
		// time-scale manager.
		isAttacking = false;
		isSuccess = true;

		MegaPunchHandler.isProcessingHit = true;

		GameCamera.instance.Reset();
		result.target.GetHit(target, false);
		result.target.GroggyStop();

		JaltaVan.SkillSequenceTimeScaleManager.OnMegapunch(megapunch.skillId, currentAttackIndex++);

		Next();
	}

	public override void OnHitDown(Character downer)
	{
		if (downer == target) return;

		string downSeqName = megapunch.downSeqName;
		target.OnMegaPunchHitDown();

		SequenceManager.instance.Stop();
		SequenceManager.instance.Play(downSeqName, target, GameManager.GetOpponent(target), null);

		End();
	}

	public override void OnSeqFinished(USSequencer seq)
	{
		if (!GameManager.playing) return;

		base.OnSeqFinished(seq);
	}
}
