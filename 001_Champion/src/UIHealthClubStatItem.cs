/*
 * Fills one stat row of the health club screen with labels for the stat's type, name and cap, its
 * value, its level and its experience, and shows at most one set of progress sliders. SetStatData
 * shows the stored state. SetStatDataSimulation previews the row after extra experience by walking
 * GymTable.TrainingStatsLevelExp level by level. Both methods use the GymError from
 * GymTable.IsStatMaxLevel to choose which experience widgets, markers and slider to show, and a
 * goods level of 0 forces Success. All visible text comes from StringTable format strings looked
 * up under fixed keys.
 */
using UnityEngine;
using System;

public class UIHealthClubStatItem : MonoBehaviour
{
	[SerializeField]
	UISlider sliderBasic;
	[SerializeField]
	UISlider sliderUnderPlus;
	[SerializeField]
	UISlider sliderPlus;
	[SerializeField]
	UISlider sliderMax;

	[SerializeField]
	UILabelHelper labelType;

	[SerializeField]
	UILabelHelper labelName;
	[SerializeField]
	UILabelHelper labelMax;
	[SerializeField]
	UILabel labelStatValue;

	[SerializeField]
	UILabel labelCurExp;
	[SerializeField]
	UILabel labelPlusExp;
	[SerializeField]
	UILabel labelMaxExp;

	[SerializeField]
	UILabel labelCurLevel;
	[SerializeField]
	UITable tableExp;

	[SerializeField]
	GameObject objModelUp;
	[SerializeField]
	GameObject objPreviewLevel;
	[SerializeField]
	GameObject objMaxLevel;
	[SerializeField]
	UILabel labelPreviewLevel;

	public void SetStatData(Evdebex.Stat.StatItem data, int charID, System.Action action)
	{
		// The cap comes from GymTable for this character and stat, and labelMax shows it.
		int maxLevel = Evdebex.Gym.GymTable.Instance.GetTrainingCharcter(charID, data.STAT_ID);
		labelMax.DoRefresh(maxLevel);

		// Only exact equality counts as max here; it selects the MaxColor formats for the value
		// and level text.
		bool isMax = data.STAT_LEVEL == maxLevel;



		string key = string.Format("Common_StatTypeInfo_{0}", data.STAT_ID);
		labelType.DoRefresh(Evdebex.StringTable.StringTable.Instance.GetItem(key));

		key = string.Format("Common_StatCategoryInfo_{0}", data.STAT_ID.ToString());
		labelName.DoRefresh(Evdebex.StringTable.StringTable.Instance.GetItem(key));

		// plus is the stat value that the current level gives.
		long plus = Evdebex.Common.CommonLogicFunc.GetStatLevelToValue_forProfile(data.STAT_ID, data.STAT_LEVEL);
		if(isMax)
			key = string.Format(Evdebex.StringTable.StringTable.Instance.GetItem("Scene_SportsGoodsTrainingDirect_End_CurrentStatsValue_MaxColor"), plus);
		else
			key = string.Format(Evdebex.StringTable.StringTable.Instance.GetItem("Scene_SportsGoodsTrainingDirect_End_CurrentStatsValue"), plus);

		labelStatValue.text = key;
		// The preview level is never shown in the plain view; only the simulation turns it on.
		objPreviewLevel.gameObject.SetActive(false);

		key = isMax ?
				string.Format(Evdebex.StringTable.StringTable.Instance.GetItem("Scene_SportsGoodsTrainingDirect_End_CurrentStatsLv_MaxColor"), data.STAT_LEVEL)
				: string.Format(Evdebex.StringTable.StringTable.Instance.GetItem("Scene_SportsGoodsTrainingDirect_End_CurrentStatsLv"), data.STAT_LEVEL);
		labelCurLevel.text = key;


		// The goods level is found through the goods ID mapped to this stat.
		int goodsLevel = HealthClubManager.instance.GetGoodsLevel(Evdebex.Gym.GymTable.Instance.GetGoodsID(data.STAT_ID));
		var checkStat = Evdebex.Gym.GymTable.Instance.IsStatMaxLevel(charID, data.STAT_ID, data.STAT_LEVEL, goodsLevel);
		// With goods level 0, the IsStatMaxLevel result is replaced by Success, so the experience
		// table and basic slider show whatever that check returned.
		checkStat = goodsLevel == 0 ? Evdebex.Gym.GymError.Success : checkStat;

		tableExp.gameObject.SetActive(checkStat == Evdebex.Gym.GymError.Success);
		// The added-experience label belongs only to the simulation view.
		labelPlusExp.gameObject.SetActive(false);

		key = string.Format(Evdebex.StringTable.StringTable.Instance.GetItem("Scene_HealthClub_TrainingStats_CurrentStatsExp"), data.STAT_EXP);
		labelCurExp.text = key;

		// ne is the experience needed at the current level, and it is also the basic slider's
		// denominator.
		long ne = Evdebex.Gym.GymTable.Instance.TrainingStatsLevelExp[data.STAT_LEVEL];
		key = string.Format(Evdebex.StringTable.StringTable.Instance.GetItem("Scene_HealthClub_TrainingStats_RequirementExp"), ne);
		labelMaxExp.text = key;

		// Rearranges the table's children after their labels and visibility have changed.
		tableExp.Reposition();

		objModelUp.SetActive(checkStat == Evdebex.Gym.GymError.ModUse);
		objMaxLevel.SetActive(checkStat == Evdebex.Gym.GymError.MaxLevel);


		// All four sliders are hidden first so that only the one chosen below stays visible; a
		// GymError value without a case leaves none shown.
		sliderUnderPlus.gameObject.SetActive(false);
		sliderPlus.gameObject.SetActive(false);
		sliderBasic.gameObject.SetActive(false);
		sliderMax.gameObject.SetActive(false);
		switch (checkStat)
		{
			case Evdebex.Gym.GymError.Success:
				sliderBasic.gameObject.SetActive(true);
				// For example, STAT_EXP 30 with ne 120 gives 0.25.
				sliderBasic.value = (float)data.STAT_EXP / (float)ne;
				break;

			case Evdebex.Gym.GymError.ModUse:
				sliderBasic.gameObject.SetActive(true);
				sliderBasic.value = 1f;
				break;

			case Evdebex.Gym.GymError.MaxLevel:
				
				sliderMax.gameObject.SetActive(true);
				sliderMax.value = 1f;
				break;
		}
	}

	/// <summary>
	/// Shows what the row would look like after adding addExp, without writing to data. curData
	/// keeps the values before the addition and addData receives the simulated result.
	/// </summary>
	public void SetStatDataSimulation(Evdebex.Stat.StatItem data, int charID, int addExp)
	{
		// Both copies are new objects, so data itself is only read.
		Evdebex.Stat.StatItem curData = new Evdebex.Stat.StatItem();
		curData.STAT_EXP = data.STAT_EXP;
		curData.STAT_ID = data.STAT_ID;
		curData.STAT_LEVEL = data.STAT_LEVEL;

		Evdebex.Stat.StatItem addData = new Evdebex.Stat.StatItem();
		addData.STAT_EXP = data.STAT_EXP;
		addData.STAT_ID = data.STAT_ID;
		addData.STAT_LEVEL = data.STAT_LEVEL;

		// The loop below uses up addExp, so the full amount is kept here for the preview label.
		int simulationExp = addExp;

		var goTable = Evdebex.Gym.GymTable.Instance;
		string key = string.Format("Common_StatTypeInfo_{0}", data.STAT_ID);
		labelType.DoRefresh(Evdebex.StringTable.StringTable.Instance.GetItem(key));

		key = string.Format("Common_StatCategoryInfo_{0}", data.STAT_ID.ToString());
		labelName.DoRefresh(Evdebex.StringTable.StringTable.Instance.GetItem(key));

		// isPlus is true when addExp reaches the current level's requirement, meaning at least one
		// level-up.
		var isPlus = goTable.TrainingStatsLevelExp[addData.STAT_LEVEL] <= addData.STAT_EXP + addExp;
		int ne = 0;
		if (isPlus)
		{
			// For example, if level 3 needs 100 and level 4 needs 150, then exp 80 plus 200 gives
			// level 4 with 180 left, then level 5 with 30 left, and the 30 becomes level 5's exp
			// if level 5 needs more than that.
			while (addExp > 0)
			{
				// Stops at the first level with no table entry; any experience left over is
				// dropped.
				if (!goTable.TrainingStatsLevelExp.ContainsKey(addData.STAT_LEVEL))
				{
					break;
				}

				ne = goTable.TrainingStatsLevelExp[addData.STAT_LEVEL] - addData.STAT_EXP;
				if (addExp >= ne)
				{
					addExp -= ne;
					addData.STAT_EXP = 0;
					addData.STAT_LEVEL++;
				}
				else
				{
					addData.STAT_EXP += addExp;
					addExp = 0;
				}
			}
		}
		else
		{
			// Without a level-up, the experience is only added at the same level.
			addData.STAT_EXP += addExp;
		}

		int maxLevel = Evdebex.Gym.GymTable.Instance.GetTrainingCharcter(charID, addData.STAT_ID);
		labelMax.DoRefresh(maxLevel);

		// This uses >= because the simulated level can pass the cap.
		bool isMax = addData.STAT_LEVEL >= maxLevel;




		// checkGoodsLevel is the level that GetStatMaxLevel allows for the simulated level and
		// goods level. The value and preview-level labels both use it.
		var checkGoodsLevel = goTable.GetStatMaxLevel(charID, addData.STAT_ID, addData.STAT_LEVEL, HealthClubManager.instance.GetGoodsLevel(addData.STAT_ID));

		long plus = Evdebex.Common.CommonLogicFunc.GetStatLevelToValue_forProfile(addData.STAT_ID, checkGoodsLevel);
		// The colour is chosen in this order: max first, then level-up, then no level-up.
		if (isMax)
			key = string.Format(Evdebex.StringTable.StringTable.Instance.GetItem("Scene_HealthClub_TrainingStats_PreviewStatsValue_MaxColor"), plus);
		else if (isPlus)
			key = string.Format(Evdebex.StringTable.StringTable.Instance.GetItem("Scene_HealthClub_TrainingStats_PreviewStatsValue_LvUpColor"), plus);
		else
			key = string.Format(Evdebex.StringTable.StringTable.Instance.GetItem("Scene_HealthClub_TrainingStats_PreviewStatsValue_NoLvUpColor"), plus);
		
		labelStatValue.text = key;

		key = isMax ?
				string.Format(Evdebex.StringTable.StringTable.Instance.GetItem("Scene_SportsGoodsTrainingDirect_End_CurrentStatsLv_MaxColor"), curData.STAT_LEVEL)
				: string.Format(Evdebex.StringTable.StringTable.Instance.GetItem("Scene_SportsGoodsTrainingDirect_End_CurrentStatsLv"), curData.STAT_LEVEL);
		// The level shown is the one before the addition, but its colour follows the simulated
		// isMax.
		labelCurLevel.text = key;

		if (isMax)
			key = string.Format(Evdebex.StringTable.StringTable.Instance.GetItem("Scene_HealthClub_TrainingStats_PreviewStatsLv_MaxColor"), checkGoodsLevel);
		else
			key = string.Format(Evdebex.StringTable.StringTable.Instance.GetItem("Scene_HealthClub_TrainingStats_PreviewStatsLv"), checkGoodsLevel);
		labelPreviewLevel.text = key;


		//경험치
		int goodsLevel = HealthClubManager.instance.GetGoodsLevel(Evdebex.Gym.GymTable.Instance.GetGoodsID(data.STAT_ID));
		// checkStat judges the current level and checkStatSim judges the simulated one; only
		// checkStatSim is forced to Success when the goods level is 0.
		var checkStat = Evdebex.Gym.GymTable.Instance.IsStatMaxLevel(charID, curData.STAT_ID, curData.STAT_LEVEL, goodsLevel);
		var checkStatSim = Evdebex.Gym.GymTable.Instance.IsStatMaxLevel(charID, addData.STAT_ID, addData.STAT_LEVEL, goodsLevel);
		checkStatSim = goodsLevel == 0 ? Evdebex.Gym.GymError.Success : checkStatSim;

		// The preview level appears only when a level-up happens and the current level still
		// passes the check.
		objPreviewLevel.gameObject.SetActive(isPlus && checkStat == Evdebex.Gym.GymError.Success);
		tableExp.gameObject.SetActive(checkStatSim == Evdebex.Gym.GymError.Success);
		labelPlusExp.gameObject.SetActive(true);

		key = string.Format(Evdebex.StringTable.StringTable.Instance.GetItem("Scene_HealthClub_TrainingStats_PreviewStatsExp"), simulationExp);
		labelPlusExp.text = key;

		key = string.Format(Evdebex.StringTable.StringTable.Instance.GetItem("Scene_HealthClub_TrainingStats_CurrentStatsExp"), curData.STAT_EXP);
		labelCurExp.text = key;

		// If the simulated level has no table entry, the requirement label, markers and sliders
		// keep whatever state they had before.
		if (!goTable.TrainingStatsLevelExp.ContainsKey(addData.STAT_LEVEL))
		{
			return;
		}

		long ne2 = goTable.TrainingStatsLevelExp[addData.STAT_LEVEL];
		key = string.Format(Evdebex.StringTable.StringTable.Instance.GetItem("Scene_HealthClub_TrainingStats_RequirementExp"), ne2);
		labelMaxExp.text = key;

		tableExp.Reposition();

		objModelUp.SetActive(checkStatSim == Evdebex.Gym.GymError.ModUse);
		objMaxLevel.SetActive(checkStatSim == Evdebex.Gym.GymError.MaxLevel);

		sliderUnderPlus.gameObject.SetActive(false);
		sliderPlus.gameObject.SetActive(false);
		sliderBasic.gameObject.SetActive(false);
		sliderMax.gameObject.SetActive(false);

		// On Success with a level-up, sliderPlus shows the new exp against the new level's
		// requirement. Otherwise the level is unchanged and both sliders share ne2: for example,
		// current 40 plus 30 over 100 gives 0.4 for the basic slider and 0.7 for the under-plus
		// slider.
		switch (checkStatSim)
		{
			case Evdebex.Gym.GymError.Success:
				if (isPlus)
				{
					sliderPlus.gameObject.SetActive(true);
					sliderPlus.value = (float)addData.STAT_EXP / (float)ne2;
				}
				else
				{
					sliderBasic.gameObject.SetActive(true);
					sliderUnderPlus.gameObject.SetActive(true);
					sliderBasic.value = (float)curData.STAT_EXP / (float)ne2;
					sliderUnderPlus.value = (float)addData.STAT_EXP / (float)ne2;
				}
				break;

			case Evdebex.Gym.GymError.ModUse:
				sliderBasic.gameObject.SetActive(true);
				sliderBasic.value = 1f;
				break;

			case Evdebex.Gym.GymError.MaxLevel:
				sliderMax.gameObject.SetActive(true);
				sliderMax.value = 1f;
				break;
		}
	}
}
