/*
 * Runs a tutorial flow driven by a PlayMaker state machine. OnMaximumLvInit knocks the player
 * down, binds the FSM's variables into fields and seeds the default AI id from the selected NPC.
 * Update then mirrors each fighter's current side into FSM strings and, while evade checking is
 * on, adds elapsed time to an FSM float. The other methods act as flow steps: they restore health,
 * swap the enemy AI, test whether an evade is possible, chain fades and dimming before sending
 * "Continue", and show progress text built from the repeat counters. OnExit undoes the fade,
 * dimming, belt effect, positions and camera mode.
 */
using System.Collections;
using System.Collections.Generic;
using HutongGames.PlayMaker;
using Evdebex.StringTable;
using Evdebex.Xml;
using UnityEngine;

public class MaximumLvFlow : TutorialBase
{
	[SerializeField]
	protected ViewFadeEffect fade;
	[SerializeField]
	protected GameObject beltEffect;
	protected GameObject createBeltEffect;
	/// <summary>
	/// Filled in OnMaximumLvInit; Update and the refresh methods read and write the FSM through
	/// these references.
	/// </summary>
	private FsmInt _currentRepeatCount;
	private FsmString _npcAttackSide;
	private SideType _npcAttackSideType;
	private FsmString _pcAttackSide;
	private SideType _pcAttackSideType;
	private FsmFloat _currentEvadeTutorialTime;
	private bool isEvadeCheckStart;
	private FsmBool _checkEvadeExecutable;
	private FsmInt _defaultAIId;
	private FsmInt _needAttackCount;

	protected void OnMaximumLvInit()
	{
		GameManager.player.curDP = 0f;
		MonoSingleton<GameManager>.instance.OnHitDown();
		GameManager.player.ImmediatelyDown("Downrecoveryfront0loof_L", SideType.Left, AttackType.Uppercut);
		if (_fsm != null)
		{
			_currentRepeatCount = _fsm.FsmVariables.GetFsmInt("currentRepeatCount");
			_npcAttackSide = _fsm.FsmVariables.GetFsmString("npcAttackSide");
			_pcAttackSide = _fsm.FsmVariables.GetFsmString("pcAttackSide");
			_currentEvadeTutorialTime = _fsm.FsmVariables.GetFsmFloat("currentEvadeTutorialTime");
			_checkEvadeExecutable = _fsm.FsmVariables.GetFsmBool("checkEvadeExecutable");
			_defaultAIId = _fsm.FsmVariables.GetFsmInt("defaultAIId");
			_needAttackCount = _fsm.FsmVariables.GetFsmInt("needAttackCount");
			FsmGameObject fsmGameObject = _fsm.FsmVariables.GetFsmGameObject("PlayerObject");
			fsmGameObject.Value = GameManager.player.cachedGameObject;
		}
		// The FSM's defaultAIId is overwritten only when an NPC is selected; otherwise the FSM
		// keeps its own value.
		if (MonoSingleton<Npc>.instance.selected != null)
		{
			_defaultAIId.Value = MonoSingleton<Npc>.instance.selected.aiUID;
		}
		if (MonoSingleton<GameManager>.instance.curGameMode is FightMode)
		{
			(MonoSingleton<GameManager>.instance.curGameMode as FightMode).PreloadImmediately();
		}
	}

	private void Update()
	{
		// The cached side means the FSM string is written only when the side changes to a nonzero
		// value; a zero side keeps the last value.
		if (GameManager.player != null && GameManager.player.curSide != 0 && GameManager.player.curSide != _pcAttackSideType)
		{
			_pcAttackSideType = GameManager.player.curSide;
			_pcAttackSide.Value = _pcAttackSideType.ToString();
		}
		if (GameManager.enemy != null && GameManager.enemy.curSide != 0 && GameManager.enemy.curSide != _npcAttackSideType)
		{
			_npcAttackSideType = GameManager.enemy.curSide;
			_npcAttackSide.Value = _npcAttackSideType.ToString();
		}
		if (isEvadeCheckStart)
		{
			// Grows only while SetEvadeCheckStart(true) is in effect and is never reset here, so
			// the FSM must clear it between attempts.
			_currentEvadeTutorialTime.Value += Time.deltaTime;
		}
	}

	public void OnFullRecovery()
	{
		GameManager.player.FullUpHealthRecovery();
		GameManager.enemy.FullUpHealthRecovery();
	}

	public void SetEvadeCheckStart(bool isOn)
	{
		isEvadeCheckStart = isOn;
	}

	public void ApplyAI(int aiIndex)
	{
		MonoSingleton<AiManager>.instance.SelectAi(GameManager.enemy, aiIndex);
	}

	public void OnCheckEvadeExecutable()
	{
		if (GameManager.player != null)
		{
			// True when an evade in either direction could run right now.
			_checkEvadeExecutable.Value = (GameManager.player.CheckExecutable(CommandID.Evade_L) || GameManager.player.CheckExecutable(CommandID.Evade_R));
		}
	}

	protected void OnDownRecoverySeq()
	{
		UIRoundPanel roundPanel = MonoSingleton<UIPanelManager>.instance.FindPanel("RoundPanel") as UIRoundPanel;
		if (roundPanel != null)
		{
			roundPanel.SetDownUI(true);
		}
	}

	protected void OnGameEnd()
	{
		MonoSingleton<GameManager>.instance.PracticeModeEnd();
		MonoSingleton<SequenceManager>.instance.OnGameResult(true, true);
	}

	protected void OnDownStart()
	{
		GameManager.player.curDP = 0f;
		GameManager.player.OnDown();
	}

	public void SetTimeScaleEx(float scale)
	{
	}

	protected void OnDownRecoveryCompleted()
	{
		// If the player is already up, nothing happens. Otherwise the recovery is forced and
		// queued commands are cleared, so inputs buffered during the down do not run afterwards.
		if (GameManager.player.isDown)
		{
			MonoSingleton<SequenceManager>.instance.SetPlaybackTime(1f);
			GameManager.player.ApplyForceDownRecovery(true);
			GameManager.player.ClearQueuedCommands();
		}
	}

	/// <summary>
	/// Unlike OnFadeOut, the screen stays faded and dimmed: there is no fade-in and no "Continue"
	/// event.
	/// </summary>
	protected void OnlyFadeOut()
	{
		fade.enabled = true;
		fade.FadeEffectStart(FadeEffectType.Fade_Out, OnFadeOutCompleted);
	}

	protected void OnFadeOutCompleted()
	{
		UIWaitResponse.instance.Dimmed(true, 1f);
	}

	protected void OnFadeInCompleted()
	{
		UIWaitResponse.instance.Dimmed(false, 0.47f);
	}

	protected void OnStopSeq()
	{
		if (GameManager.player != null && GameManager.player.cachedGameObject != null)
		{
			// Re-enables the player's own state machine before the sequence stops and the
			// character is reset.
			PlayMakerFSM component = GameManager.player.cachedGameObject.GetComponent<PlayMakerFSM>();
			if (component != null)
			{
				component.enabled = true;
			}
		}
		MonoSingleton<SequenceManager>.instance.Stop();
		MonoSingleton<GameManager>.instance.ResetCharacter();
	}

	protected void OnFadeOut()
	{
		fade.enabled = true;
		// Starts the chain fade-out, then OnFadeIn (undim and fade in), then OnFadeEnd, which
		// sends "Continue" to the flow.
		fade.FadeEffectStart(FadeEffectType.Fade_Out, OnFadeIn);
	}

	protected void OnFadeIn()
	{
		UIWaitResponse.instance.Dimmed(false, 0.47f);
		fade.FadeEffectStart(FadeEffectType.Fade_In, OnFadeEnd);
	}

	protected void OnFadeEnd()
	{
		fade.enabled = false;
		SendEvent("Continue");
	}

	public override void OnExit()
	{
		fade.enabled = false;
		UIWaitResponse.instance.Dimmed(false, 0.47f);
		// The belt effect is destroyed only if one was created.
		if (createBeltEffect != null)
		{
			GameObjectUtils.SafeDestroy(createBeltEffect);
		}
		MonoSingleton<GameManager>.instance.ResetPosition();
		// Checks availability first, so the camera reset is skipped if the mode manager no longer
		// exists.
		if (MonoSingleton<GameModeManager>.available)
		{
			MonoSingleton<GameModeManager>.instance.ApplyCameraMode(null);
		}
	}

	protected void ShowBeltEffect()
	{
	}

	protected void ShowBelt()
	{
	}

	public void OnRefreshRepeatCount(string localizationKey)
	{
		// Does nothing when the FSM has no currentRepeatCount variable. Example: a count of 3 and
		// a needAttackCount of 10 are passed as the two format arguments.
		if (!_currentRepeatCount.IsNone)
		{
			TutorialUI.instance.ProgressInfoActive(true);
			TutorialUI.instance.ProgressInfo(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format(localizationKey, _currentRepeatCount.Value, _needAttackCount.Value));
		}
	}

	public void OnRefreshFreeAttack(string localizationKey)
	{
		TutorialUI.instance.ProgressInfoActive(true);
		TutorialUI.instance.ProgressInfo(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(localizationKey));
	}

	public void OnHideProgressInfo(bool active)
	{
		TutorialUI.instance.ProgressInfoActive(active);
	}

	private IEnumerator OnEnemyJabRepeat()
	{
		bool isLeft = true;
		// Alternates Jab_L and Jab_R every 0.25 seconds, about four jabs a second. The side still
		// flips while the enemy is null.
		while (true)
		{
			if (GameManager.enemy != null)
			{
				GameManager.enemy.Command((!isLeft) ? CommandID.Jab_R : CommandID.Jab_L, string.Empty);
			}
			isLeft = !isLeft;
			yield return YieldInstructionCache.WaitForSeconds(0.25f);
		}
	}

	public void OnStopEnemyJabRepeat()
	{
		// Stops by name, so it matches a coroutine started under the string "OnEnemyJabRepeat".
		StopCoroutine("OnEnemyJabRepeat");
	}

	private void OnSkipMaximumLvTutorial()
	{
		TelteRexController.Instance.Restart();
		MonoSingleton<GameManager>.instance.ResetAbuse();
	}
}
