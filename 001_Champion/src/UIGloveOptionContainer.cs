/*
 * Keeps four option row views (normal, skill, locked, unknown) so that only the one matching the
 * current state is active, and passes data to it. Each public Set method first calls Show with the
 * chosen row type, which turns that row on and the other rows off. It then gets the same row
 * through GetOptionItem and hands it the lock value or the option and its values. For real options
 * the row is chosen from the option type: SKILL uses the skill row and any other type uses the
 * normal row. Refresh sends new values to a row but does not change which rows are visible.
 */
using UnityEngine;
using Evdebex;
using Evdebex.GameItem;
using Evdebex.StringTable;

/// <summary>
/// 사용 중지
/// UIGearOptionContainer 를 사용하세요.
/// </summary>
[System.Obsolete("UIGearOptionContainer 를 사용해야 하는 것 같음")]
public class UIGloveOptionContainer : MonoBehaviour
{
    /// <summary>
    /// The numeric values are also indexes into Items, so this order must match the order of the
    /// array built in the Items getter.
    /// </summary>
    public enum OptionItemType
    {
        Normal = 0,
        Skill = 1,
        Locked = 2,
        Unknown = 3
    }

    //아이템 표기 UIGloveOptionItem
    [SerializeField]
    UIGloveOptionItem _Normal = null;

    [SerializeField]
    UIGloveOptionItem _Skill = null;

    [SerializeField]
    UIGloveOptionItem _Locked = null;

    [SerializeField]
    UIGloveOptionItem _Unknown = null;

    UIGloveOptionItem[] _Items = null;
    UIGloveOptionItem[] Items
    {
        get
        {
            if(_Items == null)
            {
                // The array is built on first access with the references the serialized fields
                // hold at that moment, in the order Normal, Skill, Locked, Unknown to match the
                // enum values 0 to 3.
                _Items = new UIGloveOptionItem[] { _Normal, _Skill, _Locked, _Unknown };
            }
            return _Items;
        }
    }

    private UIGloveOptionItem GetOptionItem(OptionItemType type)
    {
        int index = (int)type;
        // An enum value cast from outside 0 to 3 returns null instead of throwing.
        if (index < 0 || index >= Items.Length)
            return null;

        return Items[index];
    }

    public void Show(OptionItemType type)
    {
        for (int i = 0; i < Items.Length; i++)
        {
            if (Items[i] == null)
                continue;

            // For example, Locked (2) shows only Items[2] and hides the other non-null rows.
            bool toggle = ((int)type) == i;
            Items[i].Show(toggle);
        }
    }

    public void Set(int unlockLevel)
    {
        Show(OptionItemType.Locked);
        UIGloveOptionItem item = GetOptionItem(OptionItemType.Locked);
        if (item == null)
            return;
        item.SetLockLevel(unlockLevel);
    }

    public void SetLockExceed(int unlockExceed)
    {
        Show(OptionItemType.Locked);
        UIGloveOptionItem item = GetOptionItem(OptionItemType.Locked);
        if (item == null)
            return;
        item.SetLockExceed(unlockExceed);
    }

    public void SetLockInvalid()
    {
        Show(OptionItemType.Locked);
        UIGloveOptionItem item = GetOptionItem(OptionItemType.Locked);
        if (item == null)
            return;
        item.SetLockInvalid();
    }

	public void Set(GearOption option)
	{
        // This overload always uses the Unknown row, whatever the option type is.
        OptionItemType type = OptionItemType.Unknown;
        Show(type);
        UIGloveOptionItem item = GetOptionItem(type);
        if (item == null)
            return;
        item.Set(option);
    }

    public void Set(GearOption option, int optionValue)
    {
        OptionItemType type = option.Type == GearOptionType.SKILL ? OptionItemType.Skill : OptionItemType.Normal;
        Show(type);
        Set(type, option, optionValue);
    }

    public void Set(GearOption option, int optionValue, int prevValue)
    {
        OptionItemType type = option.Type == GearOptionType.SKILL ? OptionItemType.Skill : OptionItemType.Normal;
        Show(type);
        UIGloveOptionItem item = GetOptionItem(type);
        if (item == null)
            return;
        item.Set(option, optionValue, prevValue);
    }


    protected void Set(OptionItemType type, GearOption option, int optionValue)
    {
        UIGloveOptionItem item = GetOptionItem(type);
        if (item == null)
            return;
        item.Set(option, optionValue);
    }

    public void Refresh(GearOption option, int optionValue)
    {
        OptionItemType type = option.Type == GearOptionType.SKILL ? OptionItemType.Skill : OptionItemType.Normal;
        Set(type, option, optionValue);
    }
}
