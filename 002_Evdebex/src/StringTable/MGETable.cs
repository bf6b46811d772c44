/// <summary>Static access to the string table's texts, as the profile stats tab reads them.</summary>
public static class MGETable
{
	public static string GetItem(string stringId) { return Evdebex.StringTable.StringTable.Instance.GetItem(stringId); }

	public static string Format(string stringId, params object[] args) { return Evdebex.StringTable.StringTable.Instance.Format(stringId, args); }
}
