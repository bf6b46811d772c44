/*
 * Runs the league opponent-search screen, where the player looks for an opponent and then starts a
 * league fight. Entering the mode resets the flags, shows the player's idle loop, and shows either
 * the opponent already kept in GameManager.searchedData or a silhouette placeholder. Search,
 * BlindSearch and FreeSearch clear that data, set SearchStart and start a delayed server request;
 * OnUserSearchResult stores the found opponent, rebuilds its skills and gear and moves to
 * SearchEnd. Each state change made through SetState reaches stateChangedEvent, together with
 * whether the match starts on its own. StartFight sends one start request at a time and, on
 * success, loads the league fight scene.
 */
using SceneManagement = Champion.SceneManagement;
using UnityEngine;
using System.Collections; //<- IEnumerator 써야지
using System.Collections.Generic;
using Evdebex.ExceptionCode;
using TelteRex;
using Evdebex;
using Evdebex.Clan;
using Evdebex.MatchRound;

using Evdebex.Xml;
using Champion.Game;
using Champion.Skill;
using Champion.UI;
using Evdebex.MatchBot;

public class PlayerSearchMode : GameMode
{
	/// <summary>
	/// Writing this field or the opponentSearchState property does not notify listeners; only
	/// SetState raises stateChangedEvent.
	/// </summary>
	public OpponentSearchState _opponentSearchState;
	PlayerSearchMode.OpponentSearchStateChangedEvent _stateChangedEvent;

	/// <summary>
	/// isAutoStart carries AutoStartMatch, so listeners know whether the current search was a blind
	/// one.
	/// </summary>
	public delegate void OpponentSearchStateChangedEvent(OpponentSearchState state, bool isAutoStart);

	CharacterSilhouette enemySilhouette;
	private float searchDelay;
	private OpponentSearchType searchType;

	//생성자
	public PlayerSearchMode() : base(GameType.LeaguePlayerSearch) { }

	/// <summary>
	/// True only after BlindSearch, because Initialization resets searchType to Invalid and only
	/// SearchOpponent sets it again.
	/// </summary>
	bool AutoStartMatch 
	{
		get 
		{
			return searchType == OpponentSearchType.Blind;
		}
	}

	/// <summary>
	/// Guard for one pending start request; it blocks StartFight, SearchOpponent and CanSearchNow.
	/// It is cleared on a failed start and on each entry into the mode.
	/// </summary>
	public bool isRequestGameStart { get; set; }



	public OpponentSearchState opponentSearchState
	{
		get { return _opponentSearchState; }
		set { _opponentSearchState = value; }
	}

	public PlayerSearchMode.OpponentSearchStateChangedEvent stateChangedEvent
	{
		get { return _stateChangedEvent; }
		set { _stateChangedEvent = value; }
	}

    void Start()
    {
        _opponentSearchState = OpponentSearchState.Invalid;
    }

    public override bool isShowEnemy => true;
	public override bool pausable => true;

	/// <summary>
	/// Initialization already runs RefreshSearchState, so the enemy shown on entry depends on
	/// searchedData at this point. The asset-unload counter restarts with each visit.
	/// </summary>
	public override void OnEnterMode()
	{
		base.OnEnterMode();
		Initialization();

		MonoSingleton<UIPanelManager>.instance.RefreshCurPanel();
		MonoSingleton<GameManager>.instance.SetMatchType(MatchType.LEAGUE);
		nSearchCount = 0;
		isRequestGameStart = false;
	}

	/// <summary>
	/// Restores the opponent only when both the static profile cache and searchedData exist,
	/// because BuildOpponentData reads searchedData without a null check. If either is missing, the
	/// cache is dropped.
	/// </summary>
	public void CheckBackup()
	{
		if(cachedUserProfile != null && MonoSingleton<GameManager>.instance.searchedData != null)
		{
			RecoveryBackup();
		}
		else
		{
			ResetBackup();
		}
	}

	public override void OnLeaveMode()
	{
		// Stops the wait-motion coroutines and cancels any search still pending on the server
		// before the base mode tears down.
		ResetWaitMotion();
		ApplyDefaultIdle();
		SearchCancel();

		base.OnLeaveMode();
	}

	/// <summary>
	/// Sets up the placeholder opponent shown before a search result arrives: costumes and stance
	/// are applied, then the model is switched to the silhouette material.
	/// </summary>
	protected void InitEnemyData()
	{
		GameItemManager.ApplyConanCostumes(GameManager.enemy);

		// 적이 스킬 효과가 적용되었을 경우 썸네일 적이 스킬을 사용하므로 미리 해제
		GameManager.enemy.skillSystem.RemoveAll();
		GameManager.enemy.ApplyStance();

		enemySilhouette = new CharacterSilhouette(GameManager.enemy, GameItemManager.SilhouetteMaterial);
		enemySilhouette.SetMaterialChange();

		UnloadEnemyData();
	}

	private int nSearchCount = 0;
	/// <summary>
	/// UnloadEnemyData unloads unused assets once every 10 calls. Calls 1 to 9 only raise the
	/// counter; the 10th resets it to 0 and unloads.
	/// </summary>
	private const int nSearchMaxCount = 10;
	private void UnloadEnemyData()
	{
		nSearchCount++;

		if (nSearchCount < nSearchMaxCount)
		{
			return;
		}//if

		nSearchCount = 0;
		MemoryManager.UnloadUnusedAssets();
	}//UnloadEnemyData



	public override string GetBackgroundName(SceneManagement.GameSceneData scene)
	{
		TierData data = TimeBox.GetTierData();
		// Tier data supplies the background only when the scene's gameMode string equals the enum
		// name "LeaguePlayerSearch"; other scenes use the base background.
		string key = GameType.LeaguePlayerSearch.ToString();

		if (data != null && scene.gameMode == key)
		{
			return data.BackGround;
		}

		return base.GetBackgroundName(scene);
	}

	private void SetEnemyMaterialColor(Color color)
	{
		foreach (Material material in GameManager.enemy.GetComponent<Renderer>().materials)
		{
			material.color = color;
		}

		// GetComponentsInChildren also returns the root renderer, so the root gets the colour
		// twice: once on every material slot and once on its main material.
		Renderer[] rendererList = GameManager.enemy.GetComponentsInChildren<Renderer>();

		for (int i = 0; i < rendererList.Length; i++)
		{
			rendererList[i].material.color = color;
		}
	}

	protected void CheckResult(MaldivesResult result) 
	{
		if (result.isSuccess)
		{
			StartFight(false);
		}
		else 
		{
			UIPopupShortcut.ShowErrorCode(result.errorTag, result.errorCode, string.Empty);
		}
	}
	/// <summary>
	/// When CheckProtected returns true, starting the fight is left to CheckResult, which it
	/// receives as a callback; otherwise the fight starts at once.
	/// </summary>
	protected void OnFight()
	{
		if (MatchService.CheckProtected(CheckResult))
		{ 
			return;
		}

		StartFight(false);
    }

	private void OnStartBlindMatch()
	{
		// The callback ignores the result of breaking protection and always tries a blind start.
		MatchService.BreakAllProtect((result) => 
		{
			StartFight(true); 
		});
	}

	private void StartFight(bool isBlindMatch = false)
	{
		// The flag is set before the request and is cleared only on failure. On success the scene
		// changes, so a second tap cannot send a second start.
		if (MonoSingleton<UIPanelManager>.instance.isBringing)
		{
			return;
		}

		if (isRequestGameStart)
		{
			return;
		}
		isRequestGameStart = true;

		MatchService.StartGame((result, leaderScore, superrichStaffMissionId) =>
		{
			if (result.isSuccess)
			{
				MatchService.ResetSearchUserListData();

				// int.MinValue means the start carried no mission id. With an id, the backup reset
				// and the scene change wait until the popup action runs.
				if (superrichStaffMissionId != int.MinValue)
				{
					UIPopupActivity.OnClickAction onClickAction = () =>
					{
						//슈퍼리치 미션 성공 시 미션 초기화는 슈퍼리치미션매니져의 OnFinishMission메서드 호출 시 이루어지므로 호출하지 않습니다.
						if (isBlindMatch)
						{
							LogManager.instance.UserAction(LogBase.ActionName.BLINDMATCH_PLAY_SUCCESS);
						}

						ResetBackup();
						ChangeGameMode();
					};

					UIPopupUtil.ShowSuperrichMissionPopup(superrichStaffMissionId, onClickAction);
				}
				else
				{
					MonoSingleton<SuperrichMissionManager>.instance.ResetMission();
					if (isBlindMatch)
					{
						LogManager.instance.UserAction(LogBase.ActionName.BLINDMATCH_PLAY_SUCCESS);
					}

					ResetBackup();
					ChangeGameMode();
				}
			}
			else
			{
				switch (result.errorTag)
				{
					case MaldivesResult.ErrorTag.SERVER:
					{
						switch ((ExceptionCodes)result.errorCode)
						{
							case ExceptionCodes.Search_Wait:
							{
								// With error code 123, for example, the toast key is
								// "Server_ErrorCode_123".
								string toast_msg = string.Format("Server_ErrorCode_{0}", result.errorCode);
								UIManager.instance.ShowToast(toast_msg);
							}
							break;

							//DivisionLeague_Msg_2
							//[리그 참가 실패]
							//상대방을 찾지 못했습니다. 다시 시도해주세요.
							case ExceptionCodes.League_NotFoundMatchingRank:
							{
								MonoSingleton<DivisionLeagueManager>.instance.ShowWeekChangePopup();
							}
							break;
							default:
							{
								UIPopupShortcut.CreateServerRequestFailed(result: result);
							}
							break;
						}
					}
					break;
					case MaldivesResult.ErrorTag.NETWORK:
					case MaldivesResult.ErrorTag.UNDEFINED:
					default:
					{
						UIPopupShortcut.CreateServerRequestFailed(result: result);
					}
					break;
				}

				if (isBlindMatch)
				{
					LogManager.instance.UserAction(LogBase.ActionName.BLINDMATCH_PLAY_FAIL);
				}

				// Clearing the flag only on failure lets the player try the start again.
				isRequestGameStart = false;
			}
		});
	}


	protected void ChangeGameMode()
	{
		// The main BGM is stopped before the referee cue, and the league fight scene is loaded by
		// its enum name.
		AudioController.Stop("BGM_Main");
		AudioController.Play("Referee_Fight");
		MonoSingleton<GameManager>.instance.Goto(SceneManagement.GameSceneType.LeagueFightMode.ToString());
	}

	public override void Initialization()
	{
		base.Initialization();

		searchDelay = 0;
		searchType = OpponentSearchType.Invalid;
		isRequestGameStart = false;

		// The camera stops following, and the player's stance and idle loop are set before
		// RefreshSearchState chooses which enemy to show.
		MonoSingleton<GameManager>.instance.gameCamera.isFollowing = false;
		GameManager.player.ApplyStance();

		ApplyWaitMotion(BoxerTargetType.PC);
		RefreshSearchState();
	}

	/// <summary>
	/// With searchedData, the found opponent is shown and the state becomes SearchEnd; without it,
	/// the silhouette is shown and the state becomes PlayerStateInit. The enemy wait loop restarts
	/// last because it reads the state to choose its animations.
	/// </summary>
	protected void RefreshSearchState()
	{
		if (MonoSingleton<GameManager>.instance.searchedData != null)
		{
			ApplyEnemyData(MonoSingleton<GameManager>.instance.searchedData);
			SetState(OpponentSearchState.SearchEnd);
		}
		else
		{
			InitEnemyData();
			SetState(OpponentSearchState.PlayerStateInit);
		}

		ApplyWaitMotion(BoxerTargetType.NPC);
	}

	protected void SetState(OpponentSearchState state)
	{
		_opponentSearchState = state;

		if (_stateChangedEvent != null)
		{
			_stateChangedEvent(_opponentSearchState, AutoStartMatch);
		}
	}

	protected void ApplyEnemyData(PcCharacterData enemyPcData)
	{
		// Nothing happens without an enemy character; otherwise the enemy object is activated and
		// the data is handed to the Npc singleton.
		if (GameManager.enemy == null)
		{
			return;
		}

		if (GameManager.enemy != null)
			GameManager.enemy.cachedGameObject.SetActive(true);

		MonoSingleton<Npc>.instance.SelectNpc(enemyPcData);
	}

	public bool CanSearchNow()
	{
		// False while a start request is pending or a search is in progress.
		return (!isRequestGameStart && (opponentSearchState != OpponentSearchState.SearchStart));
	}
	protected override void ApplyWaitMotion(BoxerTargetType target)
	{
		ResetWaitMotion(target);

		float idle_duration = MonoSingleton<Constants>.instance._ExhibitionIdleDuration;

		// A bit test passes only when target has no bits outside the named flag: calling with PC
		// starts only the player loop, and calling with NPC starts only the enemy loop.
		if (GameManager.player != null && (target & BoxerTargetType.PC) == target)
			playerCoroutine = StartCoroutine(SetWaitMotionPlayer(GameManager.player, idle_duration));

		if (GameManager.enemy != null && (target & BoxerTargetType.NPC) == target)
			enemyCoroutine = StartCoroutine(SetWaitMotionEnemy(GameManager.enemy, idle_duration));
	}

	private IEnumerator SetWaitMotionPlayer(Character target, float idle_duration)
	{
		while (true)
		{
			// Random.Range excludes its upper bound, so 51 to 99 give a gesture, about 49 in 100.
			// Without a gesture, the default idle is played only if it is not already playing;
			// otherwise a gesture plays but the wait is idle_duration.
			bool randomGesture = Random.Range(0, 100) > 50 ? true : false;
			if (!randomGesture && !target.curAnimName.Equals(target.defaultIdleAnimName))
				target.Idle(target.defaultIdleAnimName);
			else
				target.Idle(GetRandomGesture(target));

			yield return YieldInstructionCache.WaitForSeconds(randomGesture ? GetCurrentAnimLength(target) : idle_duration);
		}
	}

	/// <summary>
	/// Loops until the coroutine is stopped. Before a result, and after a failed search, the enemy
	/// repeats "Idle_Start" for one clip length. In SearchEnd or Revenge it alternates default idle
	/// (idle_duration) and a random gesture (clip length), starting with idle, until the state
	/// changes.
	/// </summary>
	private IEnumerator SetWaitMotionEnemy(Character target, float idle_duration)
	{
		bool isRandomGesture = false;
		while (true)
		{
			switch (opponentSearchState)
			{
				case OpponentSearchState.Invalid:
				case OpponentSearchState.PlayerStateInit:
				case OpponentSearchState.SearchStart:
				case OpponentSearchState.SearchFailed:
					if (!target.curAnimName.Equals("Idle_Start"))
						target.Idle("Idle_Start");
					yield return YieldInstructionCache.WaitForSeconds(GetCurrentAnimLength(target));
					break;

				case OpponentSearchState.SearchEnd:
				case OpponentSearchState.Revenge:
					isRandomGesture = false;
					target.Idle(isRandomGesture ? GetRandomGesture(target) : target.defaultIdleAnimName);
					yield return YieldInstructionCache.WaitForSeconds(isRandomGesture ? GetCurrentAnimLength(target) : idle_duration);
					isRandomGesture = !isRandomGesture;

					while (opponentSearchState == OpponentSearchState.SearchEnd || opponentSearchState == OpponentSearchState.Revenge)
					{
						target.Idle(isRandomGesture ? GetRandomGesture(target) : target.defaultIdleAnimName);
						yield return YieldInstructionCache.WaitForSeconds(isRandomGesture ? GetCurrentAnimLength(target) : idle_duration);
						isRandomGesture = !isRandomGesture;
					}
					break;
			}
		}
	}

	public void Search()
    {
		SearchOpponent(OpponentSearchType.Default);
	}

	public void BlindSearch()
	{
		SearchOpponent(OpponentSearchType.Blind);
	}

	public void FreeSearch()
	{
		SearchOpponent(OpponentSearchType.Free);
	}

	/// <summary>
	/// Handle kept so that a new search stops the previous delayed request before starting its own.
	/// </summary>
	UnityEngine.Coroutine searchCoroutine = null;

	private void SearchOpponent(OpponentSearchType searchType) 
	{
		if (isRequestGameStart)
		{
			return;
		}

		try {
			// Clearing searchedData makes RefreshSearchState show the silhouette, so listeners see
			// PlayerStateInit and then SearchStart at once. Any exception in this setup ends in
			// SearchFailed.
			MonoSingleton<GameManager>.instance.searchedData = null;
			this.searchType = searchType;

			RefreshSearchState();
			SetState(OpponentSearchState.SearchStart);

			if (searchCoroutine != null)
			{
				StopCoroutine(searchCoroutine);
			}

			searchCoroutine = StartCoroutine(DelayedSearch(searchType));
		}
		catch (System.Exception) {
			SetState(OpponentSearchState.SearchFailed);
		}
	}

	/// <summary>
	/// Waits the current delay, then raises it by the delta, capped at the maximum, for the next
	/// search. With delta 1 and maximum 3, searches made back to back wait 0, 1, 2, 3, 3 seconds.
	/// The delay returns to 0 only when this coroutine outlives a full maximum wait, because a new
	/// search stops it before that.
	/// </summary>
	private IEnumerator DelayedSearch(OpponentSearchType searchType)
	{
		yield return YieldInstructionCache.WaitForSeconds(searchDelay);

		searchDelay += MonoSingleton<Constants>.instance.leagueSearchDelayDelta;
		searchDelay = Mathf.Min(searchDelay, MonoSingleton<Constants>.instance.leagueSearchDelayMax);

		try
		{
			MatchService.RequestMatchPlayer(searchType: searchType, result: OnUserSearchResult);
		}
		catch (System.Exception)
		{
			SetState(OpponentSearchState.SearchFailed);
		}

		yield return YieldInstructionCache.WaitForSeconds(MonoSingleton<Constants>.instance.leagueSearchDelayMax);

		searchDelay = 0;
		searchCoroutine = null;
	}

	public void SearchCancel()
	{
		MatchService.SearchCancel();
	}

	/// <summary>
	/// Static, so it outlives this mode instance. It is filled on a successful search and cleared
	/// by ResetBackup once a fight starts.
	/// </summary>
	private static List<SearchUserProfile> cachedUserProfile = null;	

	public static void ResetBackup()
	{
		cachedUserProfile = null;
	}

	private void RecoveryBackup()
	{	
		BuildOpponentData();
	}

	/// <summary>
	/// Requires searchedData and GameManager.enemy to be non-null. The enemy's skills are replaced
	/// by the found ones in the Default group, then its gear is refreshed and the state becomes
	/// SearchEnd.
	/// </summary>
	private void BuildOpponentData()
	{
		PcCharacterData enemyPcData = MonoSingleton<GameManager>.instance.searchedData;
		SkillSystem enemySkillSystem = GameManager.enemy.skillSystem;
		enemySkillSystem.RemoveAll();

		for (int i = 0; i < enemyPcData.skills.Count; i++)
		{
			enemySkillSystem.AddSkill(SkillGroup.Default, enemyPcData.skills[i]);
		}

		enemyPcData.RefreshEquipData(GameManager.enemy);
		ApplyEnemyData(MonoSingleton<GameManager>.instance.searchedData);
		SetState(OpponentSearchState.SearchEnd);
	}

	protected void OnUserSearchResult(MaldivesResult result, PcCharacterData searched, List<ClanSkillItem> clan_skill_list, ClanSkillSlotItem clan_skill_slot, List<SearchUserProfile> userProfile)
	{
		if (result.isSuccess == true)
		{
			MonoSingleton<GameManager>.instance.searchedData = searched;
			cachedUserProfile = userProfile;
			BuildOpponentData();
		}
		else
		{
			// SearchFailed is sent first in every failure case. Server_Search_No_User then quietly
			// returns to PlayerStateInit; any other error shows a popup whose close action
			// restarts on a FATAL level and otherwise returns to PlayerStateInit.
			SetState(OpponentSearchState.SearchFailed);

			//자기 자신을 검색하면 서버측에서 정의된 ErrorTag가 오는데 그것을 무시하고 별도 검증
            if (result.errorCode == (int)ExceptionCodes.Server_Search_No_User)
			{
				SetState(OpponentSearchState.PlayerStateInit);
			}
			else
			{
				UIPopupShortcut.CreateServerRequestFailed(result, () =>
				{
					//MAX 부스터킷 팝업이 활성화된 상황에서 SearchUserProfile 응답이 FATAL이 떨어지면 Restart하지 않습니다
					//MAX 부스터킷에 TelteRex 참조 못하게 코드가 삭제되어있어 Restart 코드를 날리면 멈춘 게임화면을 영원히 볼 수 있습니다.
					if (result.errorLevel == MaldivesResult.ErrorLevel.FATAL)
					{
						TelteRexController.Instance.Restart();
					}
					else
					{
						SetState(OpponentSearchState.PlayerStateInit);
					}
				});
			}
		}
	}
}
