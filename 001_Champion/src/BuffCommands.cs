/*
 * Defines four buff behaviors built on BaseBuff. ConcussionBuff blocks attacking and blocking,
 * slows weaving by a skill ability percentage, and copies the opponent's extra-block gear values
 * into active special values. RageDamageIncreaseBuff takes its duration and remaining time from
 * the target's rage gauge and exits once rage ends. WeavingBlockBuff disables weaving while it
 * lasts. WeavingStuckBuff lengthens its duration by the opponent's weaving-time gear level. For
 * ConcussionBuff and WeavingBlockBuff, OnExit fires the matching enable event and resets what
 * OnEnter changed.
 */
using Evdebex.InGame;
using UnityEngine;
using System.Collections.Generic;
using Evdebex.Skill;
using Evdebex.GameItem;
using Evdebex.MatchRound;
using Champion.NewReplay;
using Champion.UI;

public class ConcussionBuff : BaseBuff
{
	public ConcussionBuff(Character target, BuffItemData data, List<SkillAbilityItemData> abilitys, System.Action<BaseBuff> onExit = null) : base(target, data, abilitys, onExit)
	{
	}

	public override void OnEnter()
	{
		base.OnEnter();

		// Runs first so the player's action buttons refresh and any queued or held block is
		// cancelled as the buff begins.
		ProcDisableBlock();

		// Example: an ability value of 30 gives 1 - 0.3 = 0.7; a value of 100 or more clamps to 0,
		// which stops weaving.
		_target.weavingSpeed = Mathf.Max(0f, 1f - GetAbilityValue(SkillAbilityType.ConcussionWeavingSpeed) * 0.01f);

		if (MonoSingleton<EventDelegateManager>.available) {
			// Fires only when the event manager is available, and the matching EnableAttack in
			// OnExit has the same guard.
			MonoSingleton<EventDelegateManager>.instance.Execute<InGameEventHandler>(EventExecuteID.DisableAttack, null, (InGameEventHandler x, UnityEngine.EventSystems.BaseEventData y) => { x.OnDisableAttack(target); });
		}

		// For each SpecialExtraBlock option index on the opponent, the option's current value,
		// truncated to int, is added as that index's special extra value; OnExit removes them all
		// in one call.
		foreach (int index in _opponent.stats.GetOptionKeys(GearOptionType.SpecialExtraBlock))
			_opponent.stats.AddSpecialExtraOptionValue(GearOptionType.SpecialExtraBlock, (int)_opponent.stats.GetOptionValue(GearOptionType.SpecialExtraBlock, index), index);
	}

	private void ProcDisableBlock()
	{
		// Only the local player's UI needs a refresh, since blocking has just become unavailable.
		if (GameManager.IsPlayer(target))
		{
			MonoSingleton<UIPanelManager>.instance.BroadcastToCurPanel("RefreshActionButtonStates");
		}

		// Drops a queued block by clearing the whole command queue, so other queued commands go
		// with it.
		if (target.CheckQueueCommand(CommandID.Block))
		{
			target.ClearQueuedCommands();
		}

		// A block already in progress is broken, not just ended.
		if (target.CheckState(BoxerState.Block))
		{
			target.BlockBroken();
		}
	}

	public override void OnExit()
	{
		base.OnExit();

		if (GameManager.IsPlayer(target))
		{
			MonoSingleton<UIPanelManager>.instance.BroadcastToCurPanel("RefreshActionButtonStates");
		}

		// Resets to full speed, not to a value saved at entry.
		_target.weavingSpeed = 1f;


		if (MonoSingleton<EventDelegateManager>.available) {
			MonoSingleton<EventDelegateManager>.instance.Execute<InGameEventHandler>(EventExecuteID.EnableAttack, null, (InGameEventHandler x, UnityEngine.EventSystems.BaseEventData y) => { x.OnEnableAttack(target); });
		}

		 _opponent.stats.RemoveSpecialExtraOptionValue(GearOptionType.SpecialExtraBlock);
	}

	public override void OnAttackResult(AttackResult result)
	{
		if (!isStarted || Paused)
			return;
	}
}

public class RageDamageIncreaseBuff : BaseBuff
{
	public RageDamageIncreaseBuff(Character target, BuffItemData data, List<SkillAbilityItemData> abilitys, System.Action<BaseBuff> onExit = null) : base(target, data, abilitys, onExit)
	{
	}

	/// <summary>
	/// Reports no remove flags; the buff ends itself in OnUpdate once the target leaves rage.
	/// </summary>
	public override RemoveFlag removeFlags { get { return RemoveFlag.None; } }

	public override float Duration { get { return target.rageDuration; } }

	/// <summary>
	/// Remaining time follows the rage gauge: with rageDuration 10 and a gauge of 0.4 it is 4
	/// seconds.
	/// </summary>
	public override float RemainTime { get { return Mathf.Max(0, target.rageDuration * target.rageGauge); } }

	public override string GetRemainTimeString()
	{
		return null;
	}

	public override void OnUpdate()
	{
		// A knockdown pauses the buff (see OnAttackResult); it resumes only when the target is
		// standing and the round is running, and no time accrues while paused.
		if (Paused)
		{
			if (!target.isDown && GameManager.rounding)
				Paused = false;
			else
				return;
		}

		RunningTime += GameTime.deltaTime;

		// Exits as soon as rage is over, whatever RunningTime says.
		if (!target.isRage)
			OnExit();
	}

	public override void OnAttackResult(AttackResult result)
	{
		if (result.isDown)
			Paused = true;
	}

	public override void Reset()
	{
		// Only clears elapsed time; the pause state is kept.
		RunningTime = 0f;
	}
}

public class WeavingBlockBuff : BaseBuff
{
	public WeavingBlockBuff(Character target, BuffItemData data, List<SkillAbilityItemData> abilitys, System.Action<BaseBuff> onExit = null) : base(target, data, abilitys, onExit)
	{
	}

	public override void OnEnter()
	{
		base.OnEnter();

		// Refreshes the local player's buttons so weaving controls show the disabled state.
		if (GameManager.IsPlayer(_target))
		{
			MonoSingleton<UIPanelManager>.instance.BroadcastToCurPanel("RefreshActionButtonStates");
		}

		if (MonoSingleton<EventDelegateManager>.available) {
			MonoSingleton<EventDelegateManager>.instance.Execute<InGameEventHandler>(EventExecuteID.DisableWeaving, null, (InGameEventHandler x, UnityEngine.EventSystems.BaseEventData y) => { x.OnDisableWeaving(target); });
		}
	}

	public override void OnExit()
	{
		base.OnExit();

		if (GameManager.IsPlayer(_target))
		{
			MonoSingleton<UIPanelManager>.instance.BroadcastToCurPanel("RefreshActionButtonStates");
		}


		if (MonoSingleton<EventDelegateManager>.available) {
			MonoSingleton<EventDelegateManager>.instance.Execute<InGameEventHandler>(EventExecuteID.EnableWeaving, null, (InGameEventHandler x, UnityEngine.EventSystems.BaseEventData y) => { x.OnEnableWeaving(target); });
		}
	}
}

public class WeavingStuckBuff : BaseBuff
{
	public WeavingStuckBuff(Character target, BuffItemData data, List<SkillAbilityItemData> abilitys, System.Action<BaseBuff> onExit = null) : base(target, data, abilitys, onExit)
	{
	}

    protected override void CalcDuration()
    {
        // Example: an opponent weaving-time level of 200 gives a factor of 1 + 200 × 0.001 = 1.2,
        // so 5 seconds become 6. Base CalcDuration is not called, so the current Duration is
        // scaled as is.
        Duration *= 1f + GameManager.GetOpponent(target).stats.GetSpecialExtraLevel(GearOptionType.SpecialExtraWeavingTime) * 0.001f;
    }
}
