/// <summary>Static access to the string table's texts under an older name, as the glove result popups read them.</summary>
public static class xBaseTable
{
    public static string GetItem(string stringId) { return Evdebex.StringTable.StringTable.Instance.GetItem(stringId); }

    public static string Format(string stringId, params object[] args) { return Evdebex.StringTable.StringTable.Instance.Format(stringId, args); }
}
