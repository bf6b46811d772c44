namespace Evdebex.Xml
{
	/// <summary>Shared tables reached by a short name: the string table of the current language.</summary>
	public static class GlobalVariables
	{
		public static Evdebex.StringTable.StringTable StringTable { get { return Evdebex.StringTable.StringTable.Instance; } }
	}
}
