/*
 * Replaces the level-up result's option layout with a limit-break version. For each option group
 * slot the item has an option for, it attaches an option widget showing that option's value at the
 * item's current level. The row for the item's last option is marked as the animation target and
 * stored as newOptionObject; it also receives the current maximum upgrade level. ShowNewIconOption
 * then aligns the new icon vertically with that row.
 */
using Evdebex.Common;
using Evdebex.GameItem;
using UnityEngine;
using TelteRex;
using Evdebex.Constants;

/// <summary>
/// 글러브 초월
/// </summary>
public class UIGloveExceedResult : UIGloveLevelupSuccess
{
    protected override void SetOptions(GearItemData gearData)
    {
        int remainUpgradeCount = item.GetCurrentLimitBreakCount();
        int itemOptionGroupCount = gearData.OptionGroupIDs.Count;
        int curItemOptionCount = item.Options != null ? item.Options.Count : 0;
        GearItem tempitem = GameItemManager.instance.GetGearItem(gearData.itemID);

        // Slots beyond the item's option count are skipped. For example, with 4 groups and 3
        // options, i = 3 yields null.
        for (int i = 0; i < itemOptionGroupCount; i++)
        {
            GearOption gearOption = null;
            if (i < curItemOptionCount)
                gearOption = item.Options[i];

            if (gearOption == null)
                continue;

            Transform target = GetOptionTarget(gearOption);
            GameObject optionPrefab = GetOptionPrefab(gearOption);
            if (target == null || optionPrefab == null)
                continue;
            
            var optionContainer = GameObjectUtils.AttatchObject<UIGearOptionContainer>(target, optionPrefab);            
            if (gearOption != null)
            {
                int currentOptionLevelIndex = item.GetOptionLevelIndex(gearOption);
                int currentValue = gearOption.GetValueFromLevelIndex(currentOptionLevelIndex);
                optionContainer.Set(gearOption, currentValue);
            }

            // Only the last existing option continues past here; with 3 options, only i = 2 does.
            if (i + 1 < curItemOptionCount)
                continue;

            bool isOptionUnlocked = (i + 1) == curItemOptionCount;
            if (isOptionUnlocked)
            {
                SetAnimTarget(optionContainer.gameObject, _VarNameOptionAnimTarget);
                newOptionObject = optionContainer.gameObject;
                remainUpgradeCount--;
            }

            // The maximum level comes from the glove looked up by this data's item ID.
            optionContainer.Set(tempitem.GetGearCurMaxUpgradeLevel());
        }

        if (_SubOptionTarget != null)
            _SubOptionTarget.repositionNow = true;
    }

    public override void ShowNewIconOption()
    {
        base.ShowNewIconOption();
        if (_NewIconTargetOption == null || newOptionObject == null)
            return;

        // Only y is copied, so the icon keeps its own x and z.
        Vector3 newIconPos = _NewIconTargetOption.transform.position;
        newIconPos.y = newOptionObject.transform.position.y;
        _NewIconTargetOption.transform.position = newIconPos;
    }
}
