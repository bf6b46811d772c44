/*
 * Holds the banned words loaded from BannedWordTable.xml and either checks text for them or masks
 * them in text. Build copies the container's list into a HashSet, which removes duplicate entries.
 * ContainsBannedWord and Replace both search for each word as a substring, using ordinal
 * case-insensitive comparison.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;

using Evdebex.Xml;

namespace Evdebex.StringTable
{
    /// <summary> 금칙어 테이블 클래스 </summary>
    public class BannedWordTable : BaseTable<string, string, BannedWordContainer, BannedWordTable>
    {
        private HashSet<string> words = new HashSet<string>();

        public override string XmlFileName { get { return "BannedWordTable.xml"; } }

        /// <summary>
        /// Counts the distinct words held in the set, which can be fewer than the rows in the file.
        /// </summary>
        public override int Count
        {
            get
            {
                return words.Count;
            }
        }

        protected override bool Build(ref string message, BannedWordContainer container, bool checkValidity)
        {
            try
            {
                // A null Items list makes the HashSet constructor throw. The catch below appends
                // the exception text to message and the build fails.
                this.words = new HashSet<string>(container.Items);
                return true;
            }
            catch (Exception ex)
            {
                message += ex.Message;
            }

            return false;
        }

        public override void Release()
        {
            this.words.Clear();
        }

        /// <summary> 금칙어를 포함하고 있는지 검사한다. </summary>
        /// <param name="s"> 검색 문자열 </param>
        /// <returns> 금칙어 유무 </returns>
        public bool ContainsBannedWord(string s)
        {
            foreach (string item in this.words)
            {
                // Matches anywhere inside s, so a banned word embedded in a longer word also
                // counts. The loop returns on the first hit.
                if (s.IndexOf(item, 0, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Builds a run of count copies of ch. It is used as the mask, so the masked text keeps the
        /// original length.
        /// </summary>
        private static string MakeString(char ch, int count)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(ch, count);
            return builder.ToString();
        }

        /// <summary> 금칙어를 치환한다. </summary>
        /// <param name="src"> 변환할 문자열 </param>
        /// <param name="replacement"> 치환에 사용될 문자열 </param>
        /// <returns> 변환된 문자열 </returns>
        public string Replace(string src, char replacement = '*')
        {
            if (string.IsNullOrEmpty(src) || this.words == null || this.words.Count == 0)
            {
                return src;
            }

            string replaced = src;
            foreach (var item in this.words)
            {
                if (string.IsNullOrEmpty(item))
                {
                    continue;
                }

                // Each match is overwritten by a mask of the same length, so the indexes found
                // later still line up with src. Example: src "abcABC", word "abc": index 0 gives
                // "***ABC" and startIndex 3, then index 3 gives "******" and startIndex 6, and the
                // loop stops because 6 is not less than 6.
                int startIndex = 0;
                // 지워진 문자열의 길이는 지워진 위치를 기억한다.
                do
                {
                    int index = replaced.IndexOf(item, startIndex, StringComparison.OrdinalIgnoreCase);
                    if (index < 0) // No more banned words....
                    {
                        break;
                    }

                    string replacementString = MakeString(replacement, item.Length);
                    replaced = replaced.Remove(index, item.Length);
                    replaced = replaced.Insert(index, replacementString);

                    // The next search starts after the masked span, so text already masked is not
                    // searched again for the same word. Words later in the set are still searched
                    // across the whole string.
                    startIndex = index + item.Length; // 지워진 문자의 길이
                } while (startIndex < replaced.Length);
            }

            return replaced;
        }
    }

    /// <summary> 금칙어 테이블을 생성하는 클래스 </summary>
    [XmlRoot("BannedWordTable")]
    [XmlOption(UsingFlags.Server | UsingFlags.Optional)]
    public class BannedWordContainer
    {
        /// <summary> 금칙어 리스트 </summary>
        [XmlArray("Items"), XmlArrayItem("Data", typeof(string))]
        public List<string> Items;
    }
}
