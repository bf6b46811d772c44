/*
 * A string container whose language is assigned through Set. Language returns the stored value,
 * which is the default LangId until Set is called.
 */
using System.Xml.Serialization;
using Evdebex.StringTable;
using Evdebex;

[XmlRoot("Items")]
public class SystemStringContainer
    : StringBaseContainer
{
    public override LangId Language
    {
        get
        {
            return this.language;
        }
    }

    public void Set (LangId lang)
    {
        this.language = lang;
    }

    private LangId language;
}
