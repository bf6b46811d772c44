/*
 * Picks at most one guide popup to show after a league or tutorial match. SearchGuidePopup is the
 * entry point. It stops unless a game mode is available and the match type qualifies, then builds
 * the table of check functions once and gives a pending present popup priority. It also stops once
 * the player's level reaches the configured cutoff. Otherwise it runs the checks in guide-type
 * order, and the first check that returns true ends the search, so changing that order changes
 * which guide wins. Popups are either queued as serial tasks or shown directly through
 * UIPopupUtil. The _isChampionGuide flag links the status and champion checks across searches.
 */
using MatchType = Evdebex.MatchRound.MatchType;
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

using Evdebex;
using Evdebex.Common;
using Evdebex.Stat;
using Evdebex.Skill;
using Evdebex.Coach;
using Evdebex.MatchRound;

/// <summary>
/// [797841] 연구스태프 시스템 개편(1차)- 연구스태프 명칭 변경, 이벤트 감소, default 변경, Target 개선 : 경기 진행 시 가이드들
/// Guide 계열은 타입별로 Invoke 함수에서 UI 에 대한 Management 코드를 수행한다.
/// </summary>

// UI 정리될 때까지 사용하지 않습니다.
[System.Obsolete("UI 정리될 때까지 사용하지 않습니다. (lee)")]
public class GuideManager : MonoSingleton<GuideManager>
{
	#region System
	/// <summary>
	/// A check returns true once it has shown or queued a popup, and that result stops the search.
	/// </summary>
	public delegate bool onEventFunction();
	#endregion

	#region Variable
	private bool								_enableGuidePresent;
	private int 								_achievementID;
	private Dictionary<LoseGuideType, GuideManager.onEventFunction>	_eventFunction;
	#endregion

	#region Properties
	public bool enableGuidePresent { get { return _enableGuidePresent;	}set{ _enableGuidePresent = value; } }
	public int	achievementID	 { get { return _achievementID; 		}set{ _achievementID	= value; } }
	#endregion

	#region Func : Util
	private void InitGuideData()
	{
		if (_eventFunction == null)
		{
			// Dictionary.Add throws on a duplicate key, so the null test keeps later searches from
			// adding the entries again.
			_eventFunction = new Dictionary <LoseGuideType, GuideManager.onEventFunction>();
			_eventFunction.Add(LoseGuideType.MegaPunch	, CheckGuideMegaPunch	);
			_eventFunction.Add(LoseGuideType.Status		, CheckGuideStatus		);
			_eventFunction.Add(LoseGuideType.Champion	, CheckGuideChampion	);
			_eventFunction.Add(LoseGuideType.Common		, CheckGuideCommon		);
		}
	}

	public void SearchGuidePopup()
	{
		if (!IsPossible())
			return;

		InitGuideData();

		if (_enableGuidePresent)
		{
			// A queued present popup replaces every other guide for this call, and the level
			// cutoff is not consulted in that case.
			if (CheckGuidePresent() == true)
				return;
		}

		// For example, with a cutoff of 10, a player at level 10 or above gets no further guides.
		if (Constants.instance.loseGuideDeleteLevel <= PCDataManager.instance.level)
		{
			return;
		}

		UpdateGuidePopup();
	}
	
	private bool IsPossible()
	{
		if (!GameModeManager.available)
			return false;

		switch (GameManager.instance.matchType)
		{
		case MatchType.LEAGUE:
		case MatchType.TUTORIAL:
			return true;

		default:
			return false;
		}
	}
	
	private void UpdateGuidePopup()
	{
		// Casts 0 through 5 to guide types and skips any value without an entry in the table.
		for (int i = 0; i < 6; i++)
		{
			LoseGuideType	guideType = (LoseGuideType)i;
			if (_eventFunction.ContainsKey(guideType) == false)
				continue;

			GuideManager.onEventFunction	func = _eventFunction[guideType];
			if (func != null)
			{
				bool 	result = func();
				if (result == true)
				{
					// 타입 제한
					break;
				}
			}
		}
	}
	#endregion
	
	#region Function : MonoSingleton
	public override void OnReset()
	{
	}
	#endregion

	#region 가이드 팝업.
	/// <summary>
	/// 선물 가이드 : 적용을 하여 다음 날짜가 지나도록 선물을 받지 않은 경우!
	/// </summary>
	private bool CheckGuidePresent()
	{
		// An id of zero or below means no present is pending.
		if (achievementID <= 0)
			return false;

		Intent 	intent = new Intent(); {
			intent.AddIntentData <int>("ACHIEVE_ID", _achievementID);
		}

		MonoSingleton<SerialTaskManager>.instance.AddSerialTask(
				new PopupTask(new NextGameModeTrigger(), SerialTaskPriority.CommonGuidePopup, new PopupInfo("PresentGuidePopup", intent, true))
			);

		// Clears the flag, so the present popup is queued once until a caller sets it again.
		_enableGuidePresent = false;

		return true;
	}

	/// <summary>
	/// 메카 펀치 가이드 
	/// </summary>
	private bool CheckGuideMegaPunch()
	{
		// Gives no guide when the enemy's result has no mega punch score, the enemy lacks a mega
		// punch, or no skill exists. Otherwise the description key is built from the skill id.
		MegaPunchScore	score = GameManager.enemy.gameResultAttribute.megaPunchScore;
		if (score == MegaPunchScore.None)
		{
			return false;
		}

		if (GameManager.enemy.hasMegaPunch == false)
			return false;

		var	megaPunchSkill = GameManager.enemy.skillSystem.megapunchSkill;
		if (megaPunchSkill == null)
			return false;
		
		string		desc_key = string.Format("Popup_LoseCheckGuide_Mega_Desc_{0}", megaPunchSkill.Skill_ID);
		ShowGuidePopup(LoseGuideType.MegaPunch, Evdebex.StringTable.StringTable.Instance.GetItem(desc_key));

		return true;
	}

	/// <summary>
	/// 스탯 데이터 비교 가이드 
	/// </summary>
	bool _isChampionGuide;
	private bool CheckGuideStatus()
	{
		// The flag is set after the status popup is shown and suppresses this guide on later
		// searches. It is cleared when the search runs right after a LeagueFight result, or when
		// the champion guide shows. While it is set, the search moves on to the next guide type.
		if (_isChampionGuide && IsGuideGameMode(GameType.LeagueFight) == true)
		{
			_isChampionGuide = false;
		}
		if (_isChampionGuide)
		{
			return false;
		}

		StatType	statType = GetGuideStatusType();

		bool	isDefaultPopup = false;

		// 해당 Coach 가 고용되어 있는지 체크한다.
		if (MonoSingleton<TrainingManager>.instance.IsRecruited(statType) == false)
		{
			isDefaultPopup = true;
		}

		// 고용되어 있다 해도 훈련 진행이 되지 않는 경우에만 UI 를 표시한다.
		else
		{
			CoachStatus	coachStatus = MonoSingleton<TrainingManager>.instance.GetCoachStatusByStat(statType);
			if (coachStatus == null || coachStatus.TaskState == eTaskType.eTraining)
				return false;
		}
		
		Intent		intent = new Intent(); {
			intent.AddIntentData <bool>			("IS_DEFAULT"	, isDefaultPopup	);
			intent.AddIntentData <StatType>		("STAT_TYPE"	, statType			);
		}

		UIPopupUtil.ShowPopup("StatusGuidePopup", intent, true);

		_isChampionGuide = true;

		return true;
	}

	/// <summary>
	/// 챔피언결정전 시즌2 가이드 
	/// </summary>
	private bool CheckGuideChampion()
	{
		// Skipped when coming back from a LeagueFight result, and requires the named content to be
		// unlocked.
		if (IsGuideGameMode(GameType.LeagueFight))
			return false;

		if (Champion.Game.ContentsUnlock.IsUnlock("LeaguePlayerSearch") == false)
			return false;

		ShowGuidePopup(LoseGuideType.Champion);
		_isChampionGuide = false;
		return true;
	}

	/// <summary>
	/// 일반가이드
	/// </summary>
	private bool CheckGuideCommon()
	{
		ShowGuidePopup(LoseGuideType.Common);
		return true;
	}
	
	private bool IsGuideGameMode(GameType gameType)
	{
		// True only while the current mode is the result screen and the mode before it was the
		// given type.
		if (!GameManager.instance.CheckGameMode(GameType.GameResult))
			return false;
		
		GameResultMode	resultMode = (GameResultMode)GameManager.instance.curGameMode;
		if (resultMode._prevGameMode != gameType)
			return false;

		return true;
	}

	static StatType[] _stateTypes = new StatType[]
	{
		StatType.AttackRating,
		StatType.GuardRating,
		StatType.EvadeRating,
	};

	/// <summary>
	/// 가이드 타입 결정
	/// </summary>
	private StatType GetGuideStatusType()
	{
		// Checks max HP first, then synchro rate, then falls back to the enemy's strongest rating.
		// Player 900 HP against enemy 1000 returns MaxHP whatever the other stats are.
		if (GameManager.player.maxHP < GameManager.enemy.maxHP)
			return StatType.MaxHP;

		if (GetPlayerStatValue(StatType.Synchro_Rate) < GetEnemyStatValue(StatType.Synchro_Rate))
			return StatType.Synchro_Rate;

		return GetAbsoluteStatType(true);
	}

	private SkillControlType GetDefenceControlType(StatType statType)
	{
		switch (statType)
		{
		case StatType.AttackRating:	return SkillControlType.Attack	;
		case StatType.GuardRating:	return SkillControlType.Defence	;
		case StatType.EvadeRating:	return SkillControlType.Dodge	;
		}
		// Any stat other than the three ratings falls back to Attack.
		return SkillControlType.Attack;
	}

	private StatType GetAbsoluteStatType(bool strong)
	{
		// Compares enemy values only. With strong set it picks the highest value, otherwise the
		// lowest. The strict comparison keeps the earlier type on ties, so attack 50, guard 70 and
		// evade 70 give GuardRating.
		int	statValue = strong ? int.MinValue : int.MaxValue;
		StatType	retValue = StatType.AttackRating;

		for (int i = 0; i < _stateTypes.Length; i++)
		{
			int	newValue = GetEnemyStatValue(_stateTypes[i]);
			if (strong)
			{
				if (statValue < newValue)
				{
					statValue = newValue;
					retValue = _stateTypes[i];
				}
			}
			else
			{
				if (statValue > newValue)
				{
					statValue	= newValue;
					retValue	= _stateTypes[i];
				}
			}
		}
		return retValue;
	}

	#region 스탯 데이터 가지고 오기.
	private int GetPlayerStatValue(StatType statType)
	{
		// Returns -1 when there is no player or no stats, which loses the synchro comparison
		// against any non-negative enemy value.
		if (GameManager.player == null || GameManager.player.stats == null)
			return -1;

		int	value = GameManager.player.GetStat(statType);
		return (int)CommonLogicFunc.GetStatLevelToValue(statType, value);	// 아이템 추가레벨 따로 뺌.
	}

	private int GetEnemyStatValue(StatType statType)
	{
		if (GameManager.enemy == null || GameManager.enemy.stats == null)
			return -1;

		int	value = GameManager.enemy.GetStat(statType);
		return (int)CommonLogicFunc.GetStatLevelToValue(statType, value);	// 아이템 추가레벨 따로 뺌.
	}
	#endregion

	#region 가이드 아이템 
	public Texture GetItemTexture(int itemId)
	{
		// The item id is appended directly to the texture path.
		string	path = string.Format("Textures/Guide/TCH_CommonGUI_img_SupportPackage{0}", itemId);
		return ResourceManager.LoadTexture(path);
	}
	#endregion
	
	#region Show Popup

	/// <summary>
	/// 가이드 팝업 실행
	/// </summary>
	private void ShowGuidePopup(LoseGuideType guideType, string message = "")
	{
		Intent	intent = new Intent();{
			intent.AddIntentData <LoseGuideType>	("GUIDE_TYPE", guideType);
			intent.AddIntentData <string>			("GUIDE_MSG" , message );
		}

		// Only these four types queue a popup, tied to a NextGameModeTrigger. Any other type
		// builds the intent and shows nothing.
		switch (guideType)
		{
		case LoseGuideType.Skill:
		case LoseGuideType.MegaPunch:
		case LoseGuideType.Champion:
		case LoseGuideType.Common:
			{
				MonoSingleton<SerialTaskManager>.instance.AddSerialTask(
						new PopupTask(new NextGameModeTrigger(), SerialTaskPriority.CommonGuidePopup, new PopupInfo("CommonGuidePopup", intent, true))
					);
			}
			break;
		}
	}
	#endregion
	#endregion
}
