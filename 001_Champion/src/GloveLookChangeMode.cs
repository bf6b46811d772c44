/*
 * Glove look change mode that keeps every GameMode default behaviour.
 */
using Evdebex;

public class GloveLookChangeMode : GameMode
{
	public GloveLookChangeMode() : base(GameType.GloveLookChangeMode) { }
}
