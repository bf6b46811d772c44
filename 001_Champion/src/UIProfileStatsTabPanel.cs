/*
 * Shows a profile's stats tab. On entry it builds four grouped stat list items (jab, hook,
 * uppercut, resistance) under a scroll table, fills the training dropdown, and refreshes each
 * group's heading. A heading pairs the group's localized name with a category title. That title is
 * chosen by placing the group's percentage of summed training levels over summed maximum levels,
 * read from GameManager.player, against an inspector threshold list. The items persist in
 * statItemList between visits and are rebuilt only when the shown member index changes.
 * OnRefreshStateListItem must run before RefreshItems, because RefreshItems only touches items
 * that already exist.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Evdebex.StringTable;
using Evdebex.Xml;
using Evdebex.Stat;
using Evdebex.Common;

public class UIProfileStatsTabPanel : UITabActivity
{
	[SerializeField] private UILabel _totalStatsLevel;
	[SerializeField] private UIPopupList _trainingPopupList;
	[SerializeField] private UITable _scrollViewTable;

	/// <summary>
	/// Prepended to a chosen threshold value to form a string table key for the category title, for
	/// example prefix plus "60".
	/// </summary>
	[SerializeField] private string _categoryTitlePrefix;
	/// <summary>
	/// Achievement thresholds in percent. The first entry doubles as the fallback title when no
	/// range matches.
	/// </summary>
	[SerializeField] private List<int> _categoryTitleList = new List<int>();

	/// <summary>
	/// Holds one item per group in creation order: jab, hook, uppercut, resistance. RefreshItems
	/// depends on this order by index.
	/// </summary>
	private List<UIProfileStatsListItem> statItemList = new List<UIProfileStatsListItem>();

	/// <summary>
	/// Member index of the profile last shown, or -1 before any. Compared on entry to decide
	/// whether the rows must be rebuilt.
	/// </summary>
	private long _member_idx = -1;

	public override void OnEnterPanel()
	{
		OnRefreshStateListItem();
		OnRefreshTrainingPopupList();
		OnRefreshTotalStatsLv();

		// The dropdown is shown or hidden only when the parcel carries IS_MY_PROFILE. Without that
		// key its active state is left as it was.
		if (Parcel.Contains("IS_MY_PROFILE")
			&& _trainingPopupList != null)
		{
			_trainingPopupList.gameObject.SetActive((bool)Parcel["IS_MY_PROFILE"]);
		}
		if(_trainingPopupList != null)
		{
			// Sets the dropdown's displayed text to a fixed localized prompt rather than to one of
			// the entries added by OnRefreshTrainingPopupList.
			_trainingPopupList.value = MGETable.GetItem("Scene_Profile_StatsTap_DropDwonHighButton_GoTraining");
		}

		// In the rebuild path the coroutine has already cleared the list before its first yield,
		// so this call finds no items. The new rows appear at frame end with headings set by
		// CreateProfileStatsListItem.
		RefreshItems();
	}

	public override void OnLeavePanel()
	{

	}

	public override void OnClose()
	{

	}

	public void RefreshItems()
	{
		if (statItemList == null || statItemList.Count == 0)
		{
			return;
		}

		for (int i = 0; i < statItemList.Count; ++i)
		{
			if (statItemList[i] != null)
			{
				statItemList[i].RefreshItem();
			}
		}

		// The category headings are recomputed only when all four groups exist. A failed item
		// creation leaves fewer entries, and then this step is skipped.
		if (statItemList.Count >= 4)
		{
			OnRefreshCategory(statItemList[0], "Common_Jab_Name", GetCategoryAchievement(StatType.POWER_JAB, StatType.CRIT_JAB, StatType.COMBO_JAB, StatType.PUNCH_SPD));
			OnRefreshCategory(statItemList[1], "Common_Hook_Name", GetCategoryAchievement(StatType.POWER_HOOK, StatType.CRIT_HOOK, StatType.COMBO_HOOK, StatType.HOOK_SPD));
			OnRefreshCategory(statItemList[2], "Common_Uppercut_Name", GetCategoryAchievement(StatType.POWER_UP, StatType.CRIT_UP, StatType.COMBO_UP, StatType.UPPER_SPD));
			OnRefreshCategory(statItemList[3], "Common_Resist_Name", GetCategoryAchievement(StatType.RESIST_JAB, StatType.RESIST_HOOK, StatType.RESIST_UP, StatType.HEALTH, StatType.RECOVERY));
		}
			
	}

	private void OnRefreshCategory(UIProfileStatsListItem item, string mainStatLocalizationKey, int categoryAchievement)
	{
		// Builds the same "colored name, space, category title" label that
		// CreageAttackTypeStatItem uses, so refreshed headings match newly created ones.
		item.Initialization(string.Format("{0} {1}", MGETable.Format("Scene_Profile_StatsTap_Stats_CategoryColor", MGETable.GetItem(mainStatLocalizationKey)), GetCategory(categoryAchievement)));
	}

	private int GetCategoryAchievement(params StatType[] types)
	{
		if(types == null || types.Length == 0)
		{
			return 0;
		}

		int parameterValue = 0;
		int maxParameterValue = 0;

		for (int i = 0; i < types.Length; ++i)
		{
			parameterValue += GameManager.player.stats.GetTrainingLevel(types[i]);
			maxParameterValue += CommonLogicFunc.GetMaxStatLevel(types[i]);
		}

		// Sums levels over all listed stats before dividing, so it weights by maximum level. For
		// example, levels 10, 5, 5, 0 with maxima of 20 each give 20 / 80 * 100 = 25.
		return MathExt.Integer((double)parameterValue / (double)maxParameterValue * 100);
	}

	private string GetCategory(int categoryAchievement)
	{
		if(_categoryTitleList == null || _categoryTitleList.Count <= 0)
		{
			return string.Empty;
		}

		int categoryNumber = 0;

		if(_categoryTitleList.Count > 0)
		{
			categoryNumber = _categoryTitleList[0];
		}

		// Picks the threshold t[i] where t[i-1] < achievement <= t[i]. With thresholds 0, 30, 60,
		// 100 and achievement 45, only i = 2 matches, giving 60. Achievement 0, or a value above
		// the last threshold, matches nothing and keeps the first entry. If several ranges match,
		// the last one wins.
		for(int i = 1; i < _categoryTitleList.Count; ++i)
		{
			if(_categoryTitleList[Mathf.Max(0,i-1)] < categoryAchievement
				&& _categoryTitleList[i] >= categoryAchievement)
			{
				categoryNumber = _categoryTitleList[i];
			}
		}

		return MGETable.GetItem(string.Format("{0}{1}" , _categoryTitlePrefix, categoryNumber));
	}


	private void CreateProfileStatsListItem()
	{
		// Items are built only once per list. Rebuilding requires clearing statItemList first, as
		// OnDelayCreateStatsListItem does.
		if(statItemList.Count > 0)
		{
			return;
		}

		/// //////////////////////////////////////////////////////////////////////
		/// Attack Power
		/// //////////////////////////////////////////////////////////////////////
		int AchievementMainAttackPowerParameter = GetCategoryAchievement(StatType.POWER_JAB, StatType.CRIT_JAB, StatType.COMBO_JAB, StatType.PUNCH_SPD);
		// Each group computes its achievement up front so the new item is created with its heading
		// already set, then gets one row per stat.
		UIProfileStatsListItem AttackPowerStatItem = CreageAttackTypeStatItem(MGETable.GetItem("Common_Jab_Name"), GetCategory(AchievementMainAttackPowerParameter));
		if (AttackPowerStatItem != null)
		{
			AttackPowerStatItem.AddRowStatItem(MGETable.GetItem("Common_StatsCategory_POWER"), StatType.POWER_JAB);
			AttackPowerStatItem.AddRowStatItem(MGETable.GetItem("Common_StatsCategory_CRITICAL"), StatType.CRIT_JAB);
			AttackPowerStatItem.AddRowStatItem(MGETable.GetItem("Common_StatsCategory_COMBINATION"), StatType.COMBO_JAB);
			AttackPowerStatItem.AddRowStatItem(MGETable.GetItem("Common_StatsCategory_SPEED"), StatType.PUNCH_SPD);

			statItemList.Add(AttackPowerStatItem);
		}

		/// /////////////////////////////////////////////////////////////////////
		/// /Hook Power
		/// /////////////////////////////////////////////////////////////////////
		int AchievementMainHookPowerParameter = GetCategoryAchievement(StatType.POWER_HOOK, StatType.CRIT_HOOK, StatType.COMBO_HOOK, StatType.HOOK_SPD);
		UIProfileStatsListItem HookPowerStatItem = CreageAttackTypeStatItem(MGETable.GetItem("Common_Hook_Name"), GetCategory(AchievementMainHookPowerParameter));
		if (HookPowerStatItem != null)
		{
			HookPowerStatItem.AddRowStatItem(MGETable.GetItem("Common_StatsCategory_POWER"), StatType.POWER_HOOK);
			HookPowerStatItem.AddRowStatItem(MGETable.GetItem("Common_StatsCategory_CRITICAL"), StatType.CRIT_HOOK);
			HookPowerStatItem.AddRowStatItem(MGETable.GetItem("Common_StatsCategory_COMBINATION"), StatType.COMBO_HOOK);
			HookPowerStatItem.AddRowStatItem(MGETable.GetItem("Common_StatsCategory_SPEED"), StatType.HOOK_SPD);

			statItemList.Add(HookPowerStatItem);
		}

		/// /////////////////////////////////////////////////////////////////////
		/// / Uppercut Power
		/// /////////////////////////////////////////////////////////////////////
		int AchievementMainUppercutPowerParameter = GetCategoryAchievement(StatType.POWER_UP, StatType.CRIT_UP, StatType.COMBO_UP, StatType.UPPER_SPD);
		UIProfileStatsListItem UppercutPowerStatItem = CreageAttackTypeStatItem(MGETable.GetItem("Common_Uppercut_Name"), GetCategory(AchievementMainUppercutPowerParameter));
		if (UppercutPowerStatItem != null)
		{
			UppercutPowerStatItem.AddRowStatItem(MGETable.GetItem("Common_StatsCategory_POWER"), StatType.POWER_UP);
			UppercutPowerStatItem.AddRowStatItem(MGETable.GetItem("Common_StatsCategory_CRITICAL"), StatType.CRIT_UP);
			UppercutPowerStatItem.AddRowStatItem(MGETable.GetItem("Common_StatsCategory_COMBINATION"), StatType.COMBO_UP);
			UppercutPowerStatItem.AddRowStatItem(MGETable.GetItem("Common_StatsCategory_SPEED"), StatType.UPPER_SPD);
			statItemList.Add(UppercutPowerStatItem);
		}

		/// /////////////////////////////////////////////////////////////////////
		/// / Survival
		/// /////////////////////////////////////////////////////////////////////
		int AchievementMainSurvivalParameter = GetCategoryAchievement(StatType.RESIST_JAB, StatType.RESIST_HOOK, StatType.RESIST_UP, StatType.HEALTH, StatType.RECOVERY);
		UIProfileStatsListItem ResistStatItem = CreageAttackTypeStatItem(MGETable.GetItem("Common_Resist_Name"), GetCategory(AchievementMainSurvivalParameter));
		if (ResistStatItem != null)
		{
			ResistStatItem.AddRowStatItem(MGETable.GetItem("Common_StatsName_RESIST_JAB"), StatType.RESIST_JAB);
			ResistStatItem.AddRowStatItem(MGETable.GetItem("Common_StatsName_RESIST_HOOK"), StatType.RESIST_HOOK);
			ResistStatItem.AddRowStatItem(MGETable.GetItem("Common_StatsName_RESIST_UPPERCUT"), StatType.RESIST_UP);
			ResistStatItem.AddRowStatItem(MGETable.GetItem("Common_StatsName_HEALTH"), StatType.HEALTH);
			ResistStatItem.AddRowStatItem(MGETable.GetItem("Common_StatsName_RECOVERY"), StatType.RECOVERY);

			statItemList.Add(ResistStatItem);
		}

		// Lays out the table again after the new children are attached under it.
		_scrollViewTable.Reposition();
	}

	private UIProfileStatsListItem CreageAttackTypeStatItem(string mainStatName, string category)
	{
		// Instantiates the list item prefab as a child of the scroll table. Null is returned when
		// nothing was attached or the component is absent, and callers then skip that group.
		GameObject prefab = GameObjectUtils.AttatchObject(_scrollViewTable.transform, MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.LISTITEM, "ProfileStatsListItem"));
		if (prefab != null)
		{
			UIProfileStatsListItem listItem = prefab.GetComponent<UIProfileStatsListItem>();
			if (listItem == null)
			{
				return null;
			}
			listItem.Initialization(string.Format("{0} {1}", MGETable.Format("Scene_Profile_StatsTap_Stats_CategoryColor", mainStatName), category));

			return listItem;
		}
		return null;
	}

	private void OnRefreshStateListItem()
	{
		long member_idx = -1;

		// Defaults to -1 when the parcel has no member index, so repeated visits without one count
		// as the same profile.
		if(Parcel.Contains("MEMBER_IDX"))
		{
			member_idx = (long)Parcel["MEMBER_IDX"];
		}

		// Items are built when none exist and rebuilt when the profile shown changes. Reopening the same member's
		// profile reuses existing rows and only refreshes them.
		if(member_idx != _member_idx || statItemList.Count == 0)
		{
			if(statItemList.Count > 0)
			{
				// StartCoroutine runs the body up to its first yield immediately, so the old rows
				// are destroyed and the list cleared right here.
				StartCoroutine("OnDelayCreateStatsListItem");
			}
			else
			{
				CreateProfileStatsListItem();
			}
		}

		// Stored after the comparison so the next visit compares against this member.
		_member_idx = member_idx;
	}

	private IEnumerator OnDelayCreateStatsListItem()
	{
		for(int i = 0; i < statItemList.Count; ++i)
		{
			GameObjectUtils.SafeDestroy(statItemList[i].gameObject);
		}

		// Clearing before the yield lets CreateProfileStatsListItem pass its "already built" guard
		// once it runs.
		statItemList.Clear();

		yield return YieldInstructionCache.WaitForEndOfFrame;
		CreateProfileStatsListItem();
	}

	private void OnRefreshTotalStatsLv()
	{
		if(_totalStatsLevel == null)
		{
			return;
		}

	}

	private void OnRefreshTrainingPopupList()
	{
		if(_trainingPopupList == null)
		{
			return;
		}

		// Clearing first keeps repeated visits from appending duplicate entries.
		_trainingPopupList.Clear();
		// Each entry carries its eStatsTabCategory value as the item data, so a selection maps
		// back to a training category.
		_trainingPopupList.AddItem(MGETable.Format("Scene_Profile_StatsTap_DropDwonRowButton_Color", MGETable.GetItem("Common_StatsCategory_POWER")), (int)eStatsTabCategory.ATTACK_POWER);
		_trainingPopupList.AddItem(MGETable.Format("Scene_Profile_StatsTap_DropDwonRowButton_Color", MGETable.GetItem("Common_StatsCategory_HEALTH")), (int)eStatsTabCategory.HEALTH);
		_trainingPopupList.AddItem(MGETable.Format("Scene_Profile_StatsTap_DropDwonRowButton_Color", MGETable.GetItem("Common_StatsCategory_RESIST")), (int)eStatsTabCategory.RESISTANCE);
		_trainingPopupList.AddItem(MGETable.Format("Scene_Profile_StatsTap_DropDwonRowButton_Color", MGETable.GetItem("Common_StatsCategory_CRITICAL")), (int)eStatsTabCategory.CRITICAL);
		_trainingPopupList.AddItem(MGETable.Format("Scene_Profile_StatsTap_DropDwonRowButton_Color", MGETable.GetItem("Common_StatsCategory_COMBINATION")), (int)eStatsTabCategory.COMBINATION);
		_trainingPopupList.AddItem(MGETable.Format("Scene_Profile_StatsTap_DropDwonRowButton_Color", MGETable.GetItem("Common_StatsCategory_SPEED")), (int)eStatsTabCategory.SPEED);
	}
}
