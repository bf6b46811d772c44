/*
 * Plays back a recorded match as a fight. On entry each boxer's attack results go to the replay
 * handler instead of the live one, and both characters are set up from the stored replay profiles.
 * AI, skills and character input are turned off, the first round is started by a coroutine after
 * one second, and break, round end and game end are synced with ReplayManager. Requesting the
 * result sends nothing to a server; it only shows the replay end UI. Leaving restores game speed,
 * UI, hit state and both characters.
 */
using SceneManagement = Champion.SceneManagement;
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using System;
using TelteRex;
using Evdebex;
using Evdebex.MatchRound;
using Evdebex.Xml;
using Evdebex.ExceptionCode;
using Evdebex.NewReplay;
using Champion.Game;

public class ReplayFightMode : FightMode
{
	public ReplayFightMode() : base(GameType.ReplayFightMode) { }
	public override bool pausable => true;
	public override MatchType matchType => MatchType.Replay_V2;

	/// <summary>
	/// Static, and reset to false on each entry into the mode.
	/// </summary>
	public static bool bForceQuit = false;

	protected override bool CheckAutoMode()
	{
		return false;
	}

	protected override void WriteGameResultEnemyData()
	{
	}

	public override void OnEnterMode()
	{
		base.OnEnterMode();

		bForceQuit = false;

		// Removing the live handler first means hits only update health during playback, not the
		// live game logic.
		foreach (Character boxer in GameManager.boxers)
		{
			boxer.onAttackResult -= MonoSingleton<GameManager>.instance.ProcAttackResult;
			boxer.onAttackResult += MonoSingleton<GameManager>.instance.ProcReplayResult;	//리플레이는 체력만 갱신 시키자
		}

		ReplayService.InitCharacter(GameManager.player, MonoSingleton<NewReplayManager>.instance.playerProfile);
		ReplayService.InitCharacter(GameManager.enemy, MonoSingleton<NewReplayManager>.instance.enemyProfile);
	}

	public override void OnLeaveMode()
	{
		ApplyDefaultIdle();
		TimeEx.gameSpeedBoostScale = TimeEx.DefaultTimeScale;

		UIRoundPanel panel = MonoSingleton<UIPanelManager>.instance.FindPanel("RoundPanel") as UIRoundPanel;
		if (panel != null)
		{
			panel.HideToolTip();
			panel.SwitchReplayUI(false);
		}

		// Playback ends before the characters are reset and put to sleep, and the ring scene is
		// cleared so the next background falls back to tier data.
		MonoSingleton<ReplayManager>.instance.OnEndReplay();

		MegaPunchHandler.isProcessingHit = false;
		ResetCharacter(GameManager.player);
		ResetCharacter(GameManager.enemy);

		GameManagerComponent<TournamentManager>.instance.ringScene = String.Empty;

		base.OnLeaveMode();
	}

	/// <summary>
	/// Adds or removes only the replay handler; the live attack handler is never re-attached here.
	/// </summary>
	protected override void AttachListeners(bool attach)
	{
		foreach (Character boxer in GameManager.boxers)
		{
			if (attach)
			{
				boxer.onAttackResult += MonoSingleton<GameManager>.instance.ProcReplayResult;
			}
			else
			{
				boxer.onAttackResult -= MonoSingleton<GameManager>.instance.ProcReplayResult;
			}
		}
	}

	///on back
	///turned off 'finish button'
	///use escape to skip
	public override bool Back()
	{
		//리플레이가 진행 중 일 때 체크
		//1.도중에 나가기.
		//2.승리.
		//3.라운드 승패 결과 화면에서 파이널 스코어를 위해 복기가 진행될 때.
		//4.결과존 및 Replay 자동 재생 중에는 뒤로가기 방지
		if (IsBackButtonDisabled())
		{
			return false;
		}

		// Outcomes: a disabled back button returns false. After the final round, back force-quits
		// the replay. After a round that is not the last, or between rounds, back only shows a
		// "not now" toast and returns true. While a round runs or is paused, back force-quits.
		// Both force-quit paths then go back through the scene manager.
		if (GameManager.roundEnd && MonoSingleton<ReplayManager>.instance.isEndGame)
		{
			MonoSingleton<GameManager>.instance.ForceQuitReplay();
		}
		else if (GameManager.roundEnd && !MonoSingleton<ReplayManager>.instance.isEndGame)
		{
			string toastMessage = GlobalVariables.StringTable.GetItem("FeedbackToast_NotNow");

			Champion.UI.Toast t = Champion.UI.Toast.Create(toastMessage);
			t.Show();
			return true;
		}
		else if (!GameManager.roundEnd && !GameManager.rounding && !GameManager.roundPaused)
		{
			string toastMessage = GlobalVariables.StringTable.GetItem("FeedbackToast_NotNow");
			Champion.UI.Toast t = Champion.UI.Toast.Create(toastMessage);
			t.Show();
			return true;
		}
		else
		{
			MonoSingleton<GameManager>.instance.ForceQuitReplay();
		}

		return MonoSingleton<GameManager>.instance.sceneManager.Back();
	}

	protected override void StartGame()
	{
		MonoSingleton<ReplayManager>.instance.OnStartReplay(matchType);
		// Started by name, so the string must stay equal to the coroutine's method name.
		StartCoroutine("OnReplayStart");

		ApplyAi();

		if (EventDelegateManager.available == true)
			EventDelegateManager.instance.Execute<RoundEventHandler>(EventExecuteID.GameStart,
				null, (x, y) => x.OnStartGame(matchType));
	}

	private IEnumerator OnReplayStart()
	{
		yield return YieldInstructionCache.WaitForSeconds(1);
		// Waits one second before the state machine gets the "roundStart" event.
		fsm.SendEvent("roundStart");
	}

	protected override void OnRoundStart()
	{
		// If the round system refuses the start, no event fires and the UI is not switched.
		if (MonoSingleton<GameManager>.instance.roundSystem.RoundStart() == false)
			return;

		if (EventDelegateManager.available == true)
			EventDelegateManager.instance.Execute<RoundEventHandler>(EventExecuteID.RoundStart,
				null, (x, y) => x.OnRoundStart());

		UIRoundPanel panel = MonoSingleton<UIPanelManager>.instance.FindPanel("RoundPanel") as UIRoundPanel;

		if (panel != null)
		{
			panel.ApplyInGameReplayUI();
		}

		MonoSingleton<InputManager>.instance.IsCharControlInputActivation = false;
		SkillActive(false);
	}

	protected override void OnRounding()
	{
		SoundManager.OnRounding();
	}

	protected override void OnBreakTimeStart()
	{
		base.OnBreakTimeStart();

		if (MonoSingleton<ReplayManager>.available == true)
		{
			MonoSingleton<ReplayManager>.instance.OnSyncBreakTime();
		}
	}

	protected override void OnRoundEnd()
	{
		base.OnRoundEnd();

		if (MonoSingleton<GameManager>.instance.roundSystem.IsLastRound() == true)
			MonoSingleton<ReplayManager>.instance.OnSyncGameResult();
	}

	protected override void OnEndGame()
	{
		base.OnEndGame();

		if (MonoSingleton<ReplayManager>.available == true)
			MonoSingleton<ReplayManager>.instance.OnSyncGameResult();
	}

	public override void SetGameSpeedBoost(bool enable)
	{
		base.SetGameSpeedBoost(enable);

		// Steps through the replay speed table and wraps around: with 3 entries, the index goes 0,
		// 1, 2, 0.
		if (MonoSingleton<ReplayManager>.instance.currentAccessTime >= MonoSingleton<Constants>.instance._replayGameSpeed.Length - 1)
			MonoSingleton<ReplayManager>.instance.currentAccessTime = 0;
		else
			MonoSingleton<ReplayManager>.instance.currentAccessTime++;

		TimeEx.gameSpeedBoostScale = MonoSingleton<ReplayManager>.instance.GetGameSpeed();
	}

	/// <summary>
	/// Marks the game as ended, which Back checks, and switches to the replay end UI; both happen
	/// only if the round panel exists.
	/// </summary>
	protected override void RequestGameResult()
	{
		UIRoundPanel panel = MonoSingleton<UIPanelManager>.instance.FindPanel(UIPanelManager.RoundPanelName) as UIRoundPanel;
		if (panel != null)
		{
			MonoSingleton<ReplayManager>.instance.isEndGame = true;
			panel.SwitchReplayUI(true);
		}
	}

	private IEnumerator SendGameResult()
	{
		yield return YieldInstructionCache.WaitForSeconds(2);
		MonoSingleton<GameManager>.instance.PrepareGameResult(modeId: ModeId);
	}

	protected override void ApplyAi()
	{
		//리플레이는 AI를 꺼야 한다.
		foreach (Character boxer in GameManager.boxers)
		{
			MonoSingleton<AiManager>.instance.DisableAgent(boxer);
		}
	}

	private void SkillActive(bool skillActive)
	{
		GameManager.player.isSkillActive = skillActive;
		GameManager.enemy.isSkillActive = skillActive;
	}

	private void ResetCharacter(Character character)
	{
		// Skips missing characters; otherwise it stops groggy and attack states, sets idle and
		// puts the boxer to sleep.
		if (character == null) return;

		character.GroggyStop();
		character.ResetAttackState();
		character.Idle();

		character.SleepBoxer(true);
	}

	public override string GetBackgroundName(SceneManagement.GameSceneData scene)
	{
		// Background order: the tournament ring scene, then the tier background, then the base
		// choice.
		if (!string.IsNullOrEmpty(GameManagerComponent<TournamentManager>.instance.ringScene))
		{
			return GameManagerComponent<TournamentManager>.instance.ringScene;
		}

		TierData data = TimeBox.GetTierData();
		if (data != null)
		{
			return data.BackGround;
		}

		return base.GetBackgroundName(scene);
	}
}
