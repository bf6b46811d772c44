namespace Evdebex.Gym
{
	/// <summary>
	/// Where a stat stands against its caps. Callers use two sets of names: NONE/Success (it can
	/// rise), IS_MAX/MaxLevel/MaxLevelOnCharacter (the character's cap), OVER_MAX/ModUse/
	/// MaxLevelOnGoods (the goods' cap: the goods must grade up first).
	/// </summary>
	public enum GymError
	{
		NONE = 0,
		Success = NONE,
		IS_MAX = 1,
		MaxLevel = IS_MAX,
		MaxLevelOnCharacter = IS_MAX,
		OVER_MAX = 2,
		ModUse = OVER_MAX,
		MaxLevelOnGoods = OVER_MAX,
	}
}
