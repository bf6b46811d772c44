namespace Evdebex.Advertisement
{
	/// <summary>
	/// The group an ad unit shares its cooldown with; None for a unit in no group.
	/// </summary>
	public enum Group
	{
		None,
	}
}
