/*
 * Lazily created singleton that maps each StatType to a StatCategory through an array indexed by
 * the enum's integer value. The constructor fills the table once, and GetStatCategory only reads
 * it.
 */
using Evdebex.Stat;

public class StatTypeMapper
{
	protected static StatTypeMapper _instance;
	protected StatCategory[] _statCategoryTable;

	protected StatTypeMapper()
	{
		// The table has one position for each StatType value, and any position not assigned below
		// keeps default(StatCategory).
		_statCategoryTable = new StatCategory[EnumUtil<StatType>.Instance.EnumCount];

		_statCategoryTable[6] = StatCategory.Jab;
		_statCategoryTable[9] = StatCategory.Jab;
		_statCategoryTable[0] = StatCategory.Jab;
		_statCategoryTable[12] = StatCategory.Jab;

		_statCategoryTable[7] = StatCategory.Hook;
		_statCategoryTable[10] = StatCategory.Hook;
		_statCategoryTable[1] = StatCategory.Hook;
		_statCategoryTable[13] = StatCategory.Hook;

		_statCategoryTable[8] = StatCategory.Uppercut;
		_statCategoryTable[11] = StatCategory.Uppercut;
		_statCategoryTable[2] = StatCategory.Uppercut;
		_statCategoryTable[14] = StatCategory.Uppercut;

		_statCategoryTable[3] = StatCategory.Defense;
		_statCategoryTable[4] = StatCategory.Defense;
		_statCategoryTable[5] = StatCategory.Defense;
		_statCategoryTable[16] = StatCategory.Defense;
		_statCategoryTable[15] = StatCategory.Defense;
	}

	public static StatTypeMapper Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new StatTypeMapper();
			}

			return _instance;
		}
	}

	/// <summary>
	/// Casts the enum to int as the index, so it depends on StatType's underlying values matching
	/// the table positions.
	/// </summary>
	public StatCategory GetStatCategory(StatType statType)
	{
		return _statCategoryTable[(int)statType];
	}
}
