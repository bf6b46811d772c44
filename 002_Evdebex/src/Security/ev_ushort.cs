/*
 * Holds a ushort as two separately encoded copies and checks them against each other on every
 * read. Set writes the value into both ev_enc_data holders. Get decodes both, reports any mismatch
 * to SecurityManager with customMessage attached, and returns the first copy. Conversions,
 * comparisons, hashing, ToString and arithmetic all read through Get, so any of them can queue a
 * report, and every operator builds a fresh instance rather than changing its operands.
 */
namespace Evdebex.Security
{
    public struct ev_ushort
    {
        private ev_enc_data enc_data1;
        private ev_enc_data enc_data2;
        public string customMessage;

        #region constructor
        public ev_ushort(ushort value)
        {
            enc_data1 = new ev_enc_data();
            enc_data2 = new ev_enc_data();
            customMessage = string.Empty;
            Set(value);
        }

        /// <summary>
        /// Keeps only the low 16 bits: 70000 becomes 4464 and -2 becomes 65534. The arithmetic
        /// operators rely on this to wrap their int results.
        /// </summary>
        public ev_ushort(int value)
        {
            enc_data1 = new ev_enc_data();
            enc_data2 = new ev_enc_data();
            customMessage = string.Empty;
            Set((ushort)value);
        }
        #endregion constructor

        private void Set(ushort value)
        {
            // A default ev_ushort has no holders yet, so they are created on demand here and in
            // Get.
            if (null == enc_data1)
            {
                enc_data1 = new ev_enc_data();
            }
            if (null == enc_data2)
            {
                enc_data2 = new ev_enc_data();
            }
            enc_data1.SetUshort(value);
            enc_data2.SetUshort(value);
        }

        private ushort Get()
        {
            if (null == enc_data1)
            {
                enc_data1 = new ev_enc_data();
            }
            if (null == enc_data2)
            {
                enc_data2 = new ev_enc_data();
            }

            ushort value1 = enc_data1.GetUshort();
            ushort value2 = enc_data2.GetUshort();

            // A mismatch is only reported, not corrected, and the first copy is still returned.
            if (value1 != value2)
                SecurityManager.Instance.AddMessage(string.Format("[ev_ushort] invalid data, message:{0}, dec_value1:{1}, dec_value2:{2}", customMessage, value1, value2));

            return value1;
        }

        #region typeConverter, overrideMethod, operator
        public override bool Equals(object obj)
        {
            // Equality with another ev_ushort compares the decoded values, the same as the ==
            // operator.
            if ((object)this == obj)
                return true;
            else if (obj is ev_ushort)
                return this == ((ev_ushort)obj);

            return false;
        }

        public override int GetHashCode()
        {
            // Based on the decoded value, so equal ev_ushort values hash alike.
            return Get().GetHashCode();
        }

        public override string ToString()
        {
            return Get().ToString();
        }

        public static implicit operator ushort(ev_ushort value)
        {
            return value.Get();
        }

        public static implicit operator ev_ushort(ushort value)
        {
            return new ev_ushort(value);
        }

        /// <summary>
        /// A newly encoded value is returned and other is left untouched; the ushort wraps, so 65535
        /// steps to 0 and 0 steps down to 65535.
        /// </summary>
        public static ev_ushort operator ++(ev_ushort other)
        {
            ushort value = other.Get();
            return new ev_ushort(++value) { customMessage = other.customMessage };
        }

        public static ev_ushort operator --(ev_ushort other)
        {
            ushort value = other.Get();
            return new ev_ushort(--value) { customMessage = other.customMessage };
        }

        public static ev_ushort operator +(ev_ushort a, ev_ushort b)
        {
            // Results from the binary operators start with an empty customMessage; only ++ and --
            // carry it over. Sums past 65535 wrap, so 65535 + 1 gives 0.
            return new ev_ushort(a.Get() + b.Get());
        }

        public static ev_ushort operator -(ev_ushort a, ev_ushort b)
        {
            // 3 - 5 is -2 as an int and becomes 65534.
            return new ev_ushort(a.Get() - b.Get());
        }

        public static ev_ushort operator *(ev_ushort a, ev_ushort b)
        {
            return new ev_ushort(a.Get() * b.Get());
        }

        public static ev_ushort operator /(ev_ushort a, ev_ushort b)
        {
            // A zero divisor throws DivideByZeroException, and so does % below.
            return new ev_ushort(a.Get() / b.Get());
        }

        public static ev_ushort operator %(ev_ushort a, ev_ushort b)
        {
            return new ev_ushort(a.Get() % b.Get());
        }

        public static ev_ushort operator &(ev_ushort a, ev_ushort b)
        {
            return new ev_ushort(a.Get() & b.Get());
        }

        public static ev_ushort operator |(ev_ushort a, ev_ushort b)
        {
            return new ev_ushort(a.Get() | b.Get());
        }

        public static ev_ushort operator ^(ev_ushort a, ev_ushort b)
        {
            return new ev_ushort(a.Get() ^ b.Get());
        }

        public static ev_ushort operator <<(ev_ushort a, int b)
        {
            // The shift happens on the int before truncation, so 0x8000 << 1 gives 0x10000 and
            // then 0.
            return new ev_ushort(a.Get() << b);
        }

        public static ev_ushort operator >>(ev_ushort a, int b)
        {
            return new ev_ushort(a.Get() >> b);
        }

        public static bool operator !=(ev_ushort a, ev_ushort b)
        {
            // Both operands are decoded, so a single comparison can queue up to two mismatch
            // reports.
            return (a.Get() != b.Get());
        }

        public static bool operator ==(ev_ushort a, ev_ushort b)
        {
            return (a.Get() == b.Get());
        }

        public static bool operator <(ev_ushort a, ev_ushort b)
        {
            return (a.Get() < b.Get());
        }

        public static bool operator >(ev_ushort a, ev_ushort b)
        {
            return (a.Get() > b.Get());
        }

        public static bool operator <=(ev_ushort a, ev_ushort b)
        {
            return (a.Get() <= b.Get());
        }

        public static bool operator >=(ev_ushort a, ev_ushort b)
        {
            return (a.Get() >= b.Get());
        }
        #endregion typeConverter, overrideMethod, operator
    }
}
