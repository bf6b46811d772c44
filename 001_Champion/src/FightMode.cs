/*
 * Abstract base for fight game modes, driving a PlayMaker state machine through loading, rounds
 * and the end-of-match result. OnEnterMode points the machine at this mode and waits for the scene
 * change to finish. The Preload coroutine then warms up effects, UI and sequences, compiles each
 * boxer's assets, and holds for a minimum loading time before StartGame begins replay recording
 * and AI and sends "roundReady". The protected On… handlers carry out round steps against
 * GameManager's round system, while the public …Event methods only forward event names to the
 * machine. The flags isLoading, isPlayingKOEffect and isPlayingPreGameResult gate the back button,
 * rounding and the final result request.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using System.Collections;
using System.Collections.Generic;
using HutongGames.PlayMaker;
using Evdebex;
using Evdebex.MatchRound;
using Evdebex.StringTable;
using Evdebex.Tutorial;
using TelteRex;
using Champion;
using Champion.NewReplay;
using Champion.SceneManagement;
using Champion.UI;


public abstract class FightMode : GameMode {

	/// <summary>
	/// Holds the machine's "targetMode" variable; SetCurrentMode fills it with the current mode's
	/// game object.
	/// </summary>
	protected FsmGameObject targetObject;
	/// <summary>
	/// Machine that receives every event sent through SendFsmEvent; OnEnterMode sends "menu" to it
	/// directly.
	/// </summary>
	[SerializeField] protected PlayMakerFSM fsm;
	/// <summary>
	/// Enabled only while OnContinueRound's fade runs; OnFadeEnd and OnLeaveMode switch it off
	/// again.
	/// </summary>
	[SerializeField] protected ViewFadeEffect fade;

	/// <summary>
	/// Base effect names; PreRenderingSkillEffect copies them into a set, adds each boxer's skill
	/// effects and creates every distinct name once.
	/// </summary>
	protected string[] preloadEffectNames = {
		"PH2_Normail_j", "PH2_Normail_H", "PH2_Normail_U",
		"Hp_plus", "Megapunch_bgfx"
	};
	
	/// <summary>
	/// Panels handed to UIPanelManager.Preload by name during PreloadOnLoading.
	/// </summary>
	protected string[] preloadUI = {
		"IntroPlayerPanel",
		"RoundPanel"
	};

	/// <summary>
	/// Sequence names that PreloadOnLoading passes one by one to SequenceManager.Preload.
	/// </summary>
	protected string[] preloadSequence = {
		"BreakTime_Base",
		"BreakTime_Select_Cure_NPC",
		"BreakTime_Select_Cure_PC",
		"BreakTime_Select_Fury_NPC",
		"BreakTime_Select_Fury_PC",
		"BreakTime_Select_NextRound_NPC",
		"BreakTime_Select_NextRound_PC",
		"State_Groggywarning_NPC",
		"State_Groggywarning_PC",
		"BlockBreak_NPC",
		"BlockBreak_PC",
		"State_Groggywarning_PC",
		"PerfectBlock_Jab",
		"PerfectBlock_Hook",
		"Block_Uppercut",
		"Block_Jab",
		"Block_Hook",
		"Block_Uppercut",
		"Victory_KO",
		"Victory_TKO",
		"Lose_KO",
		"Lose_TKO"
	};
	
	/// <summary>
	/// Effects created while pre-rendering; DestroyPreloadEffects destroys each and empties the
	/// list, so every preload pass starts from an empty list.
	/// </summary>
	protected List<EffectObject> preloadEffectList = new List<EffectObject>();

	/// <summary>
	/// Set by OnPreGameResult and cleared by StartGame; while true, rounding reports false, Back is
	/// refused and OnGameResult may run.
	/// </summary>
	private bool isPlayingPreGameResult = false;

	/// <summary>
	/// Set by OnKO for the pause before the result, cleared by OnPreGameResult and StartGame;
	/// blocks the back button meanwhile.
	/// </summary>
	private bool isPlayingKOEffect;

	/// <summary>
	/// Fills the enemy side of the result; OnGameResult calls it after the KO and player data are
	/// written.
	/// </summary>
	protected abstract void WriteGameResultEnemyData();
	/// <summary>
	/// Sends the result request; also the retry action of the client-error popup in
	/// OnRequestGameResultError.
	/// </summary>
	protected abstract void RequestGameResult();

	public FightMode(GameType fightType) : base(fightType) {
	}

	public PlayMakerFSM FSM {
		get { return fsm; }
	}

	public ViewFadeEffect Fade {
		get { return fade; }
	}

	/// <summary>
	/// True from PreloadOnLoading until OnPreloadingDone; IsBackButtonDisabled refuses Back while
	/// it holds.
	/// </summary>
	public bool isLoading { get; private set; }

	/// <summary>
	/// Story unless overridden; StartGame passes it to GameManager.SetMatchType and to the
	/// GameStart event handlers.
	/// </summary>
	public virtual MatchType matchType {
		get { return MatchType.Story; }
	}

	public override bool isShowEnemy {
		get { return true; }
	}

	public override bool isCheckTutorial {
		get { return false; }
	}

	public override bool showToastOnEnterMode {
		get { return false; }
	}

	/// <summary>
	/// During the pre-result stage this reports false whatever the base mode says.
	/// </summary>
	public override bool rounding {
		get {
			if (isPlayingPreGameResult)
				return false;
			else
				return base.rounding;
		}
	}

	/// <summary>
	/// Undoes entering: drops the runtime sequence, returns the frame rate from the 60 set in
	/// PreloadOnLoading to 30 and unhooks attack listeners.
	/// </summary>
	public override void OnLeaveMode() {
		MonoSingleton<SequenceManager>.instance.RemoveRuntimeSequence();
		Application.targetFrameRate = 30;
		AttachListeners(false);
		SequenceManager.Reset();
		fade.enabled = false;
	}

	public override void OnEnterMode() {
		base.OnEnterMode();
		// The target variable is set before "menu" is sent, so the menu state already finds
		// targetMode pointing at this mode.
		SetCurrentMode();
		fsm.SendEvent("menu");
		// One-shot subscription: OnSceneChangeEnd removes itself, so preloading starts once per
		// entry.
		MonoSingleton<GameManager>.instance.onSceneChangeEnd += OnSceneChangeEnd;
		AttachListeners(true);
	}

	void OnSceneChangeEnd(GameSceneData scene) {
		MonoSingleton<GameManager>.instance.onSceneChangeEnd -= OnSceneChangeEnd;
		
		PreloadAsync();
	}

	protected void PreloadAsync() {
		// Started by name, so the coroutine can also be stopped by the name "Preload".
		StartCoroutine("Preload");
	}

	/// <summary>
	/// Hooks or unhooks GameManager.ProcAttackResult on every boxer; enter and leave must pair true
	/// with false, or a boxer reports twice.
	/// </summary>
	protected virtual void AttachListeners(bool attach) {
		foreach (Character boxer in GameManager.boxers) {
			if (attach)
				boxer.onAttackResult += MonoSingleton<GameManager>.instance.ProcAttackResult;
			else
				boxer.onAttackResult -= MonoSingleton<GameManager>.instance.ProcAttackResult;
		}
	}

	protected void SendFsmEvent(string eventName) {
		// Lets event wrappers run safely when no machine is assigned.
		if (FSM != null) {
			FSM.SendEvent(eventName);
		}
	}

	public override string GetBackgroundName(GameSceneData scene) {
		// A tier background, when present, replaces the scene's default background.
		TierData data = TimeBox.GetTierData();
		if (data != null) {
			return data.BackGround;
		}
		else {
			return base.GetBackgroundName(scene);
		}
	}

	public void PreloadImmediately() {
		StartCoroutine(DoPreloadImmediately());
	}

	/// <summary>
	/// Waits one frame after the warm-up before destroying the pre-rendered effects, giving them a
	/// frame in the scene.
	/// </summary>
	private IEnumerator DoPreloadImmediately() {
		PreloadOnLoading();
		yield return null;
		DestroyPreloadEffects();
	}

	public override void PreProcessor() {
		base.PreProcessor();
		LoadingPanelInfo[] _infos = MonoSingleton<Constants>.instance._loadingPanelInfos;
		string _targetSceneName = "InGameLoadingPanel";
		string _targeLoadingInfo = UIInGameLoadingPanel.GetPanelNameByPlayerLevel(_infos, _targetSceneName);
	}
	
	private IEnumerator Preload() {
		// Deadline for the minimum loading time; with a 3 s minimum and 1.2 s of work the
		// coroutine waits the remaining 1.8 s, and with 4 s of work it does not wait.
		float loadingTime = Time.realtimeSinceStartup + MonoSingleton<Constants>.instance._InGameLoadingTimeMin;
		
		PreloadOnLoading();
		// Here the warm-up effects are destroyed in the same frame they were created, before pools
		// are initialised.
		DestroyPreloadEffects();
		
		MonoSingleton<PoolExtension>.instance.InitPools();

		// Each boxer gets a fresh PreloadData compiled by itself, its opponent and VipManager
		// against that boxer's object. The boxer loads first and SequenceManager second, each
		// awaited, so boxers are handled strictly one after another.
		foreach (Character boxer in GameManager.boxers) {

			var data = new PreloadData();			
			boxer.Compile(boxer.gameObject, data);
			var opponent = GameManager.GetOpponent(boxer);
			if (opponent != null)
				opponent.Compile(boxer.gameObject, data);
			MonoSingleton<VipManager>.instance.Compile(boxer.gameObject, data);
			
			boxer.Preload(data);
			yield return new WaitUntil(() => boxer.isDone);
			
			MonoSingleton<SequenceManager>.instance.Preload(data);
			yield return new WaitUntil(() => MonoSingleton<SequenceManager>.instance.isDone);
		}
		
		// Panel bring-in must finish before the game can start.
		while (MonoSingleton<UIPanelManager>.instance.isBringing) {
			yield return null;
		}

		float waitTime = loadingTime - Time.realtimeSinceStartup;
		if (0f < waitTime) {
			yield return YieldInstructionCache.WaitForSeconds(waitTime);
		}
		
		OnPreloadingDone();
		yield return null;
	}

	/// <summary>
	/// Sets isLoading and unloads memory, then pre-renders pooled hit and flash effects.
	/// </summary>
	protected virtual void PreloadOnLoading() {
		isLoading = true;
		MemoryManager.UnloadAll(true);

		MonoSingleton<PoolExtension>.instance.PreRendering(this, "HitEffect");
		MonoSingleton<PoolExtension>.instance.PreRendering(this, "FlashEffect");
		GameObject pool = GameObject.Find("/GameData/Pools");
		if (pool != null) {
			// The pool root is placed at (3000, 500, 0), the same point damage labels are moved
			// to, before skill effects are created under it.
			pool.transform.localPosition = new Vector3(3000, 500, 0);
			PreRenderingSkillEffect(pool);
		}

		foreach (string panelName in preloadUI) {
			MonoSingleton<UIPanelManager>.instance.Preload(panelName);
		}

		foreach (string sequence in preloadSequence) {
			MonoSingleton<SequenceManager>.instance.Preload(sequence);
		}

		OnPreEffectLoading();

		MonoSingleton<GameManager>.instance.OnFakeFunctionCall();
		// Fights run at 60 fps until OnLeaveMode restores 30.
		Application.targetFrameRate = 60;
	}

	void DestroyPreloadEffects() {
		for (int i = 0; i < preloadEffectList.Count; i ++) {
			EffectObject e = preloadEffectList[i];
			e.Destroy();
		}
		
		preloadEffectList.Clear();
	}

	/// <summary>
	/// Shows a damage label from the DamageEffect pool, moves it to the warm-up point and sends
	/// Init(0); DontRequireReceiver keeps prefabs without Init from raising an error. A null result
	/// is ignored.
	/// </summary>
	private void OnPreDamageLabelLoading(string prefabName) {
		GameObject tempObj = MonoSingleton<UIPanelManager>.instance.ShowEffect(prefabName, string.Empty, PoolExtension.PoolName.DamageEffect);
		
		if (tempObj == null) {
			return;
		}
		else {
			tempObj.transform.position = new Vector3(3000f, 500f, 0f);
			tempObj.SendMessage("Init", 0, SendMessageOptions.DontRequireReceiver);
		}
	}

	private void OnPreEffectLoading() {
		OnPreDamageLabelLoading(UIRoundPanel.DamageLabelPrefabName1);
		OnPreDamageLabelLoading(UIRoundPanel.DamageLabelPrefabName2);
		OnPreDamageLabelLoading(UIRoundPanel.DamageLabelPrefabName3);
		OnPreDamageLabelLoading(UIRoundPanel.DamageLabelPrefabName4);
	}

	/// <summary>
	/// Characters are reset before StartGame, so the match begins from fresh character state.
	/// </summary>
	protected virtual void OnPreloadingDone() {
		isLoading = false;
		MonoSingleton<GameManager>.instance.ResetCharacter();
		StartGame();
	}

	protected void PreRenderingSkillEffect(GameObject parent) {
		// With hit effects off nothing is created and preloadEffectList stays empty.
		if (!Options.hitEffect) return;
		
		// The set merges duplicates between base names and skill effects, so each effect is
		// created once; names whose Create returns null are skipped.
		HashSet<string> names = new HashSet<string>(preloadEffectNames);
		foreach (Character boxer in GameManager.boxers) {
			boxer.skillSystem.CompilePreloads(names);
		}
		
		foreach (string name in names) {
			EffectObject effect = EffectObject.Create(parent, name);
			if (effect != null) {
				effect.playbackSpeed = 1.0f;
				effect.Preload(null);
				preloadEffectList.Add(effect);
			}
		}
	}

	/// <summary>
	/// Quits, resets, then forces navigation back, in that order.
	/// </summary>
	protected virtual void EndGameOnError() {
		MonoSingleton<GameManager>.instance.QuitGame();
		MonoSingleton<GameManager>.instance.Reset();
		MonoSingleton<GameManager>.instance.ForceBack();
	}

	protected void SetCurrentMode() {
		targetObject = fsm.FsmVariables.FindFsmGameObject("targetMode");
		targetObject.Value = MonoSingleton<GameModeManager>.instance.curGameMode.gameObject;
	}

	/// <summary>
	/// Starts recording with both profiles and the background, clears the result flags, resets
	/// break-time choices and gives the enemy AI control. Then it fires GameStart, sends
	/// "roundReady" and shows the intro panel.
	/// </summary>
	protected virtual void StartGame() {
		MonoSingleton<NewReplayManager>.instance.playerProfile = ReplayService.MakePlayerProfile();
		MonoSingleton<NewReplayManager>.instance.StartRecording(
			MonoSingleton<NewReplayManager>.instance.playerProfile,
			MonoSingleton<NewReplayManager>.instance.enemyProfile,
			GetBackgroundName(null));

		isPlayingKOEffect = false;
		isPlayingPreGameResult = false;

		MonoSingleton<GameManager>.instance.SetMatchType(matchType);

		MonoSingleton<StaffManager>.instance.ResetBreakTimeSelectionData();

		ApplyAi();

		if (MonoSingleton<EventDelegateManager>.available) {
			MonoSingleton<EventDelegateManager>.instance.Execute<RoundEventHandler>(
				EventExecuteID.GameStart, null,
				(x, y) => x.OnStartGame(matchType));
		}

		SendFsmEvent("roundReady");

		MonoSingleton<UIPanelManager>.instance.BringInPanel("IntroPlayerPanel", null);
		MonoSingleton<SequenceManager>.instance.OnGameStart();
	}

	/// <summary>
	/// Moves the machine on only when GameManager reports the player ready.
	/// </summary>
	protected virtual void OnPlayerReady() {
		if (MonoSingleton<GameManager>.instance.PlayerReady()) {
			SendFsmEvent("continue");
		}
	}

	protected virtual void OnInfiniteModeStart() {
		if (MonoSingleton<GameManager>.instance.InfiniteModeStart()) {
			SendFsmEvent("continue");
		}
	}

	protected virtual void OnEndGame() {
		MonoSingleton<GameManager>.instance.QuitGame();
	}

	protected virtual void OnBreakTimeStart() {
		// Break time is skipped entirely in replay matches.
		if (MonoSingleton<GameManager>.instance.isReplayMatch)
			return;
		
		if (MonoSingleton<GameManager>.available && MonoSingleton<GameManager>.instance.breakTimeSystem != null) {
			MonoSingleton<GameManager>.instance.breakTimeSystem.Start();

			// The break-time tutorial appears only when tutorials are in use, none is showing and
			// it was not cleared.
			if (TutorialManager.Use && TutorialManager.Current == null
			                        && !MonoSingleton<TutorialManager>.instance.IsTutorialClear(TutorialID.FUNCTION_BREAKTIME)) {
				MonoSingleton<TutorialManager>.instance.Show(TutorialID.FUNCTION_BREAKTIME);
			}
		}
	}

	protected virtual void OnRoundStart() {
		// Input is enabled only when RoundStart succeeds, but the RoundStart event fires either
		// way.
		if (MonoSingleton<GameManager>.instance.roundSystem.RoundStart()) {
			MonoSingleton<InputManager>.instance.IsCharControlInputActivation = true;
		}

		if (MonoSingleton<EventDelegateManager>.available) {
			MonoSingleton<EventDelegateManager>.instance.Execute<RoundEventHandler>(
				EventExecuteID.RoundStart, null, (x, y) => x.OnRoundStart());
		}
	}

	public virtual void OnFight() {
		SendFsmEvent("fight");
	}

	protected virtual void OnRoundFightNotify() {
		MonoSingleton<GameManager>.instance.roundSystem.RoundFightNotify();
		// Adds a 0.3 s wait to the replay at the current game time.
		MonoSingleton<NewReplayManager>.instance.Record(new NewReplayEventWaitForSeconds(
			GameTime.totalTime, 0.3f));
	}

	protected virtual void OnRounding() {
		AiManager.OnRounding();
		SoundManager.OnRounding();
	}

	protected virtual void OnRoundEnd() {
		// Unlike round start, both disabling input and the RoundEnd event depend on RoundEnd
		// succeeding.
		if (MonoSingleton<GameManager>.instance.roundSystem.RoundEnd()) {
			MonoSingleton<InputManager>.instance.IsCharControlInputActivation = false;

			if (MonoSingleton<EventDelegateManager>.available) {
				MonoSingleton<EventDelegateManager>.instance.Execute<RoundEventHandler>(
					EventExecuteID.RoundEnd, null, (x, y) => x.OnRoundEnd());
			}
		}
	}

	protected virtual void OnMegaPunch() {
		SoundManager.OnMegaPunch();
	}

	protected virtual void OnMegapunchResume() {
		MonoSingleton<GameManager>.instance.roundSystem.Resume();
	}

	protected virtual void OnNotifyRoundResume() {
		MonoSingleton<GameManager>.instance.roundSystem.NotifyRoundResume();
	}

	protected virtual void OnRoundResume() {
		MonoSingleton<GameManager>.instance.roundSystem.RoundResume();

		if (MonoSingleton<EventDelegateManager>.available) {
			MonoSingleton<EventDelegateManager>.instance.Execute<RoundEventHandler>(
				EventExecuteID.RoundResumeAfterDown, null, (x, y) => x.OnRoundResumeAfterDown());
		}
		
		MonoSingleton<NewReplayManager>.instance.Record(new NewReplayEventWaitForSeconds(
			GameTime.totalTime, 0.3f));
	}

	protected virtual void OnRoundCountNotify() {
		if (MonoSingleton<GameManager>.instance.roundSystem.RoundCountNotify()) {
			MonoSingleton<InputManager>.instance.IsCharControlInputActivation = false;
		}
		
		// Records a 2.5 s replay wait whether or not the count notification succeeded.
		MonoSingleton<NewReplayManager>.instance.Record(new NewReplayEventWaitForSeconds(
			GameTime.totalTime, 2.5f));
	}

	public virtual void OnContinueRound() {
		// Does nothing unless both UI and sequence managers exist.
		if (!MonoSingleton<UIPanelManager>.available || !MonoSingleton<SequenceManager>.available)
			return;
		
		fade.enabled = true;
		// The sequence is stopped and the NPC intro ended inside the fade-out callback, so the
		// switch happens while the screen is faded; the fade-in then ends in OnFadeEnd.
		fade.FadeEffectStart(FadeEffectType.Fade_Out, delegate {
			fade.FadeEffectStart(FadeEffectType.Fade_In, OnFadeEnd);
			MonoSingleton<SequenceManager>.instance.Stop();
			MonoSingleton<SequenceManager>.instance.OnRoundIntroNpcEnd();
		});
	}

	/// <summary>
	/// Each singleton is checked on its own, so a missing one does not stop the others from
	/// resetting.
	/// </summary>
	protected void OnResetRoundIntro() {
		if (MonoSingleton<SequenceManager>.available) {
			MonoSingleton<SequenceManager>.instance.Stop();
		}
		if (MonoSingleton<GameManager>.available) {
			MonoSingleton<GameManager>.instance.ResetPosition();
		}
		if (MonoSingleton<GameCamera>.available) {
			MonoSingleton<GameCamera>.instance.Reset();
		}
	}

	void OnFadeEnd() {
		fade.enabled = false;
	}

	protected virtual void OnKO() {
		MonoSingleton<GameManager>.instance.roundSystem.KoEvent();
		isPlayingKOEffect = true;
		// GameManager's GameResult runs by name after 2 s; until then isPlayingKOEffect keeps Back
		// disabled.
		MonoSingleton<GameManager>.instance.Invoke("GameResult", 2f);
	}

	public virtual bool CalcPlayerWin() {
		bool isPlayerWin = false;
		// On KO the winner is whoever is not down.
		if (MonoSingleton<GameManager>.instance.isKO) {
			isPlayerWin = (!GameManager.IsPlayer(MonoSingleton<GameManager>.instance.downPlayer));

		} else {
			//승패 계산식
			float playerHp = GameManager.player.normalizeHP;
			float enemyHp = GameManager.enemy.normalizeHP;
			float playerDp = GameManager.player.normalizeDP;
			float enemyDp = GameManager.enemy.normalizeDP;

			// Without KO, lower normalized HP loses, higher HP wins, and equal HP goes to DP.
			// Player 0.5 vs 0.5 HP with DP 0.4 vs 0.3 wins; equal HP and equal DP counts as a
			// loss.
			if (playerHp < enemyHp) {
				isPlayerWin = false;
			} else {
				if (playerHp > enemyHp || playerDp > enemyDp) {
					isPlayerWin = true;
				} else {
					isPlayerWin = false;
				}
			}
		}

		return isPlayerWin;
	}
	


	/// <summary>
	/// Records the player's main glove, gear slots 1 and 2, stats and skills, then stores the
	/// attribute as RecentlyPlayerGameResult.
	/// </summary>
	void WriteGameResultPlayerData() {
		GameManager.player.gameResultAttribute.equippedGlove = MonoSingleton<GameItemManager>.instance.GetMainGlove();
		GameManager.player.gameResultAttribute.equippedGloveSlot1 = 
			MonoSingleton<GameItemManager>.instance.GetGearItemFromSlotIdx(1);
		GameManager.player.gameResultAttribute.equippedGloveSlot2 = 
			MonoSingleton<GameItemManager>.instance.GetGearItemFromSlotIdx(2);
		GameManager.player.gameResultAttribute.Stat = MonoSingleton<PCDataManager>.instance.stats;
		GameManager.player.gameResultAttribute.Skills = GameManager.player.GetAllSkillItem();
		MonoSingleton<GameManager>.instance.RecentlyPlayerGameResult = GameManager.player.gameResultAttribute;
	}

	/// <summary>
	/// Only when the KO came from a mega punch is the winner's mega punch score set to ABJECTION.
	/// </summary>
	void WriteGameResultKOData() {
		if (MonoSingleton<GameManager>.instance.isKO) {
			Character downPlayer = MonoSingleton<GameManager>.instance.downPlayer;
			Character winner = GameManager.GetOpponent(downPlayer);
			
			if (downPlayer.isMegaPunchDown)
				winner.gameResultAttribute.megaPunchScore = MegaPunchScore.ABJECTION;
		}
	}
	
	private void AttackLog() {
	}

	/// <summary>
	/// Successful results are ignored. Client errors show an OK/cancel popup with the error code,
	/// where OK retries RequestGameResult and cancel restarts; every other tag shows the generic
	/// server-failure popup.
	/// </summary>
	protected virtual void OnRequestGameResultError(MaldivesResult result) {
		if (result.isSuccess)
			return ;

		switch (result.errorTag) {
			case MaldivesResult.ErrorTag.CLIENT : 
				string errorCodeString = "ClientErrorCode";
				string txtTitle = StringTable.Instance.GetItem("Popup_Error_Title");
				string txtMessage = StringTable.Instance.Format("Popup_GameResultError_Desc", errorCodeString, result.errorCode);
				UIPopupUtil.ShowCommonPopup(txtTitle, txtMessage, CommonPopupType.OK_CANCEL,
					RequestGameResult, TelteRexController.Instance.Restart);
				break;

			default : 
				UIPopupShortcut.CreateServerRequestFailed(result);
				break;
		}
	}

	void OnGameResult() {
		// Runs only after OnPreGameResult has set the flag; the data is written KO first, then
		// player, then enemy, before the request.
		if (!isPlayingPreGameResult)
			return ;
		
		WriteGameResultKOData();
		WriteGameResultPlayerData();
		WriteGameResultEnemyData();
		
		RequestGameResult();

		if (MonoSingleton<GameManager>.instance.isPlayerWin) {
			// A win marks gloves for refresh.
			MonoSingleton<GameItemManager>.instance.needRefreshGloves = true;
		}
	}

	void OnPreGameResult() {
		// The sequence learns the outcome even when a forced replay quit returns early; in that
		// case the flag stays false and OnGameResult does nothing.
		MonoSingleton<SequenceManager>.instance.OnGameResult(
			MonoSingleton<GameManager>.instance.isPlayerWin, MonoSingleton<GameManager>.instance.isKO);

		if (MonoSingleton<GameManager>.instance.CheckGameMode(GameType.ReplayFightMode) &&
		    ReplayFightMode.bForceQuit) {
			return;
		}
		
		isPlayingKOEffect = false;
		isPlayingPreGameResult = true;

		var panel = MonoSingleton<UIPanelManager>.instance.ShowRoundEffect("PreResultGame", UIPanelManager.RoundPanelName);
		// This local machine belongs to the result panel and hides the field of the same name.
		var fsm = panel.transform.GetComponentInChildren<PlayMakerFSM>();
	
		if (fsm != null) {
			// The object is deactivated while its variables are set and reactivated afterwards, so
			// the panel's machine starts with these values in place.
			fsm.gameObject.SetActive(false);
			FsmGameObject targetObject = fsm.FsmVariables.FindFsmGameObject("targetMode");
			targetObject.Value = MonoSingleton<GameModeManager>.instance.curGameMode.gameObject;
			
			FsmBool isMatchEnd = fsm.FsmVariables.FindFsmBool("isMatchEnd");
			isMatchEnd.Value = MonoSingleton<GameManager>.instance.isPhotoMatch;
			
			FsmBool ani_Player_Win = fsm.FsmVariables.FindFsmBool("isPlayerWin");
			ani_Player_Win.Value = (bool)MonoSingleton<GameManager>.instance.isPlayerWin;

			FsmBool ani_Mission = fsm.FsmVariables.FindFsmBool("isMissionAvailable");
			ani_Mission.Value = MonoSingleton<SuperrichMissionManager>.instance.isMissionActive;

			FsmBool ani_Mission_Success = fsm.FsmVariables.FindFsmBool("isMissionSuccess");
			ani_Mission_Success.Value = MonoSingleton<SuperrichMissionManager>.instance.IsSuccess();

			fsm.gameObject.SetActive(true);
		}
		
		// The replay ends with the result panel's own effect record removed, a 5 s wait and an end
		// marker.
		MonoSingleton<NewReplayManager>.instance.RemoveLastRecordOfType(NewReplayEventType.ShowRoundEffect);
		MonoSingleton<NewReplayManager>.instance.Record(new NewReplayEventWaitForSeconds(
			GameTime.totalTime, 5f));
		MonoSingleton<NewReplayManager>.instance.Record(new NewReplayEventReplayEnd(GameTime.totalTime));
	}

	/// <summary>
	/// Adds spawn prefabs, including those under inactive children, to prefabGameObjects, and
	/// skill-effect names, normal and max level, to prefabNames. The sets are supplied by the
	/// caller and grow across calls; null prefabs and empty names are skipped.
	/// </summary>
	protected void PreloadEffectInSequence(JaltaVan.USSequencer seq, HashSet<string> prefabNames, HashSet<GameObject> prefabGameObjects) {
		USSpawnEffectEvent[] spawnEffectEvents = seq.GetComponentsInChildren<USSpawnEffectEvent>(true);
		for (int index = 0; index < spawnEffectEvents.Length; ++index) {
			if (spawnEffectEvents[index].SpawnPrefab != null && !prefabGameObjects.Contains(spawnEffectEvents[index].SpawnPrefab)) {
				prefabGameObjects.Add(spawnEffectEvents[index].SpawnPrefab);
			}
		}
		
		USSpawnSkillEffectEvent[] spawnSkillEffectEvents = seq.GetComponentsInChildren<USSpawnSkillEffectEvent>(true);
		foreach (USSpawnSkillEffectEvent spawnSkillEffectEvent in spawnSkillEffectEvents) {
			for (int index = 0; index < spawnSkillEffectEvent.SpawnSkillEffectInfos.Length; ++index) {
				USSpawnSkillEffectEvent.SpawnSkillEffectInfo si = spawnSkillEffectEvent.SpawnSkillEffectInfos[index];
				if (!string.IsNullOrEmpty(si.spawnPrefabName) && !prefabNames.Contains(si.spawnPrefabName)) {
					prefabNames.Add(si.spawnPrefabName);
				}
				if (!string.IsNullOrEmpty(si.maxLvSpawnPrefabName) && !prefabNames.Contains(si.maxLvSpawnPrefabName)) {
					prefabNames.Add(si.maxLvSpawnPrefabName);
				}
			}
		}
	}

	/// <summary>
	/// Each wrapper forwards one event name to the machine; RoundContinueEvent and
	/// IntroNpcContinueEvent both send "continue".
	/// </summary>
	public virtual void RoundResumeEvent() {
		SendFsmEvent("resume");
	}

	public virtual void RoundEndEvent() {
		SendFsmEvent("roundEnd");
	}

	public virtual void GameResultEvent() {
		SendFsmEvent("gameResult");
	}

	public virtual void RoundContinueEvent() {
		SendFsmEvent("continue");
	}

	public virtual void IntroNpcContinueEvent() {
		SendFsmEvent("continue");
	}

	public virtual void MegapunchEvent() {
		SendFsmEvent("megapunch");
	}

	public virtual void DownEvent() {
		SendFsmEvent("down");
	}

	public void TutorialDownEvent() {
		// Shows the Down effect directly instead of sending an event to the machine.
		MonoSingleton<UIPanelManager>.instance.ShowRoundEffect("Down", UIPanelManager.RoundPanelName);
	}

	public virtual void KOEvent() {
		SendFsmEvent("ko");
	}

	public virtual void BreakTimeEvent() {
		SendFsmEvent("breakTime");
	}
	
	/// <summary>
	/// A refused Back returns false without pausing; otherwise the game pauses and the quit popup
	/// opens.
	/// </summary>
	public override bool Back() {
		if (IsBackButtonDisabled()) {
			return false;
		}
		
		MonoSingleton<GameManager>.instance.Pause();
		ShowQuitPopup();
		return true;
	}

	protected bool IsBackButtonDisabled() {
		// Checks run in order, and only the first one, an enemy mega punch outside replay mode,
		// shows a toast.
		if (GameManager.enemy.isPlayingMegaPunch && ModeId != GameType.ReplayFightMode) {
			string txtMessage = StringTable.Instance.GetItem("FeedbackToast_PasueNotNow");
			Toast toast = Toast.Create(txtMessage);
			toast.Show();
            return true;
		}

		if (GameManager.paused) {
			return true;
		}

		if (isLoading) {
			return true;
		}

		if (MonoSingleton<GameManager>.instance.roundSystem.CheckState(RoundState.Invalid)) {
			return true;
		}
		
		if (isPlayingKOEffect) {
			return true;
		}

		if (isPlayingPreGameResult) {
			return true;
		}

		if (!MonoSingleton<GameManager>.instance.sceneManager.isDone) {
			return true;
		}

		return false;
	}

	/// <summary>
	/// OK forfeits the game and cancel resumes it.
	/// </summary>
	protected virtual void ShowQuitPopup() {
		if (!MonoSingleton<GameManager>.instance.sceneManager.isDone)
			return;
		
		string txtMessage = StringTable.Instance.GetItem("Popup_Quit_Button_Giveup");
		UIPopupUtil.ShowPausedPopup(txtMessage, OnQuitPopupOk, OnQuitPopupCancel);
	}

	protected virtual void OnTutorialQuitOK() {
		MonoSingleton<IntroTutorialManager>.instance.TutorialEndCheat();
	}

	protected virtual void OnQuitPopupOk() {
		MonoSingleton<GameManager>.instance.ForceForgiveGame();
	}

	protected virtual void OnQuitPopupCancel() {
		MonoSingleton<GameManager>.instance.Resume();
	}

	/// <summary>
	/// With the base CheckAutoMode always false, this always hands the player back to manual
	/// control.
	/// </summary>
	public virtual void OnAutoModeChange() {
		if (!MonoSingleton<AiManager>.available)
			return;

		Character player = GameManager.player;
		if (CheckAutoMode()) {
			MonoSingleton<AiManager>.instance.EnableAgent(player);
		}
		else {
			MonoSingleton<AiManager>.instance.DisableAgent(player);
		}
	}

	public virtual bool CanAutoMode() {
		return false;
	}

	protected virtual bool CheckAutoMode() {
		return false;
	}

	public virtual void ToggleAutoMode() {
		// The base CanAutoMode is false, so toggling does nothing unless a subclass allows it.
		if (CanAutoMode()) {
			MonoSingleton<GameManager>.instance.SetAutoMode(!GameManager.useAutoMode);
		}
	}

	/// <summary>
	/// The enemy is driven by AI and the player by input.
	/// </summary>
	protected virtual void ApplyAi() {
		if (!MonoSingleton<AiManager>.available)
			return;

		AiManager ai = MonoSingleton<AiManager>.instance;
		ai.EnableAgent(GameManager.enemy);
		ai.DisableAgent(GameManager.player);
	}

	public virtual int GetCommandDelayId(Character target) {
		// The player uses the leader score cast to int; others use the selected NPC's delayId, or
		// 0 when none is selected.
		if (GameManager.IsPlayer(target)) {
			return  (int)MonoSingleton<PCDataManager>.instance.LeaderScore;
		} else {
			return MonoSingleton<Npc>.instance.selected != null ? 
				MonoSingleton<Npc>.instance.selected.delayId : 0;
		}
	}
}
