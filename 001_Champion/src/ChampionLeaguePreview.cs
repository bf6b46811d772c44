/*
 * Runs the league match-ready panel. Init resets the reward counters, guide text, search cost and
 * opponent comparison, and shows the reward-box and super-rich mission status. Each later call to
 * UpdateUI passes the OpponentSearchState name to the PlayMaker FSM and refreshes the guide,
 * stamina, reward, cost and event-bot visuals. OnSearchBtnClick either searches through the
 * PlayerSearchMode or, when the gold cost can't be paid and blind match is on, opens a popup whose
 * callbacks start a blind or free search. Those search paths set _showEffect, and the next
 * SearchEnd update uses it and clears it. SearchStart and SearchComplete start and stop a spinning
 * coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using DG.Tweening;


using Evdebex;
using Evdebex.Xml;
using Evdebex.UserData;
using Evdebex.Shop;
using Evdebex.Rewards;
using Evdebex.StringTable;
using Evdebex.MatchRound;

using Champion.SceneManagement;

using TelteRex;
using TelteRex.Util;

using Champion.UI;

public class ChampionLeaguePreview : MonoBehaviour, IMatchPreview
{
	#region SerializeField
	[SerializeField]
	private PlayMakerFSM _fsm = null;

	[SerializeField]
	private UILabelHelper _searchCost = null;
    [SerializeField]
    private UILabelHelper labelFreeCount = null;
    [SerializeField]
    string searchCostFreeToastStringId=null;

    [SerializeField]
	private UISprite _searchImage = null;

	[SerializeField]
	private UILabel _searchGuide = null;

	[SerializeField]
	private UILabelHelper _staminaCost = null;

	/// <summary>
	/// Groups the rank-score, gold and box widgets. _rewardInfo is a mutable struct field, so
	/// calling methods on it updates the field itself and not a temporary copy.
	/// </summary>
	[Serializable]
	private struct RewardInfo
	{
		public UIScoringNaturalNumber scoringRank;
		public UIScoringNaturalNumber scoringGold;
		public UILabelHelper scoringBox;

		public GameObject rankObj;
		public GameObject boxObj;
		public GameObject goldObj;

		private long _rank;
		private long _gold;
		private long _box;

		/// <summary>
		/// Resets both counters to 0 without animation and sets the box label to "0".
		/// </summary>
		public void Init()
		{
			if (scoringRank != null)
			{
				scoringRank.Init(0);
			}

			if (scoringGold != null)
			{
				scoringGold.Init(0);
			}

			SetValue(0, 0, "0");
		}

		/// <summary>
		/// Plays the rank and gold counters toward the new values, passing 0.8f to Play, and sets
		/// the box label to the given text straight away.
		/// </summary>
		public void Set(long rank, long gold, string box)
		{
			if (scoringRank != null)
			{
				scoringRank.Play(rank, 0.8f);
			}

			if (scoringGold != null)
			{
				scoringGold.Play(gold, 0.8f);
			}

			SetValue(rank, gold, box);
		}

		private void SetValue(long rank, long gold, string box)
		{
			_rank = rank;
			_gold = gold;

			if (scoringBox != null)
			{
				scoringBox.DoRefresh(box);
			}
		}

		/// <summary>
		/// Has no null checks, so all three objects must be assigned in the inspector.
		/// </summary>
		public void SetVisible(bool rank, bool gold, bool box)
		{
			rankObj.SetActive(rank);
			goldObj.SetActive(gold);
			boxObj.SetActive(box);
		}
	}

	[SerializeField]
	private RewardInfo _rewardInfo;

	[SerializeField]
	private OpponentCompare _opponentCompare = null;

	[SerializeField]
	private GameObject _eventMatchEffect = null;
	/// <summary>
	/// Spawned copy of _eventMatchEffect. It is destroyed whenever the state leaves SearchEnd, on a
	/// new event-bot match, and in SearchComplete.
	/// </summary>
	private GameObject _effectInstance = null;

	[SerializeField]
	private GameObject _eventMatchMark = null;
	private GameObject _markInstance = null;

	[SerializeField]
	private UICustomButton _leaderBoardButton = null;
	[SerializeField]
	private GameObject boxFullMark;

	[SerializeField]
	private GameObject _tipObject = null;

	[SerializeField]
	private UIGrid grid = null;

	[SerializeField]
	private GameObject _rewardBoxInfo = null;
	[SerializeField]
	private GameObject _rewardBoxTypeA = null;
	[SerializeField]
	private GameObject _rewardBoxTypeB = null;

	#region superrich
	[SerializeField]
	private GameObject superRichMissionObject;
	[SerializeField]
	private UILabelHelper superRichMissionCount;
	[SerializeField]
	private GameObject superRichMissionDisabledObject;
	[SerializeField]
	private UILabelHelper superRichMissionTimer;
	#endregion
    
    [SerializeField]
    GameObject searchCost;
    [SerializeField]
    GameObject freeCount;
    #endregion

    public bool isSearchingForBlindMatch = false;
    [SerializeField]
    UIStaffEffect freeStaff;
	/// <summary>
	/// Clears _showEffect so a flag left over from an earlier session can't play the event effect
	/// on the first SearchEnd. The leaderboard button is enabled only once the player has entered a
	/// division.
	/// </summary>
	public void Init()
	{
		gameObject.SetActive(true);

		if (_fsm != null)
		{
			_fsm.SendEvent("InitUI");
		}
		_showEffect = false;
		_rewardInfo.Init();
		UpdateGuide(OpponentSearchState.Invalid);
		UpdateSearchCost();

		if (_opponentCompare != null)
		{
			_opponentCompare.Init();
		}

		if (_leaderBoardButton != null)
		{
			_leaderBoardButton.isEnabled = MonoSingleton<DivisionLeagueManager>.instance.IsEnterDivision;
		}

		UpdateRewardInfo();
		UpdateSuperRichMissionCount();
	}

	/// <summary>
	/// Hides all three box objects and then scans the time-box list. Type A shows if any box is in
	/// BS_OPEN_START. Type B shows only if exactly four boxes are BS_CLOSE. Type A wins when both
	/// hold. For example, one open-start box plus four closed boxes shows A, and three closed boxes
	/// with no open-start box shows nothing.
	/// </summary>
	private void UpdateRewardInfo()
	{
		_rewardBoxInfo.SetActive(false);
		_rewardBoxTypeA.SetActive(false);
		_rewardBoxTypeB.SetActive(false);
		PlayerTimeBox.TimeBoxData data = null;

		List<PlayerTimeBox.TimeBoxData> boxes = TimeBoxService.TimeBoxData.GetTimeBoxList();
		bool boxTypeA = false;
		bool boxTypeB = false;
		int cooldownBox = 0;
		for (int i = 0; i < boxes.Count; i++)
		{
			data = boxes[i];
			// Null entries in the list are skipped and count toward neither case.
			if (data != null)
			{
				if (data.box_state == TimeBoxService.State.BS_OPEN_START)
				{
					boxTypeA = true;
				}
				if (data.box_state == TimeBoxService.State.BS_CLOSE)
				{
					cooldownBox++;
				}
			}
		}
		if (cooldownBox == 4)
		{
			boxTypeB = true;
		}
		if (boxTypeA || boxTypeB)
		{
			_rewardBoxInfo.SetActive(true);
			if (boxTypeA)
			{
				_rewardBoxTypeA.SetActive(true);
			}
			else if (boxTypeB)
			{
				_rewardBoxTypeB.SetActive(true);
			}
		}
    }

	/// <summary>
	/// The FSM event name is the enum member's name, such as "SearchEnd", so the FSM's events must
	/// be named to match the enum.
	/// </summary>
	public void UpdateUI(OpponentSearchState searchState)
	{
		if (_fsm != null)
		{
			_fsm.SendEvent(searchState.ToString());
		}

		UpdateGuide(searchState);
		UpdateStamina();
		UpdateReward(searchState);
		UpdateSearchCost();
		UpdateEventMatch(searchState);
	}

	/// <summary>
	/// Does nothing if the count label is unassigned. It shows available/total. When staff exist
	/// but none are available, it shows the disabled object and starts the countdown. With zero
	/// total staff, only the mission object is hidden.
	/// </summary>
	private void UpdateSuperRichMissionCount()
	{
		if (superRichMissionCount != null)
		{
			int total = MonoSingleton<PCDataManager>.instance.GetTotalStaffCount();
			int available = MonoSingleton<PCDataManager>.instance.GetAvailableStaffCount();
			superRichMissionCount.DoRefresh(available, total);
			if (total > 0)
			{
				if (available > 0)
				{
					superRichMissionObject.SetActive(true);
					superRichMissionDisabledObject.SetActive(false);
				}
				else
				{
					superRichMissionObject.SetActive(false);
					superRichMissionDisabledObject.SetActive(true);
					// Started by name so that Close can stop it with
					// StopCoroutine("UpdateSuperrichMissionTimer").
					StartCoroutine("UpdateSuperrichMissionTimer");
				}
			}
			else
			{
				superRichMissionObject.SetActive(false);
			}
		}
	}
	/// <summary>
	/// Reads the next staff update time once, then refreshes the remaining-time label about once a
	/// second. When that time has passed, it re-runs UpdateSuperRichMissionCount to refresh the
	/// mission display and ends.
	/// </summary>
	private IEnumerator UpdateSuperrichMissionTimer()
	{
		System.DateTime updateTime = MonoSingleton<PCDataManager>.instance.GetNextStaffUpdateTime();
		while (true)
		{
			System.TimeSpan remainTime = updateTime - CommonUtil.UTCNow;
			superRichMissionTimer.DoRefresh(remainTime.ToString(2));
			if (CommonUtil.IsExpired(updateTime))
			{
				UpdateSuperRichMissionCount();
				break;
			}
			yield return YieldInstructionCache.WaitForSeconds(1f);
		}
	}

	/// <summary>
	/// Acts only at SearchEnd. Any other state destroys both spawned objects. For an event-bot
	/// opponent, the mark is always rebuilt, but the effect is rebuilt only if a search from this
	/// panel set _showEffect. Clearing the flag at the end stops later SearchEnd refreshes from
	/// replaying the effect.
	/// </summary>
	private void UpdateEventMatch(OpponentSearchState state)
	{
		if (state != OpponentSearchState.SearchEnd)
		{
			GameObjectUtils.SafeDestroy(_effectInstance);
			GameObjectUtils.SafeDestroy(_markInstance);
			return;
		}

		int uid = (int)MonoSingleton<GameManager>.instance.searchedData.memberIdx;

		if (MatchEvent.IsEventBot(uid))
		{
			if (_showEffect)
			{
				GameObjectUtils.SafeDestroy(_effectInstance);
				// Instances are attached to the parent transform and not to this panel, so hiding
				// the panel leaves them in place. Only the SafeDestroy calls remove them.
				_effectInstance = GameObjectUtils.AttatchObject(transform.parent, _eventMatchEffect);
			}
			GameObjectUtils.SafeDestroy(_markInstance);
			_markInstance = GameObjectUtils.AttatchObject(transform.parent, _eventMatchMark);
		}
		else
		{
			GameObjectUtils.SafeDestroy(_effectInstance);
			GameObjectUtils.SafeDestroy(_markInstance);
		}
		_showEffect = false;
	}

	private bool _showEffect = false;

	/// <summary>
	/// Stops the search animation and destroys the spawned mark and effect, which live under the
	/// parent and would otherwise outlast this panel.
	/// </summary>
	public void OnDestroy()
	{
		SearchComplete();
	}

	public void Close()
	{
		gameObject.SetActive(false);

		if (_opponentCompare != null)
		{
			_opponentCompare.Close();
		}
		StopCoroutine("UpdateSuperrichMissionTimer");
	}

	/// <summary>
	/// The stamina label always shows the constant ChallengMatchRequireAp, whatever the search
	/// state.
	/// </summary>
	private void UpdateStamina()
	{
		if (_staminaCost == null)
		{
			return;
		}

		_staminaCost.DoRefresh(MonoSingleton<Constants>.instance.ChallengMatchRequireAp);
	}

	/// <summary>
	/// Acts only at SearchEnd with searched data present. If no time-box slot is empty, it shows
	/// the full mark, hides gold, passes 0 gold, and puts the slot-full string in the box label.
	/// Otherwise gold shows only when lootableGold is non-zero and the box label is "1".
	/// grid.Reposition lays the widgets out again after their visibility changes.
	/// </summary>
	private void UpdateReward(OpponentSearchState searchState)
	{
		if (searchState == OpponentSearchState.SearchEnd)
		{
			PcCharacterData searchedPlayer = MonoSingleton<GameManager>.instance.searchedData;
			if (searchedPlayer == null)
			{
				return;
			}

			if (!TimeBoxService.IsExistEmptySlot())
			{
				boxFullMark.SetActive(true);
				_rewardInfo.SetVisible(true, false, true);
				_rewardInfo.Set(searchedPlayer.acquirableLeaderScore, 0, BaseTable<LangId, Dictionary<string, string>,
				 StringContainer, StringTable>.Instance.GetItem("Scene_MatchReady_Guide_TimeBoxSlotFull"));
			}
			else
			{
				boxFullMark.SetActive(false);
				bool hasGoldReward = searchedPlayer.lootableGold == 0 ? false : true;
				_rewardInfo.SetVisible(true, hasGoldReward, true);
				_rewardInfo.Set(searchedPlayer.acquirableLeaderScore, searchedPlayer.lootableGold, "1");
			}

			grid.Reposition();
		}
	}

	
	private void UpdateGuide(OpponentSearchState state)
	{
		if (_searchGuide != null)
		{
			_searchGuide.text = GetSearchGuideString(state);
		}
	}

    /// <summary>
    /// With the MATCH_SEARCH_COST_0 staff active, both the cost and free-count objects are hidden.
    /// Otherwise a cost of 0 shows the free count, for example FreeSearchCount = 2 shows "2", and
    /// any other cost shows the cost label. This method passes itself to freeStaff.Init as a
    /// callback.
    /// </summary>
    private void UpdateSearchCost()
    {
        int searchCostValue = MonoSingleton<PCDataManager>.instance.GetSearchCost();
        bool isSearchCostZero = searchCostValue == 0;
        
        bool isPlayerStaffOfTypeActivated = MonoSingleton<StaffManager>.instance.IsPlayerStaffOfTypeActive(StaffOptionType.MATCH_SEARCH_COST_0);

        if (searchCost != null)
            searchCost.SetActive(!isSearchCostZero && !isPlayerStaffOfTypeActivated);
        if (freeCount != null)
            freeCount.SetActive(isSearchCostZero && !isPlayerStaffOfTypeActivated);
        if(freeStaff!=null)
        freeStaff.Init(UpdateSearchCost);

        if (isSearchCostZero)
        {
            if (labelFreeCount != null)
            {
                int freeSearchCount = MonoSingleton<PCDataManager>.instance.FreeSearchCount;
                labelFreeCount.DoRefresh(freeSearchCount);
            }
        }
        else if (_searchCost != null)
        {
            _searchCost.DoRefresh(searchCostValue);
        }
    }

	public void UpdateCompare()
	{
		if(_opponentCompare != null)
		{
			_opponentCompare.UpdateUI();
		}
	}

	/// <summary>
	/// Ignores the click when the league search mode is missing or CanSearchNow is false.
	/// </summary>
	public void OnSearchBtnClick()
	{
		PlayerSearchMode searchMode = MonoSingleton<GameManager>.instance.FindModeByType(GameType.LeaguePlayerSearch) as PlayerSearchMode;
		if (searchMode == null || !searchMode.CanSearchNow())
		{
			return;
		}

		int searchCost = MonoSingleton<PCDataManager>.instance.GetSearchCost();
		// isCost is true when the player can't purchase the gold ("G") search cost. An active
		// MATCH_SEARCH_COST_0 staff clears it.
		bool isCost = !MonoSingleton<PCDataManager>.instance.CanPurchase("G", searchCost);
		if (MonoSingleton<StaffManager>.instance.IsPlayerStaffOfTypeActive(StaffOptionType.MATCH_SEARCH_COST_0))
		{
			isCost = false;
		}

		// When the cost can't be paid and blind match is off, the click does nothing.
		if (isCost)
		{
			if (MonoSingleton<DivisionLeagueManager>.instance.isBlindMatchOn)
			{
				Intent popupParam = UIBlindMatchPopup.Create(OnBlindMatchStart, OnBlindMatchAd);
				UIPopupUtil.ShowPopup("BlindMatchPopup", popupParam);
				LogManager.instance.UserAction(LogBase.ActionName.BLINDMATCHPOPUP_OPEN);
			}
		}
		else
		{
			searchMode.Search();
			_showEffect = true;
		}
	}

	/// <summary>
	/// Popup callback. It looks the search mode up again without a null check, so it relies on the
	/// mode still existing after the click that opened the popup.
	/// </summary>
	private void OnBlindMatchStart()
	{
		PlayerSearchMode searchMode = MonoSingleton<GameManager>.instance.FindModeByType(GameType.LeaguePlayerSearch) as PlayerSearchMode;
		searchMode.BlindSearch();
		_showEffect = true;
	}

	/// <summary>
	/// Runs a free search and shows a toast only if searchCostFreeToastStringId exists in the
	/// string table.
	/// </summary>
	private void OnBlindMatchAd()
	{
		PlayerSearchMode searchMode = MonoSingleton<GameManager>.instance.FindModeByType(GameType.LeaguePlayerSearch) as PlayerSearchMode;
		searchMode.FreeSearch();
		_showEffect = true;
       if(BaseTable<LangId, Dictionary<string, string>,
            StringContainer, StringTable>.Instance.IsExist(searchCostFreeToastStringId))
        {
            string toastString = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.
                Instance.GetItem(searchCostFreeToastStringId);
            Toast toast = Toast.Create(toastString);
            toast.Show();
        }
	}

	public void OnRewardGradeTipClick()
	{
		UIPopupUtil.ShowPopup("RewardScrollPopup", null);
	}

	/// <summary>
	/// Ignored while the scene manager is still loading (isDone false). It logs level, member
	/// index, leader score and scene name, then goes to LeaderBoardMode before closing this panel.
	/// </summary>
	public void OnLeaderBoardClick()
	{
		GameSceneManager sceneManager = MonoSingleton<GameManager>.instance.sceneManager;
		if (!sceneManager.isDone)
		{
			return;
		}

		LogManager.instance.UserAction(LogBase.ActionName.LEAGUE_LEADERBOARD, new string[] {
			MonoSingleton<PCDataManager>.instance.level.ToString(),
			MonoSingleton<PCDataManager>.instance.MEMBER_IDX.ToString(),
			MonoSingleton<PCDataManager>.instance.LeaderScore.ToString(),
			MonoSingleton<GameManager>.instance.curSceneName});

		MonoSingleton<GameManager>.instance.Goto("LeaderBoardMode");
		Close();
	}

	/// <summary>
	/// Started by name so SearchComplete can stop it with StopCoroutine("SearchAnimation").
	/// </summary>
	public void SearchStart()
	{
		StartCoroutine("SearchAnimation");
	}

	public void SearchComplete()
	{
		StopCoroutine("SearchAnimation");
		GameObjectUtils.SafeDestroy(_markInstance);
		GameObjectUtils.SafeDestroy(_effectInstance);
	}

	/// <summary>
	/// Exits at once if no search image is assigned. Otherwise it loops until stopped, and after
	/// each 0.01f wait it sets alpha to 100 and rotates the image 5 degrees about z.
	/// </summary>
	private IEnumerator SearchAnimation()
	{
		if (_searchImage == null)
		{
			yield break;
		}

		while (true)
		{
			yield return YieldInstructionCache.WaitForSeconds(0.01f);

			_searchImage.alpha = 100;
			_searchImage.transform.Rotate(0, 0, 5);
		}
	}

	/// <summary>
	/// PlayerStateInit and any unlisted state both show the search guide, SearchStart shows the
	/// searching text, and SearchEnd shows the re-search text.
	/// </summary>
	private string GetSearchGuideString(OpponentSearchState serachState)
	{
		string stringId = string.Empty;
		switch (serachState)
		{
			case OpponentSearchState.PlayerStateInit:
				stringId = "Scene_Search_SearchGuide";
				break;
			case OpponentSearchState.SearchStart:
				stringId = "Scene_Search_Searching";
				break;
			case OpponentSearchState.SearchEnd:
				stringId = "Scene_Search_Button_ReSearching";
				break;
			default:
				stringId = "Scene_Search_SearchGuide";
				break;
		}

		return BaseTable<LangId, Dictionary<string, string>, StringContainer,
			StringTable>.Instance.GetItem(stringId);
	}
}
