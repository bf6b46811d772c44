namespace Evdebex.StringTable
{
	/// <summary>The string table under its older name: texts of the current language by id.</summary>
	public class BaseStringTable
	{
		public static readonly BaseStringTable Instance = new BaseStringTable();

		public string GetItem(string stringId) { return StringTable.Instance.GetItem(stringId); }

		public string Format(string stringId, params object[] args) { return StringTable.Instance.Format(stringId, args); }
	}
}
