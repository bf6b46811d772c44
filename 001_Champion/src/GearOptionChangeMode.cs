/*
 * Gear option change mode that keeps every GameMode default behaviour.
 */
using Evdebex;

public class GearOptionChangeMode : GameMode
{
	public GearOptionChangeMode() : base(GameType.GearOptionChangeMode) { }
}
