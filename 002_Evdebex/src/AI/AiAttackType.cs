namespace Evdebex.AI
{
	/// <summary>
	/// The three punch kinds; the value is the index into GamePlayData's evade arrays (0 to 2).
	/// </summary>
	public enum AiAttackType
	{
		Jab,
		Hook,
		Uppercut,
	}
}
