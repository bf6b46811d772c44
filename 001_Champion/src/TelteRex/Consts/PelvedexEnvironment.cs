/*
 * Two values in declaration order: Test is zero and Live is one.
 */
namespace TelteRex.Consts
{
	public enum PelvedexEnvironment
	{
		Test,
		Live,
	}
}
