namespace Evdebex.Stat
{
	/// <summary>
	/// 스탯 슬롯 타입
	/// </summary>
	public enum StatSlotType
	{
		/// <summary>
		/// DEFAULT 0, ITEM_GLOVE 1.
		/// </summary>
		DEFAULT,	// 기본 스택 슬롯
		ITEM_GLOVE,	// 아이템 장갑 스탯 슬롯
	}

	public enum StatType
	{
		/// <summary>
		/// The 17 single stats run 0 to 16; ALL and the group values from 17 up are aggregates, so
		/// append new single stats only with care for those codes.
		/// </summary>
		POWER_JAB,
		POWER_HOOK,
		POWER_UPPERCUT,
		RESIST_JAB,
		RESIST_HOOK,
		RESIST_UPPERCUT,
		COMBINATION_JAB,
		COMBINATION_HOOK,
		COMBINATION_UPPERCUT,
		CRITICAL_JAB,
		CRITICAL_HOOK,
		CRITICAL_UPPERCUT,
		SPEED_JAB,
		SPEED_HOOK,
		SPEED_UPPERCUT,
		HEALTH,
		RECOVERY,
		ALL,
		POWER_GROUP,
		RESIST_GROUP,
		COMBINATION_GROUP,
		SPEED_GROUP,
		HEALTH_GROUP
	}
}
