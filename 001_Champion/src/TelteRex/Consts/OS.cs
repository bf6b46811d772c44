/*
 * Two platforms as enum values: Android is zero and IOS is one.
 */
namespace TelteRex.Consts
{
	public enum OS
	{
		Android,
		IOS,
	}
}
