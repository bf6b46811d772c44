/*
 * One option slot holding four alternative item widgets, with at most one visible after each
 * public Set call. Items keeps them in the enum order Normal, Skill, Locked, Unknown, so each
 * OptionItemType value is also its array index. The public Set overloads choose a type, make it
 * the only visible item through Show, and pass the data to that item. The lock variants all use
 * the Locked item, a bare option uses Unknown, and an option with a value uses Skill for LessLoss
 * options and Normal otherwise.
 */
using UnityEngine;

using Evdebex;
using Evdebex.Common;
using Evdebex.GameItem;
using Evdebex.Xml;

public class UIGearOptionContainer : MonoBehaviour
{
	//----------------------------------------------------------------------------------------------------
	#region serialized fields.

	[SerializeField]
	UIGearOptionItem _Normal;
	[SerializeField]
	UIGearOptionItem _Skill;
	[SerializeField]
	UIGearOptionItem _Locked;
	[SerializeField]
	UIGearOptionItem _Unknown;

	#endregion
	// serialized fields.
	//----------------------------------------------------------------------------------------------------

	//----------------------------------------------------------------------------------------------------
	#region private variables.

	public enum OptionItemType
	{
		/// <summary>
		/// The order must match the array built in Items, because GetOptionItem indexes that array
		/// by the enum's integer value.
		/// </summary>
		Normal,
		Skill,
		Locked,
		Unknown,
	}

	/// <summary>
	/// Built on first access and reused afterward, so it holds the widget references present at
	/// that moment.
	/// </summary>
	UIGearOptionItem[] _Items;
	UIGearOptionItem[] Items {
		get {
			if(_Items == null)
				_Items = new UIGearOptionItem[]
			{
				_Normal, _Skill, _Locked, _Unknown
			};
			return _Items;
		}
	}

	#endregion
	// private variables.
	//----------------------------------------------------------------------------------------------------

	//----------------------------------------------------------------------------------------------------
	#region private functions.

	UIGearOptionItem GetOptionItem(OptionItemType type)
	{
		int index = (int)type;
		// An out-of-range value, such as an integer outside 0 to 3 cast to the enum, yields null,
		// and callers then return without touching any widget.
		if(index < 0 || index >= Items.Length)
			return null;
		return Items[index];
	}

	#endregion
	// private functions.
	//----------------------------------------------------------------------------------------------------

	//----------------------------------------------------------------------------------------------------
	#region public functions.

	public void Show(OptionItemType type)
	{
		for(int i = 0; i < Items.Length; ++i)
		{
			// Unassigned widgets are skipped, so a missing item leaves that type with no visual
			// instead of throwing.
			if(Items[i] == null)
				continue;
			bool bShow = (i == (int)type);
			Items[i].Show(bShow);
		}
	}

	public void Set(int unlockLevel)
	{
		Show(OptionItemType.Locked);

		UIGearOptionItem item = GetOptionItem(OptionItemType.Locked);
		if(item == null)
			return;
		item.SetLockLevel(unlockLevel);
	}

	public void SetLockExceed(int unlockExceed)
	{
		Show(OptionItemType.Locked);

		UIGearOptionItem item = GetOptionItem(OptionItemType.Locked);
		if(item == null)
			return;
		item.SetLockExceed(unlockExceed);
	}

	public void SetLockInvalid()
	{
		Show(OptionItemType.Locked);

		UIGearOptionItem item = GetOptionItem(OptionItemType.Locked);
		if(item == null)
			return;
		item.SetLockInvalid();
	}

	public void Set(GearOption option)
	{
		OptionItemType type = OptionItemType.Unknown;
		Show(type);

		UIGearOptionItem item = GetOptionItem(type);
		if(item == null)
			return;
		item.Set(option);
	}

	public void Set(GearOption option, int optionValue)
	{
		OptionItemType type = (option.Type == GearOptionType.LessLoss) ? OptionItemType.Skill : OptionItemType.Normal;
		Show(type);
		Set(type, option, optionValue);
	}

	public void Set(GearOption option, int optionValue, int prevValue)
	{
		OptionItemType type = (option.Type == GearOptionType.LessLoss) ? OptionItemType.Skill : OptionItemType.Normal;
		Show(type);

		UIGearOptionItem item = GetOptionItem(type);
		if(item == null)
			return;
		item.Set(option, optionValue, prevValue);
	}

	/// <summary>
	/// Does not call Show; the caller decides visibility.
	/// </summary>
	protected void Set(OptionItemType type, GearOption option, int optionValue)
	{
		UIGearOptionItem item = GetOptionItem(type);
		if(item == null)
			return;
		item.Set(option, optionValue);
	}

	/// <summary>
	/// Updates the Skill or Normal item without calling Show, so whichever item is currently
	/// visible stays visible.
	/// </summary>
	public void Refresh(GearOption option, int optionValue)
	{
		OptionItemType type = (option.Type == GearOptionType.LessLoss) ? OptionItemType.Skill : OptionItemType.Normal;
		Set(type, option, optionValue);
	}

	#endregion
	// public functions.
	//----------------------------------------------------------------------------------------------------
}
