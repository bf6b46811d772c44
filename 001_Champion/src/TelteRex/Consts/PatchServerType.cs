/*
 * This enum has a single value, Default, which is zero.
 */
namespace TelteRex.Consts
{
	public enum PatchServerType
	{
		Default,
	}
}
