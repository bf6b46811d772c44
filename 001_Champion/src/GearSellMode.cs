/*
 * Gear sell mode that keeps every GameMode default behaviour.
 */
using Evdebex;

public class GearSellMode : GameMode
{
	public GearSellMode() : base(GameType.GearSellMode) { }
}
