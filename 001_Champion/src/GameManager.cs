using System;
using System.Collections;
using System.Collections.Generic;
using Champion;
using Champion.Game;
using Champion.SceneManagement;
using Champion.UI;
using Evdebex.GameAuth;
using Evdebex.MatchRound;
using Evdebex.Replay;
using Evdebex.Rewards;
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
		Goto("Menu");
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
			i => MonoSingleton<GameItemManager>.instance.Init(i),
			i => MaldivesInventory.Instance.Init(i),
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
			i => MonoSingleton<RevengeMatchManager>.instance.Init(i),
			i => MonoSingleton<IntroTutorialManager>.instance.Init(i),
			i => MonoSingleton<TutorialManager>.instance.Init(i),
			i => MonoSingleton<OutGameTutorialManager>.instance.Init(i),
			i => MonoSingleton<EventManager>.instance.Init(i),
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

	/// <summary>Lets the panels and mode see content unlocked since the scene was entered.</summary>
	public void RefreshContentsUnlock()
	{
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

	public static void EndTutorialSystemReset()
	{
		MonoSingleton<GameManager>.instance.StartCoroutine(SystemReset());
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

	public static bool playing { get { return available && instance.IsFightMode; } }
	public static bool paused { get; private set; }
	public static bool rounding { get { return available && instance.CheckRoundState(RoundState.Rounding); } }
	public static bool roundPaused { get { return available && instance.CheckRoundState(RoundState.RoundPaused); } }
	public static bool roundEnd { get { return available && instance.CheckRoundState(RoundState.RoundEnd); } }
	public static bool practiceMode { get; private set; }
	public static bool useAutoMode { get; private set; }

	/// <summary>The only command the player may give now (Invalid: any), for tutorials.</summary>
	public static CommandID keyRestrictions = CommandID.Invalid;
	public static bool autoMode { get { return useAutoMode && available && instance.CanAutoMode(); } }

	public RoundSystem roundSystem { get; set; }
	public ConditionSystem conditionSystem { get; set; }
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
	public float downCount;
	public Character downPlayer;
	public Character megapunchHitter;
	public bool isPlayerWin, isCleanKO, isPerfect, isKO, isSomeoneDown, isMegaPunchHit, Surrending;
	public bool isReplayMatch, isNewReplayPlaying, isPhotoMatch, isBossMatch;

	/// <summary>What PrepareGameResult was given, for the result screen.</summary>
	public GameType resultModeId { get; private set; }
	public MatchResult matchResult { get; private set; }
	public List<RewardItem> resultRewards { get; private set; }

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
	}

	public void PrepareKnockoutGameResult(List<RewardItem> rewards, int addKpointCount)
	{
		resultModeId = GameType.KnockoutMode;
		resultRewards = rewards;
	}

	public void Pause() { paused = true; }
	public void OnPause() { Pause(); }
	public void Resume(bool resumeRound = true) { paused = false; }
	public void PauseForCutscene() { paused = true; }
	public void ResumeForCutscene() { paused = false; }
	public void PracticeModeStart() { practiceMode = true; }
	public void PracticeModeEnd() { practiceMode = false; }
	public bool CanAutoMode() { return IsFightMode && !isReplayMatch; }
	public void SetAutoMode(bool use) { useAutoMode = use; }
	public void ToggleAutoMode() { SetAutoMode(!useAutoMode); }

	/// <summary>Clears the last match's state.</summary>
	public void Reset()
	{
		currentRoundCount = playerCurrentImmediatelyCount = recoveryTouchCount = 0;
		downCount = 0f;
		downPlayer = megapunchHitter = null;
		isPlayerWin = isCleanKO = isPerfect = isKO = isSomeoneDown = isMegaPunchHit = Surrending = false;
		isReplayMatch = isNewReplayPlaying = isPhotoMatch = false;
		paused = practiceMode = false;
		curStateName = string.Empty;
	}

	public void ResetOpponentData() { searchedData = null; }

	public void ResetCharacter()
	{
		if (MonoSingleton<PCDataManager>.available)
			MonoSingleton<PCDataManager>.instance.ResetCharacter();
	}

	/// <summary>Records a boxer's action for the replay being made.</summary>
	public void OnReplayListener(Character target, ACTION_TYPE type, string param)
	{
		if (MonoSingleton<ReplayManager>.available)
			MonoSingleton<ReplayManager>.instance.AddEventListener(target, type, param);
	}

	// Round and fight events: the fight issue gives these their work.
	public void ResetPosition() { }
	public void BackupPositions() { }
	public void RestorePositions() { }
	public void ResetEffects() { }
	public void ResumeBoxers() { }
	public void QuitGame() { }
	public void ReplayQuitGame() { }
	public void ForceQuitReplay() { }
	public void ForceForgiveGame() { }
	public void GameResult() { }
	public void RoundEnd() { }
	public void RoundResume() { }
	public void BreakTimeStart() { }
	public void CountDownStart() { }
	public void CountDownStop() { }
	public bool PlayerReady() { return player != null && enemy != null; }
	public bool InfiniteModeStart() { return false; }
	public void NewReplayStart() { isNewReplayPlaying = true; }
	public void Provoke() { }
	public bool CanInstantRecoveryWithAd() { return false; }
	public void ResetAbuse() { }
	public void OnHitDown() { }
	public void OnTouchStart() { }
	public void OnFakeFunctionCall() { }
	public void HitMove(Character target) { }
	public void ProcAttackResult(Character target) { }
	public void ProcReplayResult(Character target) { }
	public void FakeAttackResult(Character attacker, Character target, AttackResult result) { }
	public void OnStatListener(Character target, float[] rollup) { }
	public void OnSkillListener(Character target, SideType side, int skillId) { }
	public void OnAttackListener(Character target, string command) { }
	public void OnWakeUpListener(Character target, bool immediately, bool vipRecovery) { }
	public void OnMegaPunchStart(Character target, MegaPunchAttribute megapunch) { megapunchHitter = target; }
	public void OnMegaPunchStop(Character target, int skillId) { }
	public void OnMegaPunchEnd(Character target, int skillId, bool nonControl) { megapunchHitter = null; }
	public void OnPreMegaPunchSeqStart(Character target, bool isHit) { }
	public void OnMegaPunchSeqEnd(Character target, bool isHit, bool seqState) { }
	public void ProcMegaPunchDamage(float value, bool lastProduction) { }
	public static void ActivateBlurEffect(bool active) { }
	public static void OnPlayerInput() { }
	public static void OnPlayerCommand(Character target, CommandID command) { }
	public static void OnAttackBegin(Character target) { }
	public static void OnAttackEnd(Character target) { }
	public static void OnClinchBegin(Character target) { }
	public static void OnClinchHit(Character target) { }
	public static void OnClinchEnd(Character target) { }
	public static void OnRage(Character target) { }
	public static void OnRageEnd(Character target) { }
	public static void OnMegaPunchCloseHitCheck(Character target) { }

	#endregion
}
