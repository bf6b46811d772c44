using System;
using System.Collections;
using System.Collections.Generic;
using Champion;
using Champion.Game;
using Champion.NewReplay;
using Champion.SceneManagement;
using Champion.UI;
using Evdebex.GameAuth;
using Evdebex.InGame;
using Evdebex.MatchRound;
using Evdebex.Replay;
using Evdebex.Rewards;
using Evdebex.Skill;
using TelteRex;
using UnityEngine;

/// <summary>
/// The game's director: boots the game (login, player data, main menu), changes scenes and modes
/// through its GameSceneManager, hands the player's data to the managers, and holds the state of
/// the match in play (the two boxers, the round).
/// </summary>
public class GameManager : MonoSingleton<GameManager>
{
	/// <summary>Boot on Start: the first scene's GameManager does; one made on demand does not.</summary>
	public bool bootOnStart;

	public readonly GameSceneManager sceneManager = new GameSceneManager();

	/// <summary>Name of the scene on screen (UIManager sets it on each change).</summary>
	public string curSceneName { get; set; }

	/// <summary>The last Game/requestGameData, kept for PCDataManager.ResetCharacter.</summary>
	public Intent cachedInitGameData { get; set; }
	/// <summary>The parts of the game that achievements open (ContentsUnlockTable), checked once the player's data is in.</summary>
	readonly ContentsUnlock contentsUnlock = new ContentsUnlock();

	public bool GearModifyDisabled { get; private set; }

	public event SceneChangeEvent onSceneChanged
	{
		add { sceneManager.onSceneChanged += value; }
		remove { sceneManager.onSceneChanged -= value; }
	}

	public event SceneChangeEvent onSceneChangeEnd
	{
		add { sceneManager.onSceneChangeEnd += value; }
		remove { sceneManager.onSceneChangeEnd -= value; }
	}

	#region boot

	IEnumerator Start()
	{
		if (bootOnStart)
			yield return StartCoroutine(Boot());
	}

	/// <summary>TelteRexController.Restart: the scene history and player data go; a booting GameManager boots again once the first scene is built anew.</summary>
	public override void OnReset()
	{
		StopAllCoroutines();
		sceneManager.Clear();
		cachedInitGameData = null;
		if (bootOnStart)
			StartCoroutine(Reboot());
	}

	IEnumerator Reboot()
	{
		yield return null;
		yield return StartCoroutine(Boot());
	}

	/// <summary>
	/// Without a stored account the login panel is shown and its choice awaited; then the
	/// resource/table/guest-login batch runs, the player's data is loaded and the menu shown.
	/// A failure shows the server error popup, whose button restarts the game.
	/// </summary>
	public IEnumerator Boot()
	{
		UIManager.instance.InitWaitResponse();

		PlatformType platform = PlatformType.GUEST;
		if (!GameService.hasGameToken)
		{
			UIPanelManager.instance.ChangePanel("LoginPanel");
			UIPanelActivity panel = UIPanelManager.instance.FindPanel("LoginPanel");
			UILoginPanel login = panel != null ? panel.GetComponentInChildren<UILoginPanel>(true) : null;
			if (login != null)
			{
				bool clicked = false;
				login.clickLogin += p => { platform = p; clicked = true; };
				while (!clicked)
					yield return null;
			}
		}

		MaldivesResult result = null;
		GameService.LoginBatchProcessor(r => result = r);
		while (result == null)
			yield return null;

		// The batch signs in as a guest; another platform chosen on the panel signs in after it.
		if (result.isSuccess && CustomSocial.Get(platform) != null && platform != PlatformType.GUEST)
		{
			result = null;
			GameService.Login(platform, r => result = r);
			while (result == null)
				yield return null;
		}

		if (result.isSuccess)
		{
			result = null;
			LoadGameData(r => result = r);
			while (result == null)
				yield return null;
		}

		if (!result.isSuccess)
		{
			UIPopupShortcut.CreateServerRequestFailed(result, TelteRexController.Instance.Restart);
			yield break;
		}

		UIManager.instance.InitForGame();
		// A player without a character yet starts with the intro tutorial, whose end creates it.
		if (MonoSingleton<PCDataManager>.instance.Created)
			Goto("Menu");
		else
			ChangeGameMode(GameType.IntroTutorialMode);
	}

	/// <summary>Requests the player's data and hands it to every manager before calling back.</summary>
	public void LoadGameData(Action<MaldivesResult> callback)
	{
		GameService.LoadGameData((result, it) =>
		{
			if (result.isSuccess)
				InitGameData(it);
			if (callback != null)
				callback(result);
		});
	}

	void InitGameData(Intent it)
	{
		cachedInitGameData = it;
		GearModifyDisabled = it.Contains("DISABLE_GEAR_MODIFY") && (bool)it["DISABLE_GEAR_MODIFY"];

		// Each manager is reached only when its turn comes, so one that fails to start does not stop the rest.
		Action<Intent>[] inits =
		{
			i => MonoSingleton<PCDataManager>.instance.Init(i),
			i => MaldivesInventory.Instance.Init(i),   // before GameItemManager, which finds the main glove in it
			i => MonoSingleton<GameItemManager>.instance.Init(i),
			i => MaldivesLevelTable.Instance.Init(i),
			i => MaldivesEvent.Instance.Init(i),
			i => CommonResource.Instance.Init(i),
			i => TimeBoxService.Init(i),
			i => UnexpectedPopupService.Init(i),
			i => MonoSingleton<PlayLogManager>.instance.Init(i),
			i => MonoSingleton<DivisionLeagueManager>.instance.Init(i),
			i => MonoSingleton<VipManager>.instance.Init(i),
			i => MonoSingleton<KnockoutManager>.instance.Init(i),
			i => MonoSingleton<GroupMatchManager>.instance.Init(i),
			i => MonoSingleton<StaffManager>.instance.Init(i),
			i => MonoSingleton<MessageManager>.instance.Init(i),
			i => MonoSingleton<Champion.Advertisement.AdManager>.instance.Init(i),
			i => MonoSingleton<HealthClubManager>.instance.Init(i),
			i => MonoSingleton<TrainingManager>.instance.Init(i),
			i => MonoSingleton<RevengeMatchManager>.instance.Init(i),
			i => MonoSingleton<IntroTutorialManager>.instance.Init(i),
			i => MonoSingleton<TutorialManager>.instance.Init(i),
			i => MonoSingleton<OutGameTutorialManager>.instance.Init(i),
			i => MonoSingleton<EventManager>.instance.Init(i),
			i => MonoSingleton<AchievementManager>.instance.Init(i),
			i => FirebaseInviteTool.instance.Init(i),
			i => contentsUnlock.Init(),   // after the achievements it reads
		};
		foreach (Action<Intent> init in inits)
			Hand(init, it);
		foreach (GameManagerComponent component in FindObjectsOfType<GameManagerComponent>())
			Hand(component.Init, it);
	}

	/// <summary>One manager failing on its section must not keep the others from their data.</summary>
	static void Hand(Action<Intent> init, Intent it)
	{
		try { init(it); }
		catch (Exception e) { Debug.LogException(e); }
	}

	/// <summary>The panel's object, loaded now and left hidden (null if it was already loaded).</summary>
	public GameObject ProloadPanel(string panelName)
	{
		return UIPanelManager.instance.GetPreload(panelName);
	}

	#endregion

	#region scenes and modes

	public GameMode curGameMode { get { return MonoSingleton<GameModeManager>.instance.curGameMode; } }

	public bool IsFightMode { get { return curGameMode is FightMode; } }

	public void Goto(string sceneName, Intent context = null)
	{
		sceneManager.Goto(sceneName, context);
	}

	public Intent GetContext()
	{
		return sceneManager.GetContext();
	}

	/// <summary>Goes to the scene named after the mode, or else the first scene that runs it.</summary>
	public void ChangeGameMode(GameType type, Intent context = null)
	{
		string mode = type.ToString();
		GameSceneTable table = sceneManager.Table;
		GameSceneData scene = table.GetScene(mode) ?? table.scenes.Find(s => s.gameMode == mode);
		if (scene == null)
			Debug.LogError("GameManager: no scene runs mode " + mode);
		else
			sceneManager.Goto(scene.name, context);
	}

	public bool Back()
	{
		return sceneManager.Back();
	}

	public bool Back(Intent context)
	{
		return sceneManager.Back(context);
	}

	public bool Back(string sceneName, Intent context = null)
	{
		return sceneManager.Back(sceneName, context);
	}

	/// <summary>Leaves the scene for the previous one whatever the mode says.</summary>
	public void ForceBack()
	{
		if (!sceneManager.Back())
			Goto("Menu");
	}

	/// <summary>The back key or button: the top popup first, then the panel, the mode, and the scene history.</summary>
	public void OnBackButton()
	{
		if (MonoSingleton<UIPopupManager>.available && MonoSingleton<UIPopupManager>.instance.Back())
			return;
		if (MonoSingleton<UIPanelManager>.available && MonoSingleton<UIPanelManager>.instance.Back())
			return;
		if (MonoSingleton<GameModeManager>.instance.Back())
			return;
		if (sceneManager.canBack)
			sceneManager.Back();
	}

	public void DismissMode()
	{
		if (curGameMode != null)
			curGameMode.DismissMode();
	}

	public bool CheckGameMode(GameType type)
	{
		return MonoSingleton<GameModeManager>.instance.CheckGameMode(type);
	}

	public GameMode FindModeByType(GameType type)
	{
		return MonoSingleton<GameModeManager>.instance.FindModeByType(type);
	}

	public T GetGameMode<T>(string modeName) where T : GameMode
	{
		return MonoSingleton<GameModeManager>.instance.Get(modeName) as T;
	}

	/// <summary>Rechecks the parts still locked, and lets the panels and mode see content unlocked since the scene was entered.</summary>
	public void RefreshContentsUnlock()
	{
		contentsUnlock.Refresh();
		if (UIPanelManager.available)
			UIPanelManager.instance.RefreshCurPanel();
	}

	public static bool systemReset { get; private set; }

	/// <summary>Restarts the game on the next frame (after a resource change).</summary>
	public static IEnumerator SystemReset()
	{
		systemReset = true;
		yield return null;
		systemReset = false;
		TelteRexController.Instance.Restart();
	}

	/// <summary>At the intro tutorial's end (IntroTutorialManager.Finish, which has reset the match and lifted the key restriction):
	/// no restart, as the tutorial goes on from here to its outro and character creation (Finished), whose end goes to the menu.</summary>
	public static void EndTutorialSystemReset()
	{
	}

	public static void Quit()
	{
		Application.Quit();
	}

	#endregion

	#region match (the state of the fight in play; the round logic lives in the fight modes and systems)

	static Character _player, _enemy;

	/// <summary>The boxers are the scene's Character objects tagged Player and Enemy (looked up until found).</summary>
	public static Character player
	{
		get { return _player != null ? _player : (_player = FindBoxer("Player")); }
		set { _player = value; }
	}

	public static Character enemy
	{
		get { return _enemy != null ? _enemy : (_enemy = FindBoxer("Enemy")); }
		set { _enemy = value; }
	}

	static Character FindBoxer(string tag)
	{
		GameObject go = GameObject.FindGameObjectWithTag(tag);
		return go != null ? go.GetComponent<Character>() : null;
	}

	public static List<Character> boxers
	{
		get
		{
			List<Character> list = new List<Character>(2);
			if (player != null) list.Add(player);
			if (enemy != null) list.Add(enemy);
			return list;
		}
	}

	public static bool IsPlayer(Character boxer) { return boxer != null && boxer == player; }
	public static Character GetOpponent(Character boxer) { return IsPlayer(boxer) ? enemy : player; }

	public static Character GetBoxer(GameObject owner)
	{
		foreach (Character boxer in boxers)
			if (boxer.gameObject == owner)
				return boxer;
		return null;
	}

	/// <summary>"Jab_L" is Left, "Hook_R" Right, anything else Invalid.</summary>
	public static SideType ParseDirectionFromTypeName(string typeName)
	{
		if (string.IsNullOrEmpty(typeName)) return SideType.Invalid;
		if (typeName.EndsWith("_L")) return SideType.Left;
		if (typeName.EndsWith("_R")) return SideType.Right;
		return SideType.Invalid;
	}

	public static string RemoveDirectionFromTypeName(string typeName)
	{
		return ParseDirectionFromTypeName(typeName) == SideType.Invalid ? typeName : typeName.Substring(0, typeName.Length - 2);
	}

	public static string GetSideName(SideType side) { return side == SideType.Left ? "L" : side == SideType.Right ? "R" : string.Empty; }

	/// <summary>A fight is on screen: a fight mode, or a new replay playing one back.</summary>
	public static bool playing { get { return available && (instance.IsFightMode || instance.isNewReplayPlaying); } }
	public static bool paused { get; private set; }
	/// <summary>The round's state as the mode on screen reports it (a fight mode says no round runs while its result plays).</summary>
	public static bool rounding { get { GameMode mode = curMode; return mode != null && mode.rounding; } }
	public static bool roundPaused { get { GameMode mode = curMode; return mode != null && mode.roundPaused; } }
	public static bool roundEnd { get { GameMode mode = curMode; return mode != null && mode.roundEnd; } }
	static GameMode curMode { get { return available && MonoSingleton<GameModeManager>.available ? instance.curGameMode : null; } }
	public static bool practiceMode { get; private set; }
	public static bool useAutoMode { get; private set; }

	/// <summary>The only command the player may give now (Invalid: any), for tutorials.</summary>
	public static CommandID keyRestrictions = CommandID.Invalid;
	public static bool autoMode { get { return useAutoMode && available && instance.CanAutoMode(); } }

	public static bool IsPlayer(GameObject owner) { return owner != null && player != null && owner == player.gameObject; }

	public RoundSystem roundSystem { get; set; }
	public ConditionSystem conditionSystem { get; set; }
	/// <summary>The break between rounds; a new one for each match (PlayerReady of its first round).</summary>
	public BreakTimeSystem breakTimeSystem { get; private set; }
	public GameCamera gameCamera { get { return MonoSingleton<GameCamera>.instance; } }
	public UnityStandardAssets.ImageEffects.Blur blurEffect { get; set; }

	public MatchType matchType { get; private set; }
	public PcCharacterData searchedData { get; set; }
	public MatchLogItem selectedMatchLogItem { get; set; }
	public GameResultAttribute RecentlyPlayerGameResult { get; set; }
	public string curStateName = string.Empty;
	public int currentRoundCount;
	public int playerCurrentImmediatelyCount;
	public int recoveryTouchCount;
	/// <summary>The referee's count over the downed boxer (0 to 10), running between CountDownStart and CountDownStop.</summary>
	public float downCount;
	[System.NonSerialized] public Character downPlayer;
	[System.NonSerialized] public Character megapunchHitter;
	public bool isPlayerWin, isCleanKO, isPerfect, isKO, isSomeoneDown, isMegaPunchHit, Surrending;
	public bool isNewReplayPlaying, isBossMatch;
	public bool isReplayMatch { get { return CheckMode(GameType.ReplayFightMode); } }
	public bool isPhotoMatch { get { return CheckMode(GameType.PhotoMatchFightMode); } }

	/// <summary>What PrepareGameResult was given, for the result screen.</summary>
	public GameType resultModeId { get; private set; }
	public MatchResult matchResult { get; private set; }
	public List<RewardItem> resultRewards { get; private set; }

	/// <summary>The count at which a downed boxer is counted out (the count the recovery systems stop at).</summary>
	const float CountOut = 10f;
	bool counting;
	MegaPunchAttribute megapunch;
	readonly Dictionary<Character, KeyValuePair<Vector3, Quaternion>> startPoses = new Dictionary<Character, KeyValuePair<Vector3, Quaternion>>();
	readonly Dictionary<Character, KeyValuePair<Vector3, Quaternion>> savedPoses = new Dictionary<Character, KeyValuePair<Vector3, Quaternion>>();

	void Awake()
	{
		roundSystem = new RoundSystem(this);
		conditionSystem = new ConditionSystem();
		breakTimeSystem = new BreakTimeSystem();
		// The fight's managers exist from the boot on, so a fight mode finds them available (FightMode.ApplyAi).
		if (MonoSingleton<AiManager>.instance == null || MonoSingleton<SequenceManager>.instance == null || MonoSingleton<PoolExtension>.instance == null)
			Debug.LogError("GameManager: a fight manager could not be made");
		// The scene's boxers (tagged Player and Enemy) get their systems now that the game's managers exist.
		foreach (Character boxer in boxers)
			boxer.Init();
	}

	/// <summary>While a fight is on: the round clock runs while the round does, the round system ends the round when it runs out, the boxers' systems and punches go on (Character.UpdateRoundTime), and the count over a downed boxer goes on.</summary>
	void Update()
	{
		if (fightMode == null)
			return;
		GameTime.Update(rounding && !paused ? Time.deltaTime : 0f);
		if (roundSystem != null)
			roundSystem.UpdateRoundTime();
		foreach (Character boxer in boxers)
			boxer.UpdateRoundTime();
		UpdateCount();
	}

	bool CheckMode(GameType type)
	{
		GameMode mode = curMode;
		return mode != null && mode.ModeId == type;
	}

	FightMode fightMode { get { return curMode as FightMode; } }

	static UIRoundPanel roundPanel
	{
		get { return MonoSingleton<UIPanelManager>.available ? MonoSingleton<UIPanelManager>.instance.FindPanel("RoundPanel") as UIRoundPanel : null; }
	}

	static void Broadcast(string message, object parameter)
	{
		if (MonoSingleton<UIPanelManager>.available)
			MonoSingleton<UIPanelManager>.instance.BroadcastToCurPanel(message, parameter);
	}

	public void SetMatchType(MatchType type) { matchType = type; }

	public bool CheckRoundState(RoundState state)
	{
		return roundSystem != null ? roundSystem.CheckState(state) : state == RoundState.Invalid;
	}

	public void PrepareGameResult(GameType modeId, int changedLeaderScore = 0, MatchResult matchResult = null, bool isFirstClear = false,
		bool changeWeek = false, int curTrophy = 0, long lootedGold = 0, long lootableGold = 0, List<GameItemReward> rewards = null,
		int boxCount = 0, int boxIdx = 0)
	{
		resultModeId = modeId;
		this.matchResult = matchResult;
		resultRewards = rewards != null ? rewards.ConvertAll(r => (RewardItem)r) : null;
		// The result screen (GameResultMode, its MatchResultPanel reads these in UIMatchResult.HandleContext).
		Intent it = new Intent();
		it["_prevGameMode"] = modeId;
		it["trophy"] = curTrophy;
		it["SetMatchResultData"] = matchResult;
		it["plunGold"] = lootedGold;
		it["changedLeaderScore"] = changedLeaderScore;
		it["rewards"] = rewards;
		it["isFirstClear"] = isFirstClear;
		it["changeWeek"] = changeWeek;
		GameResultMode mode = FindModeByType(GameType.GameResult) as GameResultMode;
		if (mode != null)
		{
			mode._prevGameMode = modeId;
			mode.isWeekChanged = changeWeek;
			mode.SetMatchResultData(matchResult);
		}
		ChangeGameMode(GameType.GameResult, it);
	}

	public void PrepareKnockoutGameResult(List<RewardItem> rewards, int addKpointCount)
	{
		resultModeId = GameType.KnockoutMode;
		resultRewards = rewards;
	}

	#region round flow (the fight mode's FSM runs the steps; these send it its events)

	/// <summary>The boxers to their corners for a new round; the first round of a match gets a new break-time system.</summary>
	public bool PlayerReady()
	{
		if (roundSystem == null || player == null || enemy == null)
			return false;
		if (currentRoundCount == 0)
			breakTimeSystem = new BreakTimeSystem();
		return roundSystem.PlayerReady();
	}

	public bool InfiniteModeStart()
	{
		return roundSystem != null && player != null && enemy != null && roundSystem.InfiniteModeStart();
	}

	/// <summary>The round's time ran out (or the replay says so): the fight mode ends the round (FightMode.OnRoundEnd).</summary>
	public void RoundEnd()
	{
		FightMode mode = fightMode;
		if (mode != null)
			mode.RoundEndEvent();
		else if (roundSystem != null)
			roundSystem.RoundEnd();
	}

	/// <summary>A downed boxer got up: the fight mode resumes the round (FightMode.OnRoundResume).</summary>
	public void RoundResume()
	{
		FightMode mode = fightMode;
		if (mode != null)
			mode.RoundResumeEvent();
		else if (roundSystem != null)
			roundSystem.RoundResume();
	}

	public void BreakTimeStart()
	{
		FightMode mode = fightMode;
		if (mode != null)
			mode.BreakTimeEvent();
	}

	/// <summary>
	/// The match is decided (last round over, knock-out, or the player gave up): a boxer still down is knocked out,
	/// the fight mode's rule (FightMode.CalcPlayerWin) names the winner (a surrender loses), and the fight mode
	/// plays the result (FightMode.OnPreGameResult, then OnGameResult sends it to the server).
	/// </summary>
	public void GameResult()
	{
		if (downPlayer != null && downPlayer.isDown)
			MarkKO();
		FightMode mode = fightMode;
		isPlayerWin = !Surrending && mode != null && mode.CalcPlayerWin();
		OnReplayListener(player, ACTION_TYPE.GAME_RESULT, string.Format("{0},{1}", isPlayerWin ? "Win" : "Lose", isKO ? "Ko" : "Point"));
		if (mode != null)
			mode.GameResultEvent();
	}

	/// <summary>The player gave up (the quit popup): the match ends now as the player's loss, recorded as the
	/// player's surrender (gameResultAttribute.isSurrender, which the result request and screen read).</summary>
	public void ForceForgiveGame()
	{
		Surrending = true;
		if (player != null)
			player.gameResultAttribute.isSurrender = true;
		Resume(false);
		if (roundSystem != null)
			roundSystem.OnEndGame();
		foreach (Character boxer in boxers)
			boxer.Stop();
		GameResult();
	}

	/// <summary>The match is over or left: nothing of it goes on (count, pause, AI, the boxers' commands).</summary>
	public void QuitGame()
	{
		CancelInvoke("GameResult");
		counting = false;
		Resume(false);
		foreach (Character boxer in boxers)
		{
			if (MonoSingleton<AiManager>.available)
				MonoSingleton<AiManager>.instance.DisableAgent(boxer);
			boxer.Stop();
		}
		if (roundSystem != null && !CheckRoundState(RoundState.Invalid))
			roundSystem.OnEndGame();
		isNewReplayPlaying = false;
		practiceMode = false;
	}

	/// <summary>Leaves a replay so that it can be left or played again from its start.</summary>
	public void ReplayQuitGame()
	{
		QuitGame();
		SequenceManager.Reset();
		foreach (Character boxer in boxers)
			boxer.OnReplayReset();
		Reset();
	}

	public void ForceQuitReplay()
	{
		ReplayFightMode.bForceQuit = true;
		QuitGame();
	}

	public void NewReplayStart() { isNewReplayPlaying = true; }

	/// <summary>Clears the last match's state.</summary>
	public void Reset()
	{
		currentRoundCount = playerCurrentImmediatelyCount = recoveryTouchCount = 0;
		downCount = 0f;
		counting = false;
		downPlayer = megapunchHitter = null;
		megapunch = null;
		isPlayerWin = isCleanKO = isPerfect = isKO = isSomeoneDown = isMegaPunchHit = Surrending = false;
		isNewReplayPlaying = false;
		paused = practiceMode = false;
		curStateName = string.Empty;
		if (roundSystem != null)
			roundSystem.Reset();
	}

	public void ResetOpponentData() { searchedData = null; }

	/// <summary>Before a match (FightMode.OnPreloadingDone): the player's data again, and both boxers fresh (full health, no commands, a new play record).</summary>
	public void ResetCharacter()
	{
		if (MonoSingleton<PCDataManager>.available)
			MonoSingleton<PCDataManager>.instance.ResetCharacter();
		foreach (Character boxer in boxers)
			boxer.Reset();
	}

	/// <summary>The fight's effects (round titles, damage labels, hits, flashes) go back to their pools.</summary>
	public void ResetEffects()
	{
		foreach (string pool in new[] { PoolExtension.PoolName.RoundEffect, PoolExtension.PoolName.DamageEffect, PoolExtension.PoolName.HitEffect, PoolExtension.PoolName.FlashEffect })
			PoolExtension.DespawnAll(pool);
	}

	#endregion

	#region pause

	/// <summary>Holds the fight still: the boxers, the sequences, the round clock and the player's control.</summary>
	public void Pause()
	{
		if (paused)
			return;
		paused = true;
		PauseBoxers();
		if (MonoSingleton<SequenceManager>.available)
			MonoSingleton<SequenceManager>.instance.Pause();
		if (MonoSingleton<InputManager>.available)
			MonoSingleton<InputManager>.instance.IsCharControlInputActivation = false;
	}

	/// <summary>Lets the fight go on; the player's control comes back only when resumeInput is set.</summary>
	public void Resume(bool resumeInput = true)
	{
		if (!paused)
			return;
		paused = false;
		ResumeBoxers();
		if (MonoSingleton<SequenceManager>.available)
			MonoSingleton<SequenceManager>.instance.Resume();
		if (resumeInput && MonoSingleton<InputManager>.available)
			MonoSingleton<InputManager>.instance.IsCharControlInputActivation = true;
	}

	/// <summary>The round panel's pause button: as the back key in a fight (its quit popup, when the fight allows one), else a plain pause.</summary>
	public void OnPause()
	{
		FightMode mode = fightMode;
		if (mode != null)
			mode.Back();
		else
			Pause();
	}

	public void PauseForCutscene() { Pause(); }
	public void ResumeForCutscene() { Resume(); }

	void PauseBoxers()
	{
		foreach (Character boxer in boxers)
			boxer.Pause();
		NewReplayManager.instance.Record(new NewReplayEventPauseBoxers(GameTime.totalTime));
	}

	public void ResumeBoxers()
	{
		foreach (Character boxer in boxers)
			boxer.Resume();
		NewReplayManager.instance.Record(new NewReplayEventResumeBoxers(GameTime.totalTime));
	}

	public void PracticeModeStart() { practiceMode = true; }
	public void PracticeModeEnd() { practiceMode = false; }

	public bool CanAutoMode()
	{
		FightMode mode = fightMode;
		return mode != null && mode.CanAutoMode();
	}

	/// <summary>Auto mode on or off: the fight mode hands the player's boxer to its AI agent or back (FightMode.OnAutoModeChange).</summary>
	public void SetAutoMode(bool use)
	{
		useAutoMode = use;
		FightMode mode = fightMode;
		if (mode != null)
			mode.OnAutoModeChange();
	}

	public void ToggleAutoMode()
	{
		FightMode mode = fightMode;
		if (mode != null)
			mode.ToggleAutoMode();
	}

	#endregion

	#region positions

	/// <summary>The boxers back where they stood when first seen in the fight (their corners), recorded for the replay.</summary>
	public void ResetPosition()
	{
		foreach (Character boxer in boxers)
		{
			KeyValuePair<Vector3, Quaternion> pose;
			if (!startPoses.TryGetValue(boxer, out pose))
				startPoses[boxer] = PoseOf(boxer);
			else
				SetPose(boxer, pose);
		}
		NewReplayManager.instance.Record(new NewReplayEventResetPosition(GameTime.totalTime));
	}

	public void BackupPositions()
	{
		savedPoses.Clear();
		foreach (Character boxer in boxers)
			savedPoses[boxer] = PoseOf(boxer);
	}

	public void RestorePositions()
	{
		foreach (KeyValuePair<Character, KeyValuePair<Vector3, Quaternion>> saved in savedPoses)
			if (saved.Key != null)
				SetPose(saved.Key, saved.Value);
	}

	static KeyValuePair<Vector3, Quaternion> PoseOf(Character boxer)
	{
		return new KeyValuePair<Vector3, Quaternion>(boxer.transform.position, boxer.transform.rotation);
	}

	static void SetPose(Character boxer, KeyValuePair<Vector3, Quaternion> pose)
	{
		boxer.transform.position = pose.Key;
		boxer.transform.rotation = pose.Value;
	}

	/// <summary>A boxer took a hit: it steps back and its opponent steps after it (WanderSystem.HitMove).</summary>
	public void HitMove(Character target)
	{
		if (target == null)
			return;
		target.HitMove(false);
		Character hitter = GetOpponent(target);
		if (hitter != null)
			hitter.HitMove(true);
	}

	#endregion

	#region attack results

	/// <summary>
	/// A boxer's punch (or clinch try) reached its hit time (Character.onAttackResult): the program's rules decide
	/// what it does to the opponent (GameLogicFunc.CalcClinchResult for a clinch try, CalcAttackResult otherwise)
	/// and the result is applied. A downed boxer is not hit.
	/// </summary>
	public void ProcAttackResult(Character hitter)
	{
		Character target = GetOpponent(hitter);
		if (hitter == null || target == null || target.isDown)
			return;
		AttackResult result = hitter.CheckState(BoxerState.ClinchTry)
			? GameLogicFunc.CalcClinchResult(hitter, target)
			: GameLogicFunc.CalcAttackResult(hitter, target);
		ApplyAttackResult(result);
	}

	/// <summary>A result decided elsewhere (a replay's record) applied as a live one.</summary>
	public void FakeAttackResult(Character attacker, Character target, AttackResult result)
	{
		if (attacker != null && target != null)
			ApplyAttackResult(result);
	}

	/// <summary>The old replay: a hit plays the recorded result when the record has one for this boxer.</summary>
	public void ProcReplayResult(Character hitter)
	{
		if (MonoSingleton<ReplayManager>.available && MonoSingleton<ReplayManager>.instance.IsAttackResult(hitter))
			MonoSingleton<ReplayManager>.instance.HitAttackResult(hitter);
	}

	/// <summary>
	/// The target reacts (evade, clinch, block, block break, hit; mega punch and armor results are the skill
	/// systems'), takes the damage with its label, both boxers' systems (stamina, rage, groggy, skills) hear the
	/// result, the attack's sequence plays, and a boxer whose guard (DP) is gone goes down.
	/// </summary>
	void ApplyAttackResult(AttackResult result)
	{
		Character hitter = result.hitter, target = result.target;
		bool down = result.isDown && result.damageDP > 0f;
		if (!down)
			React(result);

		if (result.damageHP > 0f || result.damageDP > 0f)
		{
			target.ProcDamage(result.damageHP, result.damageDP);
			UIRoundPanel panel = roundPanel;
			if (panel != null && result.damageDP > 0f)
				panel.ShowDamageLabel(IsPlayer(target), GameLogicFunc.Damage.CalcDisplayDamage(target.curDP, result.damageDP), result.Flag, result.ActiveSkill);
		}
		if ((result.isHit || result.isDamaged) && hitter.curAttack != null)
			GameLogicFunc.CalcProcAttackHitResult(ref result);

		hitter.OnAttackResult(result);
		target.OnAttackResult(result);

		// A mega punch plays its own production.
		if (hitter.curAttack != null && !result.isMegaPunchAttack && MonoSingleton<SequenceManager>.available)
		{
			string sequence = hitter.curAttack.GetSequenceName(result);
			if (sequence != null && MonoSingleton<SequenceManager>.instance.Play(sequence, hitter, target) != null)
				NewReplayManager.instance.Record(new NewReplayEventPlaySequence(GameTime.totalTime, IsPlayer(hitter), sequence, false));
		}

		OnReplayListener(hitter, ACTION_TYPE.ATTACK_RESULT, string.Format("{0},{1},{2},{3}", result.type, result.damageHP, result.damageDP, target.rageGauge));
		if (MonoSingleton<EventDelegateManager>.available)
			MonoSingleton<EventDelegateManager>.instance.Execute<IChangeAttackResultEvent>(EventExecuteID.ChangeAttackResult, null, (x, y) => x.OnChangeAttackResult(IsPlayer(hitter)));

		if (down && target.isDown)
		{
			target.Down();
			OnHitDown();
		}
	}

	static void React(AttackResult result)
	{
		Character hitter = result.hitter, target = result.target;
		switch (result.type)
		{
			case AttackResultType.Miss:
				if (result.hitterState == BoxerState.ClinchTry)
				{
					if (MonoSingleton<SequenceManager>.available)
						MonoSingleton<SequenceManager>.instance.PlayToClinchMiss(result);
					hitter.ClinchMiss();
				}
				else
					target.OnEvadeSuccess();
				AiManager.OnEvade(target);
				SoundManager.OnEvade(target);
				break;
			case AttackResultType.Clinch:
				// The boxer who tried the clinch holds the other (a punch into a clinch try is caught too).
				Character holder = result.hitterState == BoxerState.ClinchTry ? hitter : target;
				Character held = GetOpponent(holder);
				if (held.skillSystem != null)
					held.skillSystem.StopMegaPunch();
				holder.Clinching(true);
				held.Clinching(false);
				AiManager.OnClinch(holder);
				break;
			case AttackResultType.Block:
			case AttackResultType.PerfectBlock:
				target.Blocking(result);
				break;
			case AttackResultType.BlockBreak:
				target.BlockBroken();
				break;
			case AttackResultType.Hit:
				target.GetHit(hitter);
				break;
			case AttackResultType.Damaged:
				target.GetDamage(hitter);
				break;
		}
	}

	/// <summary>
	/// A boxer went down (its guard is gone): the round pauses for the down, both boxers' systems hear of it, and
	/// a boxer with no health left is knocked out at once (a clean KO: no count ran).
	/// </summary>
	public void OnHitDown()
	{
		Character downer = player != null && player.isDown ? player : enemy != null && enemy.isDown ? enemy : null;
		if (downer == null)
			return;
		downPlayer = downer;
		isSomeoneDown = true;
		downCount = 0f;
		counting = false;
		foreach (Character boxer in boxers)
			boxer.OnHitDown(downer);
		if (roundSystem != null)
			roundSystem.DownEvent();
		FightMode mode = fightMode;
		if (mode != null)
			mode.DownEvent();
		OnReplayListener(downer, ACTION_TYPE.DOWN, downer.downRecoverySystem != null ? downer.downRecoverySystem.downCount.ToString() : "0");
		if (downer.curHP <= 0f)
			MarkKO();
	}

	/// <summary>The downed boxer's count starts (DownRecoverySystem.Start) ...</summary>
	public void CountDownStart()
	{
		counting = true;
		OnReplayListener(downPlayer, ACTION_TYPE.BEGIN_COUNT_DOWN, string.Empty);
	}

	/// <summary>... and stops when it gets up.</summary>
	public void CountDownStop() { counting = false; }

	/// <summary>The count runs at the down recovery's time scale; at ten, or when the downed boxer's health is gone, it is a knock-out.</summary>
	void UpdateCount()
	{
		if (!counting || paused || downPlayer == null || isReplayMatch)
			return;
		downCount += Time.deltaTime * Constants.DownRecovery.RecoveryTimeScale;
		if (downCount < CountOut && downPlayer.curHP > 0f)
			return;
		counting = false;
		if (downPlayer.curHP > 0f && downPlayer.downRecoverySystem != null)
			downPlayer.downRecoverySystem.KOEventHandler();
		MarkKO();
		FightMode mode = fightMode;
		if (mode != null)
			mode.KOEvent();
	}

	/// <summary>The downed boxer is knocked out; clean when no count ran, perfect when the winner's health is whole (the missions' rules).</summary>
	void MarkKO()
	{
		if (isKO || downPlayer == null)
			return;
		isKO = true;
		isCleanKO = downCount <= 0f;
		Character winner = GetOpponent(downPlayer);
		isPerfect = winner != null && winner.curHP >= winner.maxHP;
	}

	/// <summary>A downed boxer got up: the down is over.</summary>
	public void OnWakeUpListener(Character target, bool immediately, bool vipRecovery)
	{
		if (immediately && IsPlayer(target))
			playerCurrentImmediatelyCount++;
		OnReplayListener(target, ACTION_TYPE.WAKE_UP, string.Format("{0},{1},{2},{3},{4}", target.curHP, target.curDP, target.rageGauge,
			immediately ? "immediately" : "normal", vipRecovery ? "vipExecute" : "normal"));
		if (target == downPlayer)
		{
			downPlayer = null;
			isSomeoneDown = false;
			counting = false;
		}
	}

	/// <summary>A boxer's health or gauges roll up to new targets (Character rolls them): the panel shows the recovery, the replay keeps the targets.</summary>
	public void OnStatListener(Character target, float[] rollup)
	{
		if (target == null || rollup == null || rollup.Length < 3)
			return;
		Broadcast("OnBoxerRecovery", target);
		OnReplayListener(target, ACTION_TYPE.SYNC_STAT, string.Format("{0},{1},{2}", rollup[(int)RollupEnum.HP], rollup[(int)RollupEnum.DP], rollup[(int)RollupEnum.RAGE]));
	}

	public void OnSkillListener(Character target, SideType side, int skillId)
	{
		OnReplayListener(target, ACTION_TYPE.SKILL_ATTACK, string.Format("{0},{1}", skillId, side));
	}

	public void OnAttackListener(Character target, string command)
	{
		OnReplayListener(target, ACTION_TYPE.ATTACK, command);
	}

	/// <summary>Records a boxer's action for the replay being made.</summary>
	public void OnReplayListener(Character target, ACTION_TYPE type, string param)
	{
		if (target != null && MonoSingleton<ReplayManager>.available)
			MonoSingleton<ReplayManager>.instance.AddEventListener(target, type, param);
	}

	public void OnFakeFunctionCall()
	{
		foreach (Character boxer in boxers)
			boxer.OnFakeFunctionCall();
	}

	public void Provoke()
	{
		if (player != null)
			player.Provoke();
	}

	#endregion

	#region mega punch

	/// <summary>A boxer's mega punch begins: the round holds while it plays, and both boxers' systems hear of it.</summary>
	public void OnMegaPunchStart(Character target, MegaPunchAttribute megapunch)
	{
		megapunchHitter = target;
		this.megapunch = megapunch;
		isMegaPunchHit = false;
		if (roundSystem != null)
			roundSystem.Pause();
		foreach (Character boxer in boxers)
			boxer.OnMegaPunchStart(target);
		FightMode mode = fightMode;
		if (mode != null)
			mode.MegapunchEvent();
	}

	public void OnMegaPunchStop(Character target, int skillId)
	{
		foreach (Character boxer in boxers)
			boxer.OnMegaPunchStop(target);
		EndMegaPunch();
	}

	public void OnMegaPunchEnd(Character target, int skillId, bool nonControl)
	{
		foreach (Character boxer in boxers)
			boxer.OnMegaPunchEnd(target);
		EndMegaPunch();
	}

	/// <summary>The mega punch is over: the round goes on unless someone went down.</summary>
	void EndMegaPunch()
	{
		megapunchHitter = null;
		megapunch = null;
		if (roundSystem != null && !isSomeoneDown)
			roundSystem.Resume();
	}

	/// <summary>A damage step of the mega punch's production: its rule (GameLogicFunc.CalcAttackDamageMegaPunch) gives the damage; a guard gone is a down.</summary>
	public void ProcMegaPunchDamage(float value, bool lastProduction)
	{
		Character hitter = megapunchHitter, target = GetOpponent(hitter);
		if (hitter == null || target == null || target.isDown)
			return;
		float hp, dp;
		GameLogicFunc.CalcAttackDamageMegaPunch(hitter, target, value, megapunch, out hp, out dp);
		if (hp <= 0f && dp <= 0f)
			return;
		isMegaPunchHit = true;
		target.ProcDamage(hp, dp);
		UIRoundPanel panel = roundPanel;
		if (panel != null)
			panel.ShowDamageLabel(IsPlayer(target), GameLogicFunc.Damage.CalcDisplayDamage(target.curDP, dp), AttackFlag.MegaPunch);
		if (target.isDown)
		{
			target.Down(megapunch);
			OnHitDown();
		}
	}

	public void OnPreMegaPunchSeqStart(Character target, bool isHit) { }
	public void OnMegaPunchSeqEnd(Character target, bool isHit, bool seqState) { }
	public static void OnMegaPunchCloseHitCheck(Character target) { }

	#endregion

	#region boxer events

	public static void OnRage(Character target)
	{
		Broadcast("OnRage", target);
		NewReplayManager.instance.Record(new NewReplayEventOnRageStart(GameTime.totalTime, IsPlayer(target)));
	}

	public static void OnRageEnd(Character target)
	{
		Broadcast("OnRageEnd", target);
		NewReplayManager.instance.Record(new NewReplayEventOnRageEnd(GameTime.totalTime, IsPlayer(target)));
	}

	public static void OnClinchBegin(Character target)
	{
		if (target != null)
			target.OnClinchBegin();
	}

	public static void OnClinchEnd(Character target)
	{
		if (target == null)
			return;
		target.OnClinchEnd();
		if (IsPlayer(target) && MonoSingleton<UIPanelManager>.available)
			MonoSingleton<UIPanelManager>.instance.BroadcastToCurPanel("OnClinchEnd");
	}

	/// <summary>The clinch's hit is decided at its hit time (ProcAttackResult); its animation event adds nothing.</summary>
	public static void OnClinchHit(Character target) { }

	/// <summary>Tutorials allow one command at a time (keyRestrictions); other hooks of the boxers' actions have no work here.</summary>
	public static void OnPlayerCommand(Character target, CommandID command) { }
	public static void OnPlayerInput() { }
	public static void OnAttackBegin(Character target) { }
	public static void OnAttackEnd(Character target) { }
	public static void ActivateBlurEffect(bool active)
	{
		if (available && instance.blurEffect != null)
			instance.blurEffect.enabled = active;
	}

	public bool CanInstantRecoveryWithAd() { return false; }
	public void ResetAbuse() { }
	public void OnTouchStart() { }

	#endregion

	#endregion
}
