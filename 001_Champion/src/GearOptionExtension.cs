/*
 * Extension methods that fill a row of option slot widgets from a gear item, one slot per index
 * into the gear's Options list. Each method tries to read option i and its level value, and lets
 * any exception from that attempt, such as an index past the gear's last option, pick a
 * placeholder for the slot instead. OptionUISetting and OptionUICompareSetting show lock states
 * for missing options, while OptionUIMaxLevelSetting shows a sample option from the gear's option
 * group. The array and List overloads of the same name run the same loop.
 */
using UnityEngine;
using System.Collections.Generic;

using Evdebex;
using Evdebex.Common;
using Evdebex.GameItem;
using Evdebex.Xml;

public static class GearOptionExtension
{
    /// <summary>
    /// Every slot is overwritten. A slot with an option gets its current-level value. A slot past
    /// the gear's options is shown locked with the gear's current maximum upgrade level from
    /// CommonLogicFunc.
    /// </summary>
    public static void OptionUISetting(this UIGearOptionContainer[] options, GearItem glove)
    {
        int curLimitBreakCnt = CommonLogicFunc.GetCurrentLimitBreakCount(glove);
        int maxLimitBreakCnt = CommonLogicFunc.LimitBreakCount;

        for (int i = 0; i < options.Length; ++i)
        {
            try
            {
                GearOption option = glove.Options[i];
                int levelIndex = glove.GetOptionLevelIndex(option);
                options[i].Set(option, option.GetValueFromLevelIndex(levelIndex));
            }
            catch
            {
                options[i].Set(CommonLogicFunc.GetGearCurMaxUpgradeLevel(glove));
            }
        }
    }

    public static void OptionUISetting(this System.Collections.Generic.List<UIGearOptionContainer> options, GearItem glove)
    {
        int curLimitBreakCnt = CommonLogicFunc.GetCurrentLimitBreakCount(glove);
        int maxLimitBreakCnt = CommonLogicFunc.LimitBreakCount;

        for (int i = 0; i < options.Count; ++i)
        {
            try
            {
                GearOption option = glove.Options[i];
                int levelIndex = glove.GetOptionLevelIndex(option);
                options[i].Set(option, option.GetValueFromLevelIndex(levelIndex));
            }
            catch
            {
                // Each missing slot uses up one limit break step, so consecutive locked slots show
                // rising counts. Example: current count 1, limit 3, a gear with 2 options and 5
                // slots gives slot 2 SetLockExceed(2) and slot 3 SetLockExceed(3), and slot 4
                // falls to the upgrade-level lock.
                if (curLimitBreakCnt < maxLimitBreakCnt)
                {
                    options[i].SetLockExceed(++curLimitBreakCnt);
                }
                else
                {
                    options[i].Set(CommonLogicFunc.GetGearCurMaxUpgradeLevel(glove));
                }
            }
        }
    }

    public static void OptionUIMaxLevelSetting(this UIGearOptionContainer[] options, GearItem curGlove)
    {
        // A null gear leaves every slot as it was.
        if (curGlove == null)
            return;

        GearItemData curGloveData = GameItemTable.Instance.GetGear(curGlove.id);

        for (int i = 0; i < options.Length; ++i)
        {
            try
            {
                GearOption option = curGlove.Options[i];
                int levelIndex = curGlove.GetOptionLevelIndex(option);
                int value = option.GetValueFromLevelIndex(levelIndex);
                options[i].Set(option,value);
            }
            catch
            {
              // The group lookup sits outside the try, so an exception here, such as
              // OptionGroupIDs having no entry i, leaves the method with the remaining slots
              // unset.
              Dictionary<int, GearOption> gearOptionGroup = BaseTable<int, GearOption, GearOptionContainer, Evdebex.GameItem.GearOptionTable>.Instance.GetOptionGroup(curGloveData.OptionGroupIDs[i]);
              // Only the first value the dictionary yields is shown, through the Unknown
              // presentation of Set(GearOption); an empty group leaves the slot unchanged.
              foreach (GearOption gearOptionItem in gearOptionGroup.Values)
                {
                    options[i].Set(gearOptionItem);
                    break;
                }
            }
        }
    }

    public static void OptionUIMaxLevelSetting(this System.Collections.Generic.List<UIGearOptionContainer> options, GearItem curGlove)
    {
        if (curGlove == null)
            return;

        GearItemData curGloveData = GameItemTable.Instance.GetGear(curGlove.id);

        for (int i = 0; i < options.Count; ++i)
        {
            try
            {
                GearOption option = curGlove.Options[i];
                int levelIndex = curGlove.GetOptionLevelIndex(option);
                int value = option.GetValueFromLevelIndex(levelIndex);
                options[i].Set(option, value);
            }
            catch
            {
                Dictionary<int, GearOption> gearOptionGroup = BaseTable<int, GearOption, GearOptionContainer, Evdebex.GameItem.GearOptionTable>.Instance.GetOptionGroup(curGloveData.OptionGroupIDs[i]);
                foreach (GearOption gearOptionItem in gearOptionGroup.Values)
                {
                    options[i].Set(gearOptionItem);
                    break;
                }
            }
        }
    }

	/// <summary>
	/// Shows target options against material options slot by slot. Both gears are required. A slot
	/// where either gear lacks option i falls to the lock branch, which is driven by the target's
	/// limit break count.
	/// </summary>
	public static void OptionUICompareSetting(this UIGearOptionContainer[] options, GearItem target, GearItem material)
	{
        if (target == null || material == null)
            return;

        // 현재 장착기어 한도돌파 체크
        int limitBreakTargetCnt = CommonLogicFunc.GetCurrentLimitBreakCount(target);
        int maxLimitBreakCnt = CommonLogicFunc.LimitBreakCount;

		for(int i = 0; i < options.Length; ++i)
		{
            try
            {
                GearOption targetOption = target.Options[i];
                int targetLevelIndex = target.GetOptionLevelIndex(targetOption);
                int targetValue = targetOption.GetValueFromLevelIndex(targetLevelIndex);

                GearOption materialOption = material.Options[i];
                int materialLevelIndex = material.GetOptionLevelIndex(materialOption);
                int materialValue = materialOption.GetValueFromLevelIndex(materialLevelIndex);
                // The material's value goes in as the displayed value and the target's value as
                // the previous value, while the target's option decides the Skill or Normal
                // presentation.
                options[i].Set(targetOption, materialValue, targetValue);
            }
            catch
            {
                if (limitBreakTargetCnt < maxLimitBreakCnt)
                {
                    options[i].SetLockExceed(++limitBreakTargetCnt);
                }
                else
                {
                    options[i].Set(CommonLogicFunc.GetGearCurMaxUpgradeLevel(target));
                }
            }
		}
	}
}
