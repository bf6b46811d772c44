using System;
using System.Collections.Generic;

/// <summary>
/// Case-insensitive string comparers exposed as static fields for collections and lookups.
/// </summary>
public static class StringComparer
{

    /// <summary>
    ///     String comparison using current culture which ignores case.
    /// </summary>
    public static IEqualityComparer<string> CurrentCultureIgnoreCase = new CurrentCultureIgnoreCaseComparer();



    /// <summary>
    ///     String comparison using invariant culture which ignores case.
    /// </summary>
    public static IComparer<string> InvariantCultureIgnoreCase = new InvariantCultureIgnoreCaseComparer();



    /// <summary>
    ///     String comparison which uses ordinal comparison and ignores case.
    /// </summary>
    public static IEqualityComparer<string> OrdinalIgnoreCase = new OrdinalIgnoreCaseComparer();

    /// <summary>
    ///     Current Culture Ignore Case Comparer.
    /// </summary>
    class CurrentCultureIgnoreCaseComparer : IEqualityComparer<string>
    {

        public bool Equals(string b1, string b2)
        {
            return string.Compare(b1, b2, StringComparison.CurrentCultureIgnoreCase) == 0;
        }

        /// <summary>
        /// Throws on a null key. Hashing the lowercased text keeps strings that differ only in case
        /// in the same bucket.
        /// </summary>
        public int GetHashCode(string bx)
        {
            return bx.ToLower().GetHashCode();
        }
    }

    /// <summary>
    ///     Invariant Culture Ignore Case Comparer.
    /// </summary>
    class InvariantCultureIgnoreCaseComparer : IComparer<string>
    {

        public int Compare(string x, string y)
        {
            return string.Compare(x, y, StringComparison.InvariantCultureIgnoreCase);
        }
        public bool Equals(string b1, string b2)
        {
            return string.Compare(b1, b2, StringComparison.InvariantCultureIgnoreCase) == 0;
        }

        public int GetHashCode(string bx)
        {
            return bx.ToLowerInvariant().GetHashCode();
        }
    }

    /// <summary>
    ///     Ordinal Ignore Case Comparer.
    /// </summary>
    class OrdinalIgnoreCaseComparer : IEqualityComparer<string>
    {
        public bool Equals(string b1, string b2)
        {
            return string.Compare(b1, b2, StringComparison.OrdinalIgnoreCase) == 0;
        }

        /// <summary>
        /// Lowercases with the current culture while Equals compares ordinally, so in some cultures
        /// equal keys can hash differently.
        /// </summary>
        public int GetHashCode(string bx)
        {
            return bx.ToLower().GetHashCode();
        }
    }

}
