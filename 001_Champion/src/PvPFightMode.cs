/// <summary>
/// Abstract fight mode base for PvP matches; it only forwards its game type.
/// </summary>
public abstract class PvPFightMode : FightMode
{
	public PvPFightMode(GameType fightType) : base(fightType)
	{
	}
}
