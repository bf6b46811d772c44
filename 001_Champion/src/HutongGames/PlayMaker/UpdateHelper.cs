/*
 * Provides a SetDirty method for PlayMaker state machines whose body does nothing.
 */
namespace HutongGames.PlayMaker
{
	public class UpdateHelper
	{
		public static void SetDirty(Fsm fsm) { }
	}
}
