namespace TelteRex.Consts
{
	/// <summary>GetFromConfig (the default) makes Config build the URL from its host and port.</summary>
	public enum AccountServerUrlSource
	{
		GetFromConfig,
		GetFromEnvironment,
	}
}
