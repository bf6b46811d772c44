/*
 * Extension methods that set a UILabel's text from the shared string table. One writes the raw
 * entry for an id, and the other writes that entry formatted with arguments through the table's
 * Format.
 */
using UnityEngine;

public static class UILabelExtension
{
    public static void SetTextWithId (this UILabel label, string stringId)
    {
        label.text = Evdebex.Xml.BaseTable<Evdebex.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem (stringId);
    }

    public static void SetTextWithId (this UILabel label, string stringId, params object[] objs)
    {
        label.text = Evdebex.Xml.BaseTable<Evdebex.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.Format (stringId, objs);
    }
}
