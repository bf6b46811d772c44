namespace Evdebex.AI
{
	/// <summary>
	/// The AI behaviour modules that the tables switch between. Invalid (0, the default) marks a row
	/// with no module and is what a failed lookup returns.
	/// </summary>
	public enum AiModuleType
	{
		Invalid,
		RandomAction,
		ProvokeAttack,
		EvadeAttack,
		CounterEvade,
		FakeAttack,
		SmartFakeAttack,
	}
}
