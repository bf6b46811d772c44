namespace TelteRex.Util
{
	/// <summary>The end of an SDK or server action: its result.</summary>
	public delegate void OnActionResult(MaldivesResult result);
}
