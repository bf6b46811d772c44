/*
 * Max-level version of the glove levelup success screen that adds an unlock row with its own new
 * icon. CreateNewIcons makes that icon hidden. SetOptions builds the option rows and records the
 * main row and the unlock row. ShowNewIconUnlock then places the icon beside the recorded unlock
 * row, so SetOptions must run before it.
 */
using DG.Tweening;
using Evdebex.Common;
using Evdebex.GameItem;
using Evdebex.StringTable;
using UnityEngine;

public class UIGloveLevelupMax : UIGloveLevelupSuccess
{
	[SerializeField]
	protected Transform _NewIconTargetUnlock;

	[SerializeField]
	protected string _VarNameUnlockAnimTarget;

	[SerializeField]
	protected string _VarNameUnlockNewIconAnimName;

	protected GameObject unlockObject;

	protected UINewIcon newIconUnlock;

	protected override void CreateNewIcons()
	{
		base.CreateNewIcons();
		// The extra icon is placed under the unlock target and stays hidden until
		// ShowNewIconUnlock.
		newIconUnlock = GameObjectUtils.AttatchObject<UINewIcon>(_NewIconTargetUnlock, _NewIconPrefab);
		if (newIconUnlock != null)
		{
			newIconUnlock.Hide();
		}
	}

	protected override void SetOptions(GearItemData gearData)
	{
		int count = gearData.OptionGroupIDs.Count;
		// The item may hold fewer options than the data has groups, and missing entries are
		// skipped. With 3 groups and 2 options, index 2 gets no row.
		int itemOptionCount = ((item.Options != null) ? item.Options.Count : 0);
		GearItem gearItem = MonoSingleton<GameItemManager>.instance.GetGearItem(gearData.itemID);
		for (int i = 0; i < count; i++)
		{
			GearOption gearOption = null;
			if (i < itemOptionCount)
			{
				gearOption = item.Options[i];
			}
			if (gearOption == null)
			{
				continue;
			}
			Transform optionTarget = GetOptionTarget(gearOption);
			GameObject optionPrefab = GetOptionPrefab(gearOption);
			if (optionTarget == null || optionPrefab == null)
			{
				continue;
			}
			UIGearOptionContainer optionContainer = GameObjectUtils.AttatchObject<UIGearOptionContainer>(optionTarget, optionPrefab);
			int optionLevelIndex = item.GetOptionLevelIndex(gearOption);
			int valueFromLevelIndex = gearOption.GetValueFromLevelIndex(optionLevelIndex);
			if (gearOption.GroupType == GearOptionGroupType.MAIN)
			{
				SetAnimTarget(optionContainer.gameObject, _VarNameOptionAnimTarget);
				// The main row compares the current level value with the one below it. For level
				// index 3, it shows the values at index 3 and index 2.
				int previousLevelValue = gearOption.GetValueFromLevelIndex(optionLevelIndex - 1);
				optionContainer.Set(gearOption, valueFromLevelIndex, previousLevelValue);
				newOptionObject = optionContainer.gameObject;
			}
			else
			{
				optionContainer.Set(gearOption, valueFromLevelIndex);
				// Only a sub option at the last group index becomes the unlock row. If that index
				// has no option, unlockObject is not set here.
				if (i + 1 == count)
				{
					unlockObject = optionContainer.gameObject;
					SetAnimTarget(unlockObject, _VarNameUnlockAnimTarget);
					// The unlock row also shows the current max upgrade level of the owned gear
					// with this item ID.
					optionContainer.Set(CommonLogicFunc.GetGearCurMaxUpgradeLevel(gearItem));
				}
			}
		}
		if (_SubOptionTarget != null)
		{
			// Asks the sub option layout to reposition the rows just attached.
			_SubOptionTarget.repositionNow = true;
		}
	}

	public void ShowNewIconUnlock()
	{
		if (newIconUnlock != null)
		{
			Vector3 position = _NewIconTargetUnlock.transform.position;
			// The icon keeps its own x and z and takes only the unlock row's height.
			position.y = unlockObject.transform.position.y;
			_NewIconTargetUnlock.transform.position = position;
			string animName = string.Empty;
			// The animation name comes from the FSM variable whose name is set in the inspector.
			PlayMakerUtils.GetVariable(_FSM, _VarNameUnlockNewIconAnimName, out animName);
			newIconUnlock.Show(animName);
		}
	}

	public override void HideNewIcons()
	{
		base.HideNewIcons();
		if (newIconUnlock != null)
		{
			newIconUnlock.Hide();
		}
	}
}
