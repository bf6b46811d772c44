/*
 * Play log rows (type, subtype and value) read from the database, plus extension methods that
 * search or sum sequences of them. Every helper wraps its work in a catch-all and returns a
 * neutral result of null, an empty list or 0. As a result, a null source or a throwing predicate
 * looks the same to the caller as finding nothing.
 */
using TelteRex.LitJson;
using Evdebex.Database;
using System;
using System.Collections.Generic;

namespace Evdebex.UserData
{
    [DatabaseResult]
    public class PlayLog
    {
        [JsonAttrib(Name = "Type")]
        [DatabaseColumn(1)]
        public PlayLogType Type;

        [JsonAttrib(Name = "SubType")]
        [DatabaseColumn(2)]
        public Int16 Subtype;

        [JsonAttrib(Name = "Value")]
        [DatabaseColumn(3)]
        public Int64 Value;
    }

    public static class IEnumerableExtensions
    {
        /// <summary>
        /// Returns the first log the predicate accepts. It returns null for a null predicate, no
        /// match, or any exception during enumeration.
        /// </summary>
        public static PlayLog Get(this IEnumerable<PlayLog> source, Func<PlayLog, bool> predicate)
        {
            try
            {
                if (predicate == null)
                    return null;

                foreach (PlayLog temp in source)
                {
                    if (predicate(temp))
                        return temp;
                }

                return null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Collects matches in source order. If an exception occurs, any partly filled list is
        /// dropped and a fresh empty list is returned instead.
        /// </summary>
        public static List<PlayLog> GetPlayLogList(this IEnumerable<PlayLog> source, Func<PlayLog, bool> predicate)
        {
            List<PlayLog> _list = new List<PlayLog>();
            try
            {
                if (predicate == null)
                    return _list;

                foreach (PlayLog temp in source)
                {
                    if (predicate(temp))
                        _list.Add(temp);
                }

                return _list;
            }
            catch
            {
                return new List<PlayLog>();
            }
        }

        /// <summary>
        /// Adds every Value; an empty source gives 0. A null source throws inside the loop and is
        /// caught, so it also gives 0.
        /// </summary>
        public static Int64 GetSumValue(this IEnumerable<PlayLog> source)
        {
            try
            {
                Int64 sum = 0;
                foreach (PlayLog temp in source)
                    sum += temp.Value;

                return sum;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Returns the Value of the first match. A result of 0 cannot be told apart from a match
        /// whose Value is 0.
        /// </summary>
        public static Int64 GetValue(this IEnumerable<PlayLog> source, Func<PlayLog, bool> predicate)
        {
            try
            {
                if (predicate == null)
                    return 0;

                foreach (PlayLog temp in source)
                {
                    if (predicate(temp) == true)
                        return temp.Value;
                }

                return 0; // default
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Matches on Type alone and ignores Subtype, so the first row of that type wins. For
        /// example, rows (A,1,5) and (A,2,9) give 5 for type A.
        /// </summary>
        public static Int64 GetValue(this IEnumerable<PlayLog> source, PlayLogType type)
        {
            try
            {
                foreach (PlayLog temp in source)
                {
                    if (temp.Type == type)
                        return temp.Value;
                }


                return 0; // default
            }
            catch
            {
                return 0;
            }
        }
    }
}
