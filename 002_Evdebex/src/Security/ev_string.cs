/*
 * Holds a string as two independently keyed character arrays inside ev_enc_string objects. Each
 * array is XOR-masked using a random ushort drawn from SecurityManager.Instance. Every read
 * unmasks both copies into new strings, compares them, reports any difference through AddMessage
 * and returns the first. Equality, hashing and a long list of string-like members call that read
 * and then the matching System.String member. Their results, exceptions and culture rules are
 * therefore those of string, and any string they return is plain, not an ev_string.
 */
namespace Evdebex.Security
{
    public struct ev_string
    {
        /// <summary>
        /// One masked copy of the text. A new instance returns null from Get until Set has run.
        /// </summary>
        public class ev_enc_string
        {
            /// <summary>
            /// Drawn fresh on every Set call and combined with a fixed constant to form the mask
            /// applied to each character.
            /// </summary>
            ushort _key;
            /// <summary>
            /// Kept only in masked form between calls. Get unmasks it in place and masks it again
            /// before returning.
            /// </summary>
            char[] _enc_value;
            /// <summary>
            /// Stays true until the first Set. This lets Get tell no value (null) apart from an
            /// empty string, whose array simply has length zero.
            /// </summary>
            bool _dirty = true;

            public ev_enc_string() { }

            public void Set(string value)
            {
                // A new key on every Set means two holders given the same text may store different
                // arrays.
                _key = SecurityManager.Instance.RandomUshort();
                // A null value throws NullReferenceException here, before _dirty changes, so
                // ev_string cannot be built from null.
                _enc_value = value.ToCharArray();
                // char ^ int yields an int. Both the key and the constant fit in 16 bits, so the
                // mask does too, and the cast back to char loses nothing. Applying the same mask
                // twice restores the original character.
                for (int i = 0; i < _enc_value.Length; i++)
                    _enc_value[i] = (char)(_enc_value[i] ^ (_key ^ 0x3436));
                _dirty = false;
            }

            public string Get()
            {
                // A never-set holder yields null, not an empty string.
                if (_dirty) return null;
                // The characters sit unmasked in the array until the loop below runs, so two calls
                // on the same instance must not overlap.
                for (int i = 0; i < _enc_value.Length; i++)
                    _enc_value[i] = (char)(_enc_value[i] ^ (_key ^ 0x3436));
                // The string constructor copies the array, so masking the array again afterwards
                // leaves result intact.
                string result = new string(_enc_value);
                for (int i = 0; i < _enc_value.Length; i++)
                    _enc_value[i] = (char)(_enc_value[i] ^ (_key ^ 0x3436));
                return result;
            }
        }

        /// <summary>
        /// Each holder has its own key. Only the decoded strings are compared, never the arrays.
        /// </summary>
        ev_enc_string enc_data1;
        ev_enc_string enc_data2;

        public ev_string(string value)
        {
            enc_data1 = new ev_enc_string();
            enc_data2 = new ev_enc_string();
            Set(value);
        }

        private void Set(string value)
        {
            if (enc_data1 == null) enc_data1 = new ev_enc_string();
            if (enc_data2 == null) enc_data2 = new ev_enc_string();
            enc_data1.Set(value);
            enc_data2.Set(value);
        }

        private string Get()
        {
            // default(ev_string) has null holders. New ones are created here, and both then return
            // null.
            if (enc_data1 == null) enc_data1 = new ev_enc_string();
            if (enc_data2 == null) enc_data2 = new ev_enc_string();
            string value1 = enc_data1.Get();
            string value2 = enc_data2.Get();
            // String != compares contents, so a report is made only when the texts differ,
            // including one null and one not. Two nulls pass silently. There is no customMessage
            // here; the report carries both decoded texts.
            if (value1 != value2) SecurityManager.Instance.AddMessage($"[ev_string] invalid data dec_value1:{value1}, dec_value2:{value2}");
            return value1;
        }

        public override bool Equals(object obj)
        {
            return (obj is ev_string) && this == (ev_string)obj;
        }

        /// <summary>
        /// Hashing the decoded text matches Equals. When Get returns null, as for
        /// default(ev_string), this throws NullReferenceException, as do ToString and every
        /// forwarding member below.
        /// </summary>
        public override int GetHashCode()
        {
            return this.Get().GetHashCode();
        }

        public override string ToString()
        {
            return Get().ToString();
        }

        public static implicit operator string(ev_string value)
        {
            return value.Get();
        }
        /// <summary>
        /// Each conversion draws two new keys. Converting a null string reaches Set and throws.
        /// </summary>
        public static implicit operator ev_string(string value)
        {
            return new ev_string(value);
        }

        public static bool operator !=(ev_string a, ev_string b)
        {
            return a.Get() != b.Get();
        }
        public static bool operator ==(ev_string a, ev_string b)
        {
            // Two default instances compare equal because both decode to null. A default instance
            // differs from any instance that was set.
            return a.Get() == b.Get();
        }

        #region Implemented by string functions
        #region Properties
        /// <summary>
        /// Each access decodes and compares both copies again, so a loop over Length and the
        /// indexer does a full decode on every step.
        /// </summary>
        public int Length { get { return Get().Length; } }
        /// <summary>
        /// An out-of-range index throws IndexOutOfRangeException from the string indexer.
        /// </summary>
        public char this[int index] { get { return Get()[index]; } }
        #endregion



        #region Member functions
        public object Clone()
        {
            // string.Clone returns the same instance, so this hands out the decoded plain string
            // as an object.
            return Get().Clone();
        }

        public int CompareTo(object value)
        {
            // The argument reaches string.CompareTo(object), which throws ArgumentException for
            // anything that is not a string, including a boxed ev_string.
            return Get().CompareTo(value);
        }

        public int CompareTo(string strB)
        {
            return Get().CompareTo(strB);
        }

        public bool Contains(string value)
        {
            return Get().Contains(value);
        }

        public void CopyTo(int sourceIndex, char[] destination, int destinationIndex, int count)
        {
            // The destination array receives the decoded characters unmasked.
            Get().CopyTo(sourceIndex, destination, destinationIndex, count);
        }

        public bool EndsWith(string value)
        {
            return Get().EndsWith(value);
        }

        public bool EndsWith(string value, System.StringComparison comparisonType)
        {
            return Get().EndsWith(value, comparisonType);
        }

        public bool EndsWith(string value, bool ignoreCase, System.Globalization.CultureInfo culture)
        {
            return Get().EndsWith(value, ignoreCase, culture);
        }

        /// <summary>
        /// Uses ordinal comparison against a plain string. Equals(object) above accepts only
        /// ev_string, so a string passed as object gives false there.
        /// </summary>
        public bool Equals(string value)
        {
            return Get().Equals(value);
        }

        public bool Equals(string value, System.StringComparison comparisonType)
        {
            return Get().Equals(value, comparisonType);
        }

        public System.CharEnumerator GetEnumerator()
        {
            // The enumerator walks the decoded string taken at this call, so later reads do not
            // affect it.
            return Get().GetEnumerator();
        }

        public System.TypeCode GetTypeCode()
        {
            return Get().GetTypeCode();
        }

        public int IndexOf(char value)
        {
            return Get().IndexOf(value);
        }

        public int IndexOf(string value)
        {
            return Get().IndexOf(value);
        }

        public int IndexOf(char value, int startIndex)
        {
            return Get().IndexOf(value, startIndex);
        }

        public int IndexOf(string value, int startIndex)
        {
            return Get().IndexOf(value, startIndex);
        }

        public int IndexOf(string value, System.StringComparison comparisonType)
        {
            return Get().IndexOf(value, comparisonType);
        }

        public int IndexOf(char value, int startIndex, int count)
        {
            return Get().IndexOf(value, startIndex, count);
        }

        public int IndexOf(string value, int startIndex, int count)
        {
            return Get().IndexOf(value, startIndex, count);
        }

        public int IndexOf(string value, int startIndex, System.StringComparison comparisonType)
        {
            return Get().IndexOf(value, startIndex, comparisonType);
        }

        public int IndexOf(string value, int startIndex, int count, System.StringComparison comparisonType)
        {
            return Get().IndexOf(value, startIndex, count, comparisonType);
        }

        public int IndexOfAny(char[] anyOf)
        {
            return Get().IndexOfAny(anyOf);
        }

        public int IndexOfAny(char[] anyOf, int startIndex)
        {
            return Get().IndexOfAny(anyOf, startIndex);
        }

        public int IndexOfAny(char[] anyOf, int startIndex, int count)
        {
            return Get().IndexOfAny(anyOf, startIndex, count);
        }

        /// <summary>
        /// Like every string-returning member here, this returns a new plain string and leaves the
        /// held text unchanged.
        /// </summary>
        public string Insert(int startIndex, string value)
        {
            return Get().Insert(startIndex, value);
        }

        public bool IsNormalized()
        {
            return Get().IsNormalized();
        }

        public bool IsNormalized(System.Text.NormalizationForm normalizationForm)
        {
            return Get().IsNormalized(normalizationForm);
        }

        public int LastIndexOf(char value)
        {
            return Get().LastIndexOf(value);
        }

        public int LastIndexOf(string value)
        {
            return Get().LastIndexOf(value);
        }

        public int LastIndexOf(char value, int startIndex)
        {
            return Get().LastIndexOf(value, startIndex);
        }

        public int LastIndexOf(string value, int startIndex)
        {
            return Get().LastIndexOf(value, startIndex);
        }

        public int LastIndexOf(string value, System.StringComparison comparisonType)
        {
            return Get().LastIndexOf(value, comparisonType);
        }

        public int LastIndexOf(char value, int startIndex, int count)
        {
            return Get().LastIndexOf(value, startIndex, count);
        }

        public int LastIndexOf(string value, int startIndex, int count)
        {
            return Get().LastIndexOf(value, startIndex, count);
        }

        public int LastIndexOf(string value, int startIndex, System.StringComparison comparisonType)
        {
            return Get().LastIndexOf(value, startIndex, comparisonType);
        }

        public int LastIndexOf(string value, int startIndex, int count, System.StringComparison comparisonType)
        {
            return Get().LastIndexOf(value, startIndex, count, comparisonType);
        }

        public int LastIndexOfAny(char[] anyOf)
        {
            return Get().LastIndexOfAny(anyOf);
        }

        public int LastIndexOfAny(char[] anyOf, int startIndex)
        {
            return Get().LastIndexOfAny(anyOf, startIndex);
        }

        public int LastIndexOfAny(char[] anyOf, int startIndex, int count)
        {
            return Get().LastIndexOfAny(anyOf, startIndex, count);
        }

        public string Normalize()
        {
            return Get().Normalize();
        }

        public string Normalize(System.Text.NormalizationForm normalizationForm)
        {
            return Get().Normalize(normalizationForm);
        }

        public string PadLeft(int totalWidth)
        {
            return Get().PadLeft(totalWidth);
        }

        public string PadLeft(int totalWidth, char paddingChar)
        {
            return Get().PadLeft(totalWidth, paddingChar);
        }

        public string PadRight(int totalWidth)
        {
            return Get().PadRight(totalWidth);
        }

        public string PadRight(int totalWidth, char paddingChar)
        {
            return Get().PadRight(totalWidth, paddingChar);
        }

        public string Remove(int startIndex)
        {
            return Get().Remove(startIndex);
        }

        public string Remove(int startIndex, int count)
        {
            return Get().Remove(startIndex, count);
        }

        public string Replace(char oldChar, char newChar)
        {
            return Get().Replace(oldChar, newChar);
        }

        public string Replace(string oldValue, string newValue)
        {
            return Get().Replace(oldValue, newValue);
        }

        /// <summary>
        /// params lets callers write Split(',') or Split(',', ';').
        /// </summary>
        public string[] Split(params char[] separator)
        {
            return Get().Split(separator);
        }

        public string[] Split(char[] separator, int count)
        {
            return Get().Split(separator, count);
        }

        public string[] Split(char[] separator, System.StringSplitOptions options)
        {
            return Get().Split(separator, options);
        }

        public string[] Split(string[] separator, System.StringSplitOptions options)
        {
            return Get().Split(separator, options);
        }

        public string[] Split(char[] separator, int count, System.StringSplitOptions options)
        {
            return Get().Split(separator, count, options);
        }

        public string[] Split(string[] separator, int count, System.StringSplitOptions options)
        {
            return Get().Split(separator, count, options);
        }

        public bool StartsWith(string value)
        {
            return Get().StartsWith(value);
        }

        public bool StartsWith(string value, System.StringComparison comparisonType)
        {
            return Get().StartsWith(value, comparisonType);
        }

        public bool StartsWith(string value, bool ignoreCase, System.Globalization.CultureInfo culture)
        {
            return Get().StartsWith(value, ignoreCase, culture);
        }

        public string Substring(int startIndex)
        {
            return Get().Substring(startIndex);
        }

        public string Substring(int startIndex, int length)
        {
            return Get().Substring(startIndex, length);
        }

        public char[] ToCharArray()
        {
            return Get().ToCharArray();
        }

        public char[] ToCharArray(int startIndex, int length)
        {
            return Get().ToCharArray(startIndex, length);
        }

        /// <summary>
        /// Uses the current culture, as string.ToLower does. ToLowerInvariant below does not.
        /// </summary>
        public string ToLower()
        {
            return Get().ToLower();
        }

        public string ToLower(System.Globalization.CultureInfo culture)
        {
            return Get().ToLower(culture);
        }

        public string ToLowerInvariant()
        {
            return Get().ToLowerInvariant();
        }

        /// <summary>
        /// string.ToString(IFormatProvider) ignores the provider and returns the decoded text.
        /// </summary>
        public string ToString(System.IFormatProvider provider)
        {
            return Get().ToString(provider);
        }

        public string ToUpper()
        {
            return Get().ToUpper();
        }

        public string ToUpper(System.Globalization.CultureInfo culture)
        {
            return Get().ToUpper(culture);
        }

        public string ToUpperInvariant()
        {
            return Get().ToUpperInvariant();
        }

        public string Trim()
        {
            return Get().Trim();
        }

        /// <summary>
        /// With no characters given, string.Trim removes white space, the same as Trim().
        /// </summary>
        public string Trim(params char[] trimChars)
        {
            return Get().Trim(trimChars);
        }

        public string TrimEnd(params char[] trimChars)
        {
            return Get().TrimEnd(trimChars);
        }

        public string TrimStart(params char[] trimChars)
        {
            // Strips only leading characters. An empty trimChars removes leading white space.
            return Get().TrimStart(trimChars);
        }
        #endregion
        #endregion
    }
}
