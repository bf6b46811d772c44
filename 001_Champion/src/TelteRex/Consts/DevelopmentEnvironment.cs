/*
 * Six environments as enum values, numbered zero to five in order.
 */
namespace TelteRex.Consts
{
	public enum DevelopmentEnvironment
	{
		Dev,
		PreDev,
		QA,
		GlobalDev,
		Pelvedex,
		GlobalPelvedex,
	}
}
