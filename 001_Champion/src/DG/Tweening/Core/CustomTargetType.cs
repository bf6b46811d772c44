/*
 * Custom tween target kinds: Unset at zero, then NGUI at one.
 */
namespace DG.Tweening.Core
{
	public enum CustomTargetType
	{
		Unset = 0,
		NGUI,
	}
}
