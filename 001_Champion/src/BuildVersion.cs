/// <summary>The game's version, sent with the login and shown on screen.</summary>
public class BuildVersion
{
	public const string Version = "1.0.0";

	private static readonly BuildVersion _instance = new BuildVersion();

	public static BuildVersion Instance { get { return _instance; } }

	public string GetVersionString()
	{
		return "v" + Version;
	}
}
