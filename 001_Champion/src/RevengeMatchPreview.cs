/*
 * Runs the revenge match preview, where the opponent is already in GameManager.searchedData. Init
 * resets the FSM, reward counter and comparison, then calls UpdateUI(SearchEnd) at once to show
 * the reward and the event-bot mark without a search. UpdateUI passes the state name to the FSM,
 * plays the leader-score reward, and rebuilds or removes the event visuals. SearchComplete, also
 * called from OnDestroy, destroys the spawned mark and effect.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using DG.Tweening;

using Evdebex;
using Evdebex.Xml;
using Evdebex.UserData;
using Evdebex.Rewards;
using Evdebex.StringTable;
using Evdebex.MatchRound;

using Champion.SceneManagement;

using TelteRex;
using TelteRex.Util;


using Champion.UI;


public class RevengeMatchPreview : MonoBehaviour, IMatchPreview
{
	#region SerializeField
	[SerializeField]
	private PlayMakerFSM _fsm = null;

	/// <summary>
	/// Holds only the rank-score counter. Set animates it and leaves _rank unchanged.
	/// </summary>
	[Serializable]
	private struct RewardInfo
	{
		public UIScoringNaturalNumber scoringRank;

		public GameObject rankObj;

		private long _rank;

		public void Init()
		{
			if (scoringRank != null)
			{
				scoringRank.Init(0);
			}
			SetValue(0);
		}

		public void Set(long rank)
		{
			if (scoringRank != null)
			{
				scoringRank.Play(rank, 0.8f);
			}
		}

		private void SetValue(long rank)
		{
			_rank = rank;
		}
	}

	[SerializeField]
	private RewardInfo _rewardInfo;

	[SerializeField]
	private OpponentCompare _opponentCompare = null;

	[SerializeField]
	private GameObject _eventMatchEffect = null;
	private GameObject _effectInstance = null;

	[SerializeField]
	private GameObject _eventMatchMark = null;
	private GameObject _markInstance = null;

	#endregion

	public void Init()
	{
		gameObject.SetActive(true);
		if (_fsm != null)
		{
			_fsm.SendEvent("InitUI");
		}
		_showEffect = false;
		_rewardInfo.Init();
		if (_opponentCompare != null)
		{
			_opponentCompare.Init();
		}

		// The state is forced to SearchEnd because the revenge opponent is already known when the
		// panel opens.
		UpdateUI(OpponentSearchState.SearchEnd);
		UpdateCompare();
	}

	public void UpdateUI(OpponentSearchState searchState)
	{
		if (_fsm != null)
		{
			_fsm.SendEvent(searchState.ToString());
		}
		UpdateReward(searchState);
		UpdateEventMatch(searchState);
	}

	/// <summary>
	/// Acts only at SearchEnd. Any other state destroys both spawned objects. For an event-bot
	/// opponent, the mark is rebuilt under the parent, and the effect is added only while
	/// _showEffect is set. The flag is cleared afterwards.
	/// </summary>
	private void UpdateEventMatch(OpponentSearchState state)
	{
		if (state != OpponentSearchState.SearchEnd)
		{
			GameObjectUtils.SafeDestroy(_effectInstance);
			GameObjectUtils.SafeDestroy(_markInstance);
			return;
		}

		// Reads searchedData.memberIdx and casts it to int for the event-bot check.
		int uid = (int)MonoSingleton<GameManager>.instance.searchedData.memberIdx;

		if (MatchEvent.IsEventBot(uid))
		{
			if (_showEffect)
				_effectInstance = GameObjectUtils.AttatchObject(transform.parent, _eventMatchEffect);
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
	/// Destroys the mark and effect, which are attached to the parent and would otherwise stay
	/// after this panel is gone.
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
	}

	/// <summary>
	/// At SearchEnd, animates the counter to the searched data's acquirableLeaderScore, and returns
	/// early when there is no searched data.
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

			PcCharacterData myData = MonoSingleton<GameManager>.instance.searchedData;

			if (myData == null)
			{
				return;
			}

			_rewardInfo.Set(myData.acquirableLeaderScore);
		}
	}

	public void UpdateCompare()
	{
		if(_opponentCompare != null)
		{
			_opponentCompare.UpdateUI();
		}
	}

	public void OnRewardGradeTipClick()
	{
		UIPopupUtil.ShowPopup("RewardScrollPopup", null);
	}

	/// <summary>
	/// Logs level, member index, leader score and scene name, then closes this panel before going
	/// to LeaderBoardMode.
	/// </summary>
	public void OnLeaderBoardClick()
	{
		LogManager.instance.UserAction(LogBase.ActionName.LEAGUE_LEADERBOARD, new string[] {
			MonoSingleton<PCDataManager>.instance.level.ToString(),
			MonoSingleton<PCDataManager>.instance.MEMBER_IDX.ToString(),
			MonoSingleton<PCDataManager>.instance.LeaderScore.ToString(),
			MonoSingleton<GameManager>.instance.curSceneName});

		Close();
		MonoSingleton<GameManager>.instance.Goto("LeaderBoardMode");
	}

	public void SearchStart()
	{
		StartCoroutine("SearchAnimation");
	}

	/// <summary>
	/// Stops the named animation coroutine and destroys both spawned objects.
	/// </summary>
	public void SearchComplete()
	{
		StopCoroutine("SearchAnimation");
		GameObjectUtils.SafeDestroy(_markInstance);
		GameObjectUtils.SafeDestroy(_effectInstance);
	}

	/// <summary>
	/// PlayerStateInit and any unlisted state map to the search guide, SearchStart maps to the
	/// searching text, and SearchEnd maps to the re-search text.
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
