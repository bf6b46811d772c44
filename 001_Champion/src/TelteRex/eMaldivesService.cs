namespace TelteRex
{
	/// <summary>Moments at which MaldivesCore calls the methods marked with MaldivesServiceAttribute.</summary>
	public enum eMaldivesService
	{
		OnRefresh,
		ResetComplete,
	}
}
