/*
 * Defines the XML shapes the string table loads. StringContainer holds the per-language row lists
 * that StringTable's container Build reads. Each language file has its own StringBaseContainer
 * subclass with root Items, and its Language property names the dictionary its rows go into;
 * StringOptionAttribute tags the class with the same language. SetSystemString accepts any of
 * these subclasses.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

using Evdebex.Xml;

namespace Evdebex.StringTable
{
    [XmlOption(UsingFlags.Client | UsingFlags.Server, true)]
    public class StringContainer
    {
        /// <summary>
        /// Starts empty and carries no XML mapping of its own. Build creates or reuses one
        /// dictionary per key and copies each list's rows into it.
        /// </summary>
        public Dictionary<LangId, List<StringItem>> Items = new Dictionary<LangId, List<StringItem>>();

        /// <summary>The string id of the main glove slot's equip mark (the other slots use Common_EquipNum_{n}).</summary>
        public const string MainEquipment = "Common_MainEquipment";
    }

    [XmlOption(UsingFlags.Server | UsingFlags.Client)]
    public abstract class StringBaseContainer
    {
        /// <summary>
        /// Each Item element becomes one StringItem in the list.
        /// </summary>
        [XmlElement("Item")]
        public List<StringItem> Items;

        /// <summary>
        /// StringTable uses this value to choose which dictionary the rows go into.
        /// </summary>
        public abstract LangId Language { get; }
    }

    /// <summary>
    /// Every subclass below repeats this pattern: the same Items root, and a Language value that
    /// matches its StringOption tag.
    /// </summary>
    [XmlRoot("Items"), StringOption(LangId.ko_KR)]
    public class ko_KRContainer : StringBaseContainer
    {
        public override LangId Language
        {
            get
            {
                return LangId.ko_KR;
            }
        }
    }

    [XmlRoot("Items"), StringOption(LangId.en_US)]
    public class en_USContainer : StringBaseContainer
    {
        public override LangId Language
        {
            get
            {
                return LangId.en_US;
            }
        }
    }

    [XmlRoot("Items"), StringOption(LangId.ja_JP)]
    public class ja_JPContainer : StringBaseContainer
    {
        public override LangId Language
        {
            get
            {
                return LangId.ja_JP;
            }
        }
    }

    [XmlRoot("Items"), StringOption(LangId.zh_CN)]
    public class zh_CNContainer : StringBaseContainer
    {
        public override LangId Language
        {
            get
            {
                return LangId.zh_CN;
            }
        }
    }

    [XmlRoot("Items"), StringOption(LangId.zh_TW)]
    public class zh_TWContainer : StringBaseContainer
    {
        public override LangId Language
        {
            get
            {
                return LangId.zh_TW;
            }
        }
    }

    [XmlRoot("Items"), StringOption(LangId.th_TH)]
    public class th_THContainer : StringBaseContainer
    {
        public override LangId Language
        {
            get
            {
                return LangId.th_TH;
            }
        }
    }

    /// <summary>
    /// Strings for this language still load through SetSystemString, but Parse never returns de_DE
    /// because it is outside StringTable's supported mask. The same holds for it_IT and pt_PT.
    /// </summary>
    [XmlRoot("Items"), StringOption(LangId.de_DE)]
    public class de_DEContainer : StringBaseContainer
    {
        public override LangId Language
        {
            get
            {
                return LangId.de_DE;
            }
        }
    }

    [XmlRoot("Items"), StringOption(LangId.fr_FR)]
    public class fr_FRContainer : StringBaseContainer
    {
        public override LangId Language
        {
            get
            {
                return LangId.fr_FR;
            }
        }
    }

    [XmlRoot("Items"), StringOption(LangId.it_IT)]
    public class it_ITContainer : StringBaseContainer
    {
        public override LangId Language
        {
            get
            {
                return LangId.it_IT;
            }
        }
    }

    [XmlRoot("Items"), StringOption(LangId.pt_PT)]
    public class pt_PTContainer : StringBaseContainer
    {
        public override LangId Language
        {
            get
            {
                return LangId.pt_PT;
            }
        }
    }

    [XmlRoot("Items"), StringOption(LangId.es_ES)]
    public class es_ESContainer : StringBaseContainer
    {
        public override LangId Language
        {
            get
            {
                return LangId.es_ES;
            }
        }
    }

    [XmlRoot("Items"), StringOption(LangId.ru_RU)]
    public class ru_RUContainer : StringBaseContainer
    {
        public override LangId Language
        {
            get
            {
                return LangId.ru_RU;
            }
        }
    }

    /// <summary>
    /// Allowed more than once on a class and inherited by subclasses. Language can only be set
    /// through the constructor.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class StringOptionAttribute : Attribute
    {
        public LangId Language
        {
            get;
            private set;
        }

        public StringOptionAttribute(LangId language)
        {
            this.Language = language;
        }
    }
}
