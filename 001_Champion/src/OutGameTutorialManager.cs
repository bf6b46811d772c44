using System;
using System.Collections.Generic;
using Evdebex.Tutorial;
using UnityEngine;

/// <summary>
/// The tutorials and indicators of the menus (outside fights), as TutorialTable lays them out:
/// a compulsory tutorial starts at one of its check timings once its triggers hold, and ends on the
/// server (Tutorial/RequestEndTutorial); indicators (pointers to what to do next) go one set at a
/// time in their order, started and ended at their check timings (Tutorial/RequestStartIndicator,
/// RequestEndIndicator). The player's state comes from TUTORIAL_LIST, INDICATOR_LIST and
/// CURRENT_INDICATOR_STATE of Game/requestGameData. A tutorial's steps are a prefab of FSMs
/// (Resources/Tutorial/OutGame/Tutorial_{id}); the UI places of its custom flows are handed in
/// by the menus (_custom01_*, _custom02_0).
/// </summary>
public class OutGameTutorialManager : MonoSingleton<OutGameTutorialManager>
{
	public const string TutorialPath = "Tutorial/OutGame/Tutorial_";
	public const string IndicatorPath = "Tutorial/OutGame/Indicator_";
	const int MaxTutorialId = 1000;

	public AddTutorialUIPosition _custom01_0;
	public AddTutorialUIPosition _custom01_1;
	public MonoBehaviour _custom02_0;
	public MonoBehaviour _custom01_Back;

	/// <summary>Where the quick-menu flow is: 0 before the menu is opened, 1 after.</summary>
	public int curtom01Index;
	/// <summary>Where the training-wait flow is: 0 before the training timer is touched, 1 after.</summary>
	public int curtom02Index;

	private readonly Dictionary<int, eTutorialState> _tutorials = new Dictionary<int, eTutorialState>();
	private readonly Dictionary<int, bool> _indicators = new Dictionary<int, bool>();
	private readonly List<GameObject> _indicatorObjects = new List<GameObject>();
	private List<int> _tutorialIds;
	private IndicatorProgress _currentIndicator;
	private int _playingId;
	private GameObject _playingObject;
	private TimeBox _timeBox;
	private UIGearUpgradePanel _gearUpgradePanel;
	private GameObject _promoterMatchBtn;

	/// <summary>A tutorial's id once the server has it complete.</summary>
	public event Action<int> TutorialEnd;
	/// <summary>An indicator set's id once the server has it ended.</summary>
	public event Action<int> IndicatorEnd;
	/// <summary>A storytelling tutorial starts its part on the screen: its id and the values of its rows.</summary>
	public event Action<int, List<int>> OnEndStoryTelling;

	/// <summary>A tutorial is playing.</summary>
	public bool use { get; private set; }

	public override void Init()
	{
		LogManager.instance.AddListener(this);
		MarketingToolManager.instance.AddListener(this);
	}

	public override void Init(Intent it)
	{
		_tutorials.Clear();
		_indicators.Clear();
		_tutorialIds = null;
		ApplyTutorials(it.Contains("TUTORIAL_LIST") ? it["TUTORIAL_LIST"] as List<TutorialProgress> : null);
		ApplyIndicators(it.Contains("INDICATOR_LIST") ? it["INDICATOR_LIST"] as List<IndicatorList> : null,
			it.Contains("CURRENT_INDICATOR_STATE") ? it["CURRENT_INDICATOR_STATE"] as IndicatorProgress : null);
	}

	public override void OnReset()
	{
		StopPlaying();
		HideIndicator();
		_tutorials.Clear();
		_indicators.Clear();
		_currentIndicator = null;
		_tutorialIds = null;
	}

	void ApplyTutorials(List<TutorialProgress> list)
	{
		if (list == null)
			return;
		foreach (TutorialProgress p in list)
			_tutorials[p.TutorialID] = p.State;
	}

	void ApplyIndicators(List<IndicatorList> list, IndicatorProgress current)
	{
		if (list != null)
		{
			foreach (IndicatorList i in list)
				_indicators[i.indicator_ID] = i.finish != 0;
		}
		if (current != null)
			_currentIndicator = current;
	}

	#region state

	/// <summary>Complete on the server, or not a tutorial of the table (so there is nothing to wait for).</summary>
	public bool IsOutGameCompleteTutorial(int tutorialId)
	{
		return IsLogOutGameCompleteTutorial(tutorialId) || !TutorialTable.Instance.IsExistTutorial(tutorialId);
	}

	/// <summary>Complete on the server (what the logs report).</summary>
	public bool IsLogOutGameCompleteTutorial(int tutorialId)
	{
		eTutorialState state;
		return _tutorials.TryGetValue(tutorialId, out state) && state == eTutorialState.CLEAR;
	}

	public bool IsCompleteIndicator(int indicatorSetId)
	{
		bool finished;
		return _indicators.TryGetValue(indicatorSetId, out finished) && finished;
	}

	public void SetTimeBoxManager(TimeBox timeBox) { _timeBox = timeBox; }

	public void SetGearUpgradePanel(UIGearUpgradePanel panel) { _gearUpgradePanel = panel; }

	public void SetPromoterMatchBtn(GameObject button) { _promoterMatchBtn = button; }

	#endregion

	#region tutorials

	List<int> TutorialIds
	{
		get
		{
			if (_tutorialIds == null)
			{
				_tutorialIds = new List<int>();
				for (int id = 1; id < MaxTutorialId; id++)
					if (TutorialTable.Instance.IsExistTutorial(id))
						_tutorialIds.Add(id);
			}
			return _tutorialIds;
		}
	}

	/// <summary>
	/// Starts the first unfinished tutorial that checks at this timing and whose triggers hold;
	/// false when none starts (or one is already playing).
	/// </summary>
	public bool PlayTutotial(CheckTimingType timing)
	{
		if (use)
			return false;
		foreach (int id in TutorialIds)
		{
			if (IsLogOutGameCompleteTutorial(id))
				continue;
			List<CompulsoryTutorialData> rows = TutorialTable.Instance.CompulsoryGetTutorial(id);
			CompulsoryTutorialData row = rows.Find(r => r.CheckTiming == timing && AreTriggersMet(r.TriggerList));
			if (row == null)
				continue;
			Play(id, row.FlowKind, rows.ConvertAll(r => r.Value));
			return true;
		}
		return false;
	}

	void Play(int id, FlowKindType flow, List<int> values)
	{
		_playingId = id;
		use = true;
		curtom01Index = 0;
		curtom02Index = 0;
		if (flow == FlowKindType.STORYTELLING)
		{
			if (OnEndStoryTelling != null)
				OnEndStoryTelling(id, values);
			return;
		}
		GameObject prefab = Resources.Load<GameObject>(TutorialPath + id);
		if (prefab == null)
		{
			Debug.LogWarning("OutGameTutorialManager: no steps for tutorial " + id);
			return;
		}
		_playingObject = (GameObject)Instantiate(prefab);
		_playingObject.transform.SetParent(transform, false);
	}

	bool AreTriggersMet(List<int> triggerIds)
	{
		foreach (int triggerId in triggerIds)
		{
			TutorialDataTrigger trigger = TutorialTable.Instance.GetTutorialTrigger(triggerId);
			if (trigger != null && !IsTriggerMet(trigger))
				return false;
		}
		return true;
	}

	/// <summary>The trigger kinds this client can check; the others are events that the timing itself stands for.</summary>
	bool IsTriggerMet(TutorialDataTrigger trigger)
	{
		int value;
		int.TryParse(trigger.TriggerValue, out value);
		switch (trigger.TriggerKind)
		{
			case TriggerKindType.TUTORIAL_COMPLETE:
				return IsLogOutGameCompleteTutorial(value);
			case TriggerKindType.ACHIEVEMENT_COMPLETE:
				return MonoSingleton<AchievementManager>.instance.IsRewarded(value);
			case TriggerKindType.ENTER_MODE:
				GameType mode;
				return !Enum.TryParse(trigger.TriggerValue, out mode) || MonoSingleton<GameManager>.instance.CheckGameMode(mode);
			case TriggerKindType.GET_TIMEBOX:
				return _timeBox != null;
			case TriggerKindType.UPGRADEREADY_SAMEGEAR:
				return _gearUpgradePanel != null;
			case TriggerKindType.HOLDING_PROMOTERMATCH:
				return _promoterMatchBtn != null && _promoterMatchBtn.activeInHierarchy;
			default:
				return true;
		}
	}

	/// <summary>The quick-menu flow's last step is done.</summary>
	public void EndCustom01()
	{
		curtom01Index = 0;
		RequestEndToturial(_playingId);
	}

	/// <summary>The training-wait flow's last step is done.</summary>
	public void EndCustom02()
	{
		curtom02Index = 0;
		RequestEndToturial(_playingId);
	}

	/// <summary>Tells the server the tutorial is complete; TutorialEnd follows its answer.</summary>
	public void RequestEndToturial(int tutorialId)
	{
		if (tutorialId == _playingId)
			StopPlaying();
		TutorialService.EndTutorial(tutorialId, (result, list) =>
		{
			if (!result.isSuccess)
				return;
			ApplyTutorials(list);
			_tutorials[tutorialId] = eTutorialState.CLEAR;
			if (TutorialEnd != null)
				TutorialEnd(tutorialId);
		});
	}

	void StopPlaying()
	{
		if (_playingObject != null)
			Destroy(_playingObject);
		_playingObject = null;
		_playingId = 0;
		use = false;
	}

	#endregion

	#region indicators

	/// <summary>The set whose turn it is: the one the server marks current, else the first unfinished in order.</summary>
	IndicatorSetData CurrentIndicatorSet()
	{
		if (_currentIndicator != null && _currentIndicator.State != eiNDICATORState.CLEAR)
		{
			IndicatorSetData current = TutorialTable.Instance.GetIndicatorSetData(_currentIndicator.indicator_ID);
			if (current != null)
				return current;
		}
		for (int order = 1; order < MaxTutorialId; order++)
		{
			int id = TutorialTable.Instance.GetCurrentIndicatorID(order);
			if (id == 0)
				return null;
			if (!IsCompleteIndicator(id))
				return TutorialTable.Instance.GetIndicatorSetData(id);
		}
		return null;
	}

	bool IsPlaying(IndicatorSetData set)
	{
		return _currentIndicator != null && _currentIndicator.indicator_ID == set.IndicatorSetID && _currentIndicator.State == eiNDICATORState.PLAYING;
	}

	/// <summary>Starts the set whose turn it is when this is one of its begin timings; false otherwise.</summary>
	public bool StartIndicator(CheckTimingType timing)
	{
		IndicatorSetData set = CurrentIndicatorSet();
		if (set == null || IsPlaying(set) || !set.BeginCheckTimingList.Contains(timing) || !AreTriggersMet(set.BeginTriggerList))
			return false;
		TutorialService.StartIndicator(set.IndicatorSetID, (result, list, current) =>
		{
			if (!result.isSuccess)
				return;
			ApplyIndicators(list, current);
			PlayIndicator();
		});
		return true;
	}

	/// <summary>Ends the set playing when this is one of its end timings; false otherwise.</summary>
	public bool EndIndicator(CheckTimingType timing)
	{
		IndicatorSetData set = CurrentIndicatorSet();
		if (set == null || !IsPlaying(set) || !set.EndCheckTimingList.Contains(timing) || !AreTriggersMet(set.EndTriggerList))
			return false;
		HideIndicator();
		int id = set.IndicatorSetID;
		TutorialService.EndIndicator(id, (result, list, current) =>
		{
			if (!result.isSuccess)
				return;
			ApplyIndicators(list, current);
			_indicators[id] = true;
			if (IndicatorEnd != null)
				IndicatorEnd(id);
		});
		return true;
	}

	/// <summary>Makes the given set the current one on the server.</summary>
	public void RequestSetIndicator(int indicatorSetId)
	{
		TutorialService.SetIndicator(indicatorSetId, (result, list, current) =>
		{
			if (!result.isSuccess)
				return;
			ApplyIndicators(list, current);
			PlayIndicator();
		});
	}

	/// <summary>Shows the pointers of the set playing, except those that stay off in the current scene.</summary>
	public void PlayIndicator()
	{
		HideIndicator();
		IndicatorSetData set = CurrentIndicatorSet();
		if (set == null || !IsPlaying(set) || UIRoot.list.Count == 0)
			return;
		string scene = MonoSingleton<GameManager>.instance.curSceneName;
		foreach (int itemId in set.IndicatorItemList)
		{
			IndicatorItemData item = TutorialTable.Instance.GetIndicatorItemData(itemId);
			if (item == null || item.IndicatorOffSceneList.Contains(scene))
				continue;
			GameObject prefab = Resources.Load<GameObject>(IndicatorPath + itemId);
			if (prefab == null)
				continue;
			GameObject go = (GameObject)Instantiate(prefab);
			go.transform.SetParent(UIRoot.list[0].transform, false);
			_indicatorObjects.Add(go);
		}
	}

	void HideIndicator()
	{
		foreach (GameObject go in _indicatorObjects)
			if (go != null) Destroy(go);
		_indicatorObjects.Clear();
	}

	#endregion
}
