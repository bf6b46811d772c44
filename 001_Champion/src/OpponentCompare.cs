/*
 * Shows a side-by-side comparison of stat levels between the player and the current opponent,
 * grouped into categories. Init runs once until Close. It gathers per-stat training and extra
 * levels for each side from mode-dependent sources and sums them per category into _playerDatas
 * and _targetDatas. It then hands each serialized list item the two matching sums. UpdateUI
 * repeats this for the target side only, and Close clears the target sums and resets every list
 * item. The compare and close buttons toggle the per-side detail objects and glove previews, using
 * the index carried in the clicked object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OpponentCompare : MonoBehaviour
{
	/// <summary>
	/// Pairs a list item placed in the inspector with the category whose player and target sums it
	/// displays.
	/// </summary>
	[Serializable]
	public struct OpponentStatItem
	{
		public UIOpponentStatListItem listItem;

		public StatCategory category;
	}

	/// <summary>
	/// Level sums for one stat, or after InitCategoryData for one category; categoryType is set
	/// only on category entries.
	/// </summary>
	public class CompareStatData
	{
		public int trainingLevel;

		public int extraLevel;

		public StatCategory categoryType;
	}

	/// <summary>
	/// The values double as the index read from the clicked object's arg1 and as the index into
	/// _previewGlove: player is 0, target is 1.
	/// </summary>
	private enum detailType
	{
		player,
		target
	}

	[SerializeField]
	private GameObject _normalObject;

	[SerializeField]
	private List<OpponentCompare.OpponentStatItem> _normalStatItems = new List<OpponentCompare.OpponentStatItem>();

	[SerializeField]
	private GameObject _detailPlayer;

	[SerializeField]
	private GameObject _detailTarget;

	[SerializeField]
	private List<OpponentCompare.OpponentStatItem> _detailStatItems = new List<OpponentCompare.OpponentStatItem>();

	/// <summary>
	/// Category sums per side, filled by InitCategoryData and read by GetComapreData; entries are
	/// overwritten in place on each rebuild.
	/// </summary>
	private Dictionary<StatCategory, OpponentCompare.CompareStatData> _playerDatas = new Dictionary<StatCategory, OpponentCompare.CompareStatData>();

	private Dictionary<StatCategory, OpponentCompare.CompareStatData> _targetDatas = new Dictionary<StatCategory, OpponentCompare.CompareStatData>();

	[SerializeField]
	private List<OpponentPreviewGlove> _previewGlove = new List<OpponentPreviewGlove>();

	[SerializeField]
	private GameObject _lableTotalPlayer;

    [SerializeField]
    private GameObject _lableTotalTarget;

	[SerializeField]
	private UILabel _detailTitle_Player;

    [SerializeField]
    private UILabel _detailTitle_Target;

	/// <summary>
	/// Set by Init and cleared by Close, so repeated Init calls between the two do nothing.
	/// </summary>
	private bool _isSettingComplete;

	private static string prefsKey = "OpponentDetail";

	private static bool showDetail
	{
		get
		{
			return false;
		}
		set
		{
		}
	}

	public void Init()
	{
		if (_isSettingComplete)
		{
			return;
		}
		_isSettingComplete = true;
		base.gameObject.SetActive(true);
		// Both sides' sums must exist before InitStatItem reads them.
		InitStatData(OpponentType.Player);
		InitStatData(OpponentType.Target);
		InitStatItem();

		if (_detailTitle_Player != null)
		{
			_detailTitle_Player.text = MonoSingleton<PCDataManager>.instance.userName;
		}

		if (_detailTitle_Target != null)
		{
			_detailTitle_Target.text = GetOpponentName();
		}

		// The target total label is turned on only in ReplayWaitMode, and nothing in this class
		// turns it off again.
		if (MonoSingleton<GameManager>.instance.CheckGameMode(GameType.ReplayWaitMode))
		{
			_lableTotalTarget.SetActive(true);
		}
	}

	/// <summary>
	/// Only the target sums are cleared; the player sums stay until the next Init overwrites them.
	/// </summary>
	public void Close()
	{
		_isSettingComplete = false;
		if (_targetDatas != null)
		{
			_targetDatas.Clear();
		}
		base.gameObject.SetActive(false);
		ResetStatItem();
	}

	/// <summary>
	/// Goes through the same toggle as the compare button, so the clicked object's arg1 picks which
	/// side's detail is toggled.
	/// </summary>
	public void OnCloseBtnClicke(UnityEngine.Object obj)
	{
		OnCompareBtnClick(obj);
	}

	/// <summary>
	/// Collects per-stat levels for one side and passes them on to be summed. Without a character
	/// or with no stats it returns before touching that side's category sums, so earlier sums
	/// remain, which means none for the target after Close. Stats with a null entry are left out
	/// and count as zero later.
	/// </summary>
	private void InitStatData(OpponentType opponentType)
	{
		Dictionary<Evdebex.Stat.StatType, OpponentCompare.CompareStatData> stats = new Dictionary<Evdebex.Stat.StatType, OpponentCompare.CompareStatData>();
    	Character character= GetCharacter(opponentType);
		Evdebex.Stat.StatData statData = GetStatData(opponentType);
		if (character == null || statData == null || statData.Count <= 0)
		{
			return;
		}
		foreach (Evdebex.Stat.StatType statType in  EnumUtil<Evdebex.Stat.StatType>.Instance.EnumValues)
		{
			if (statData[statType] == null)
			{
				continue;
			}
			// trainingLevel comes from the stat data while extraLevel comes from the side's
			// Character, so in replay the player's two values come from the replay profile and
			// from GameManager.player respectively.
			OpponentCompare.CompareStatData value = new OpponentCompare.CompareStatData
			{
				trainingLevel = statData[statType].STAT_LEVEL,
                extraLevel = character.stats.GetExtraLevel(statType)
			};
			stats.Add(statType, value);
		}
		InitCategoryData(opponentType, stats);
	}

	/// <summary>
	/// Categories are visited by casting 0 through EnumCount-1, so StatCategory values must run
	/// contiguously from 0, and each must have a list in GetStatList because the list is
	/// dereferenced. Example: Jab stats with training levels 3, 2, 1 and 1 give a Jab trainingLevel
	/// of 7, and a stat missing from stats adds nothing.
	/// </summary>
	private void InitCategoryData(OpponentType opponentType, Dictionary<Evdebex.Stat.StatType, OpponentCompare.CompareStatData> stats)
	{
		Dictionary<StatCategory, OpponentCompare.CompareStatData> categoryData = GetCategoryData(opponentType);
		for (int i = 0; i < EnumUtil<StatCategory>.Instance.EnumCount; i++)
		{
			int trainingLevel = 0;
			int extraLevel = 0;
			StatCategory statCategory =  (StatCategory)i;
			Evdebex.Stat.StatType[] statList = GetStatList(statCategory);
			for (int j = 0; j < statList.Length; j++)
			{
				OpponentCompare.CompareStatData statData;
				if (stats.TryGetValue(statList[j], out statData))
				{
					trainingLevel += statData.trainingLevel;
                    extraLevel += statData.extraLevel;
				}
			}
			OpponentCompare.CompareStatData value = new OpponentCompare.CompareStatData
			{
				trainingLevel = trainingLevel,
				extraLevel = extraLevel,
				categoryType = statCategory
			};
			// Replacing instead of adding lets UpdateUI rebuild the same dictionary without a
			// duplicate-key exception.
			if (categoryData.ContainsKey(statCategory))
			{
				categoryData[statCategory] = value;
			}
			else
			{
				categoryData.Add(statCategory, value);
			}
		}
	}

	/// <summary>
	/// Each item gets the player and target sums for its category; either may be null when that
	/// side had no data.
	/// </summary>
	private void InitStatItem()
	{
		for (int i = 0; i < this._normalStatItems.Count; i++)
		{
			StatCategory category = this._normalStatItems[i].category;
			this._normalStatItems[i].listItem.Init(GetComapreData(OpponentType.Player, category), this.GetComapreData(OpponentType.Target, category));
		}
		for (int j = 0; j < this._detailStatItems.Count; j++)
		{
			StatCategory category = this._detailStatItems[j].category;
			this._detailStatItems[j].listItem.Init(GetComapreData(OpponentType.Player, category), this.GetComapreData(OpponentType.Target, category));
		}
	}

	private void ResetStatItem()
	{
		for (int i = 0; i < this._normalStatItems.Count; i++)
		{
			this._normalStatItems[i].listItem.Reset();
		}
		for (int j = 0; j < this._detailStatItems.Count; j++)
		{
			this._detailStatItems[j].listItem.Reset();
		}
	}

	/// <summary>
	/// The player sums are kept as built by Init.
	/// </summary>
	public void UpdateUI()
	{
		this.InitStatData(OpponentType.Target);
		this.InitStatItem();
	}

	/// <summary>
	/// Objects that are not ParameterInfoData are ignored, and arg1 chooses the side as in
	/// detailType.
	/// </summary>
	public void OnCompareBtnClick(UnityEngine.Object obj)
	{
		ParameterInfoData parameterInfoData = obj as ParameterInfoData;
		if (parameterInfoData == null)
		{
			return;
		}
		OpponentCompare.showDetail = !OpponentCompare.showDetail;
		this.ShowStatCompare(parameterInfoData.arg1);
	}

	/// <summary>
	/// Index 0 affects the player detail and index 1 the target detail; the glove preview at the
	/// same index is switched too when the list is long enough.
	/// </summary>
	private void ShowStatCompare(int index)
	{
		bool visible = OpponentCompare.showDetail;
		if (index == (int)detailType.player)
		{
			this._detailPlayer.SetActive(visible);
		}
		else if (index == (int)detailType.target)
		{
			this._detailTarget.SetActive(visible);
		}
		if (index < this._previewGlove.Count)
		{
			this._previewGlove[index].gameObject.SetActive(visible);
		}
	}

	public void OnHelpBtnClick()
	{
		UIPopupUtil.ShowHelpPopup(HelpPopupType.Opponent, true);
	}

	/// <summary>
	/// Returns null when that side has no sums yet or lacks the category.
	/// </summary>
	private OpponentCompare.CompareStatData GetComapreData(OpponentType opponentType, StatCategory category)
	{
		Dictionary<StatCategory, OpponentCompare.CompareStatData> categoryData = this.GetCategoryData(opponentType);
		if (categoryData == null || categoryData.Count <= 0)
		{
			return null;
		}
		OpponentCompare.CompareStatData result;
		categoryData.TryGetValue(category, out result);
		return result;
	}

	private Dictionary<StatCategory, OpponentCompare.CompareStatData> GetCategoryData(OpponentType opponentType)
	{
		return (opponentType != OpponentType.Player) ? this._targetDatas : this._playerDatas;
	}

	private Character GetCharacter(OpponentType opponentType)
	{
		return (opponentType != OpponentType.Player) ? GameManager.enemy : GameManager.player;
	}

	private Evdebex.Stat.StatData GetStatData(OpponentType opponentType)
	{
		return (opponentType != OpponentType.Player) ? this.GetOpponentStata() : this.GetPlayerStats();
	}

	/// <summary>
	/// Outside ReplayWaitMode the live player stats are used. In replay the replay's player profile
	/// is used, or null when it is missing, which makes InitStatData skip the player side.
	/// </summary>
	private Evdebex.Stat.StatData GetPlayerStats()
	{
		GameType modeId = MonoSingleton<GameModeManager>.instance.curGameMode.ModeId;
		if (modeId != GameType.ReplayWaitMode)
		{
			return MonoSingleton<PCDataManager>.instance.stats;
		}
		if (MonoSingleton<NewReplayManager>.instance.playerProfile == null)
		{
			return null;
		}
		return MonoSingleton<NewReplayManager>.instance.playerProfile.StatData;
	}

	/// <summary>
	/// Each listed mode reads the opponent from its own source; any other mode, or a missing
	/// source, yields null and leaves the target sums unset.
	/// </summary>
	private Evdebex.Stat.StatData GetOpponentStata()
	{
		switch (MonoSingleton<GameModeManager>.instance.curGameMode.ModeId)
		{
		case GameType.ArcadeExhibitionMode:
			if (MonoSingleton<Npc>.instance.selected != null)
			{
				return MonoSingleton<Npc>.instance.selected.stats;
			}
			break;
		case GameType.ClanWaitMode:
			if (MonoSingleton<ClanManager>.instance.currentWarTargetProfile != null)
			{
				return MonoSingleton<ClanManager>.instance.currentWarTargetProfile.StatData;
			}
			break;
		case GameType.ReplayWaitMode:
			if (MonoSingleton<NewReplayManager>.instance.enemyProfile != null)
			{
				return MonoSingleton<NewReplayManager>.instance.enemyProfile.StatData;
			}
			break;
		case GameType.LeaguePlayerSearch:
		case GameType.RevengeWaitMode:
		case GameType.RankerMatchWaitMode:
		case GameType.SocialMatchWaitMode:
			if (MonoSingleton<GameManager>.instance.searchedData != null)
			{
				return MonoSingleton<GameManager>.instance.searchedData.stats;
			}
			break;
		}
		return null;
	}

	/// <summary>
	/// The opponent's name from the same source as GetOpponentStata; empty in another mode.
	/// </summary>
	private string GetOpponentName()
	{
		switch (MonoSingleton<GameModeManager>.instance.curGameMode.ModeId)
		{
		case GameType.ArcadeExhibitionMode:
			if (MonoSingleton<Npc>.instance.selected != null)
			{
				return MonoSingleton<Npc>.instance.selected.name;
			}
			break;
		case GameType.ClanWaitMode:
			if (MonoSingleton<ClanManager>.instance.currentWarTargetProfile != null)
			{
				return MonoSingleton<ClanManager>.instance.currentWarTargetProfile.UserName;
			}
			break;
		case GameType.ReplayWaitMode:
			if (MonoSingleton<NewReplayManager>.instance.enemyProfile != null)
			{
				return MonoSingleton<NewReplayManager>.instance.enemyProfile.UserName;
			}
			break;
		case GameType.LeaguePlayerSearch:
		case GameType.RevengeWaitMode:
		case GameType.RankerMatchWaitMode:
		case GameType.SocialMatchWaitMode:
			if (MonoSingleton<GameManager>.instance.searchedData != null)
			{
				return MonoSingleton<GameManager>.instance.searchedData.name;
			}
			break;
		}
		return string.Empty;
	}

	/// <summary>
	/// Total lists all 17 stats, which are exactly those of the other seven categories combined,
	/// since each stat appears in one of them; so a Total sum equals the sum of the other
	/// categories' sums.
	/// </summary>
	private Evdebex.Stat.StatType[] GetStatList(StatCategory category)
	{
		switch (category)
		{
		case StatCategory.Total:
			return new Evdebex.Stat.StatType[]
			{
				Evdebex.Stat.StatType.LeftJab,
				Evdebex.Stat.StatType.RightJab,
				Evdebex.Stat.StatType.JabLethalRate,
				Evdebex.Stat.StatType.JabLethalPower,
				Evdebex.Stat.StatType.LeftHook,
				Evdebex.Stat.StatType.RightHook,
				Evdebex.Stat.StatType.HookLethalRate,
				Evdebex.Stat.StatType.HookLethalPower,
				Evdebex.Stat.StatType.LeftUpperCut,
				Evdebex.Stat.StatType.RightUpperCut,
				Evdebex.Stat.StatType.UpperCutLethalRate,
				Evdebex.Stat.StatType.UpperCutLethalPower,
				Evdebex.Stat.StatType.BlockingPower,
				Evdebex.Stat.StatType.DodgeRate,
				Evdebex.Stat.StatType.JabResist,
				Evdebex.Stat.StatType.HookResist,
				Evdebex.Stat.StatType.UpperCutResist
			};
		case StatCategory.Jab:
			return new Evdebex.Stat.StatType[]
			{
				Evdebex.Stat.StatType.LeftJab,
				Evdebex.Stat.StatType.RightJab,
				Evdebex.Stat.StatType.JabLethalRate,
				Evdebex.Stat.StatType.JabLethalPower
			};
		case StatCategory.Hook:
			return new Evdebex.Stat.StatType[]
			{
				Evdebex.Stat.StatType.LeftHook,
				Evdebex.Stat.StatType.RightHook,
				Evdebex.Stat.StatType.HookLethalRate,
				Evdebex.Stat.StatType.HookLethalPower
			};
		case StatCategory.Uppercut:
			return new Evdebex.Stat.StatType[]
			{
				Evdebex.Stat.StatType.LeftUpperCut,
				Evdebex.Stat.StatType.RightUpperCut,
				Evdebex.Stat.StatType.UpperCutLethalRate,
				Evdebex.Stat.StatType.UpperCutLethalPower
			};
		case StatCategory.Defense:
			return new Evdebex.Stat.StatType[]
			{
				Evdebex.Stat.StatType.BlockingPower,
				Evdebex.Stat.StatType.DodgeRate
			};
		case StatCategory.JabResist:
			return new Evdebex.Stat.StatType[]
			{

				Evdebex.Stat.StatType.JabResist,
			};
		case StatCategory.HookResist:
			return new Evdebex.Stat.StatType[]
			{

				Evdebex.Stat.StatType.HookResist,
			};
		case StatCategory.UppercutResist:
			return new Evdebex.Stat.StatType[]
			{

				Evdebex.Stat.StatType.UpperCutResist,
			};
		default:
			return null;
		}
	}
}
