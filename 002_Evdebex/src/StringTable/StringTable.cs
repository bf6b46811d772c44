/*
 * Keeps one dictionary of localized text per language, keyed by string ID, and answers lookups in
 * the current Language. Entries come from two sources: system strings passed to SetSystemString,
 * and the StringContainer the base table loads. Build applies the system strings first, so a
 * container entry with the same key overwrites them. Keys compare case-insensitively, and a
 * literal backslash-n in the source text becomes a newline on load. An editing callback can
 * override lookups, and a GetItem miss returns an error marker instead of null.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using System.Reflection;

using Evdebex.Xml;

namespace Evdebex.StringTable
{
    public class StringTable : BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>
    {
        /// <summary>
        /// Returned for a missing string when ShowErrorStringId is false.
        /// </summary>
        public const string ErrorString = "[ERROR]";

        public const LangId DefaultLanguage = LangId.en_US;

        /// <summary>
        /// When true, a missing string shows its own ID wrapped in the markers used by
        /// GetErrorString, instead of ErrorString.
        /// </summary>
        public static bool ShowErrorStringId = false;

        /// <summary>
        /// Kept so that every later container Build applies these strings again.
        /// </summary>
        private static StringBaseContainer systemStrings;

        public delegate string GetEditingFunc(string stringId);

        /// <summary>
        /// Static, so the callback set through either instance method affects lookups on every
        /// instance.
        /// </summary>
        private static GetEditingFunc getEditingItem;

        /// <summary> 수정 중 문자열 반영을 하기 위해 설정 한다. </summary>
        /// <param name="func"> 수정 중 문자열을 반영하는 함수 포인터, null일 경우 수정 중 문자열 반영 기능을 제외시킨다. </param>
        public void SetEditingFunc(GetEditingFunc func)
        {
            getEditingItem = func;
        }

        /// <summary> 수정 중 문자열 반영을 중지한다. </summary>
        public void ResetEditing()
        {
            getEditingItem = null;
        }

        public static LangId Language
        {
            get
            {
                return _language;
            }
            set
            {
                _language = value;
            }
        }

        private static LangId _language = LangId.None;
        /// <summary>
        /// Bit mask of the languages Parse may return. de_DE, it_IT and pt_PT have containers but
        /// are not in it.
        /// </summary>
        private static LangId supportLanguages = LangId.en_US | LangId.ko_KR | LangId.ja_JP
                                                | LangId.zh_CN | LangId.zh_TW | LangId.th_TH
                                                | LangId.fr_FR | LangId.es_ES | LangId.ru_RU;

        /// <summary>
        /// Reuses an existing table for the language, so system strings and container rows for the
        /// same language end up in one dictionary.
        /// </summary>
        private static Dictionary<string, string> AddTable(LangId lang)
        {
            Dictionary<string, string> Table = null;
            if (items.TryGetValue(lang, out Table) == false)
            {
                Table = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                items.Add(lang, Table);
            }
            return Table;
        }

        public static void SetSystemString(StringBaseContainer container)
        {
            systemStrings = container;
            // Loads the strings at once and also remembers the container, because each container
            // Build applies it again.
            Build(container);
        }
        
        private static void Build(StringBaseContainer container)
        {
            // Guards the call from the container Build, which runs before any system strings may
            // have been set.
            if (container == null) { return; }
            Dictionary<string, string> Table = AddTable(container.Language);
            if (Table != null)
            {
                foreach (StringItem item in container.Items)
                {
                    // The indexer overwrites, so when a key appears twice the later text wins.
                    Table[item.Key] = GetReplacedText(item.Item);
                }
            }
        }

        public static bool CheckSupportLanguage(LangId lang)
        {
            // True only when every bit of lang is in the mask. Example: ko_KR is in the mask, so
            // the result is true; de_DE is not, so the result is false.
            return (supportLanguages & lang) == lang;
        }

        protected override bool Build(ref string message, StringContainer container, bool checkValidity)
        {
            // Build system strings.
            StringTable.Build(systemStrings);

            foreach (KeyValuePair<LangId, List<StringItem>> setItem in container.Items)
            {
                Dictionary<string, string> Table = AddTable(setItem.Key);

                for (int i = 0; i < setItem.Value.Count; i++)
                {
                    StringItem item = setItem.Value[i];

                    // 사용하지 않은 Key 고려.
                    if (string.IsNullOrEmpty(item.Key))
                    {
                        message += string.Format("Build Failed : {0}\n", XmlFileName);
                        message += string.Format("  [Cause: Not Found String ID]\n", new object[0]);
                        return false;
                    }

                    Table[item.Key] = GetReplacedText(item.Item);
                }
            }
            return true;
        }

        private static string GetReplacedText(string source)
        {
            if (string.IsNullOrEmpty(source))
            {
                return source;
            }

            // Replaces the two characters backslash and n with a real newline. Example: source
            // A\nB (a literal backslash) becomes A, a line break, then B.
            return source.Replace("\\n", "\n");
        }

        private Dictionary<string, string> GetTable(LangId language)
        {
            if (Items == null) { return null; }

            Dictionary<string, string> table = null;
            Items.TryGetValue(language, out table);
            return table;
        }

        public string GetItem(string stringId)
        {
            return GetItem(stringId, Language);
        }

        public string GetItem(string stringId, LangId language)
        {
            // A missing language table returns the error string right away, even if the editing
            // callback has text for this ID.
            Dictionary<string, string> table = GetTable(language);
            if (table == null)
            {
                return GetErrorString(stringId);
            }

            // Editing string might be returned.
            if (getEditingItem != null)
            {
                // Editing text takes precedence over the table. An empty or null result falls
                // through to the normal lookup.
                string value = getEditingItem(stringId);

                if (string.IsNullOrEmpty(value) == false)
                {
                    return value;
                }
            }

            string notUsed = null;
            if (table.TryGetValue(stringId, out notUsed) == false)
            {
                notUsed = GetErrorString(stringId);
            }

            return notUsed;
        }

        public bool TryGetItem(string stringId, out string value)
        {
            return TryGetItem(stringId, out value, Language);
        }

        /// <summary>
        /// Unlike GetItem, this consults the editing callback only when the ID already exists in
        /// the table. On failure, value still receives the error string.
        /// </summary>
        public bool TryGetItem(string stringId, out string value, LangId language)
        {
            Dictionary<string, string> table = GetTable(language);
            if (table == null || table.TryGetValue(stringId, out value) == false)
            {
                value = GetErrorString(stringId);
                return false;
            }

            // Editing string might be returned.
            if (getEditingItem != null)
            {
                string local = getEditingItem(stringId);

                if (string.IsNullOrEmpty(local) == false)
                {
                    value = local;
                }
            }

            return true;
        }

        private static string GetErrorString(string stringId)
        {
            if (ShowErrorStringId == true)
                return string.Format("[FF00FF]{0}[-]", stringId);
            else
                return ErrorString;
        }

        /// <summary>
        /// Checks only the loaded table and never asks the editing callback.
        /// </summary>
        public bool IsExist(string stringId)
        {
            return IsExist(stringId, Language);
        }

        public bool IsExist(string stringId, LangId language)
        {
            // Also avoids ContainsKey, which throws on a null key.
            if (string.IsNullOrEmpty(stringId))
            {
                return false;
            }

            Dictionary<string, string> table = GetTable(language);
            return (table != null && table.ContainsKey(stringId));
        }

        public string Format(string stringId, params object[] args)
        {
            return Format(stringId, Language, args);
        }

        /// <summary>
        /// If the ID is missing, the error string is used as the format. If formatting throws, for
        /// example a {1} placeholder with one argument, the details go to the console and null is
        /// returned.
        /// </summary>
        public string Format(string stringId, LangId language, params object[] args)
        {
            string returnString = null;
            string format = null;

            try
            {
                format = GetItem(stringId, language);
                returnString = string.Format(format, args);
            }
            catch
            {
                StringBuilder builder = new StringBuilder();
                builder.AppendFormat("[StringTable] Format Error: {0}\n", stringId);
                builder.AppendFormat(" * Format: {0}\n", format);
                if (args != null)
                {
                    int index = 0;
                    foreach (object item in args)
                    {
                        builder.AppendFormat(" * Arg{0}: {1}\n", index++, item);
                    }
                }
                Console.Write(builder.ToString());
            }

            return returnString;
        }

        /// <summary>
        /// Only the language tables are cleared; systemStrings is kept, so the next Build restores
        /// those strings.
        /// </summary>
        public override void Release()
        {
            if (items != null)
            {
                items.Clear();
            }
        }

        public string GetItemName(StringItemCategory category, string itemId)
        {
            // The key is the category's enum name, an underscore, then itemId.
            string index = string.Format("{0}_{1}", category, itemId);
            return GetItem(index);
        }

        /// <summary>
        /// Empty, undefined or unsupported locales all fall back to en_US. Enum.IsDefined compares
        /// names case-sensitively, and a defined but unsupported value such as de_DE also becomes
        /// en_US.
        /// </summary>
        public LangId Parse(string locale)
        {
            LangId language = LangId.en_US;
            if (string.IsNullOrEmpty(locale) == false)
            {
                if (Enum.IsDefined(typeof(LangId), locale) == true)
                {
                    language = (LangId)Enum.Parse(typeof(LangId), locale);
                }
            }

            // 아직 지원하지 않는 로케일이라면 영어로 변환한다.
            if (CheckSupportLanguage(language) == false)
            {
                return LangId.en_US;
            }

            return language;
        }
    }
}
