namespace Evdebex.Achievement
{
	/// <summary>
	/// Something opened by completing an achievement: unlockId is that achievement's id.
	/// </summary>
	public interface IUnlockable
	{
		int unlockId { get; set; }
	}
}
