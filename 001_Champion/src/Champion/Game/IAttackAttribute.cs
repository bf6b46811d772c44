/*
 * Read-only attack description: ID, attack type, side and animation name.
 */
namespace Champion.Game
{
	public interface IAttackAttribute
	{
		string ID { get; }
		AttackType type { get; }
		SideType side { get; }
		string animName { get; }
	}
}
