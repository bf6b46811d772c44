/*
 * Stores an int as two ev_enc_data copies that a constructor writes once and that Get compares on
 * every read. Each operator decodes its operands, computes on plain ints and returns a new ev_int
 * or a bool, so an instance's stored value never changes once it is built. ++ and -- keep
 * customMessage; the other operators and the conversion from int start with an empty one. A
 * default instance reads as 0.
 */
namespace Evdebex.Security
{
    /// <summary>
    /// Holds one int as two separately scrambled copies, with the compare-and-report rule of
    /// ev_long.
    /// </summary>
    public struct ev_int
    {
        ev_enc_data enc_data1;
        ev_enc_data enc_data2;
        public string customMessage;

        public ev_int(int value)
        {
            enc_data1 = new ev_enc_data();
            enc_data2 = new ev_enc_data();
            customMessage = string.Empty;
            Set(value);
        }

        private void Set(int value)
        {
            if (enc_data1 == null) enc_data1 = new ev_enc_data();
            if (enc_data2 == null) enc_data2 = new ev_enc_data();
            enc_data1.SetInt(value);
            enc_data2.SetInt(value);
        }

        /// <summary>
        /// The first copy wins on a mismatch; the mismatch is only reported.
        /// </summary>
        private int Get()
        {
            // A default(ev_int) has null fields; the fresh copies decode to 0, so it returns 0
            // without a report.
            if (enc_data1 == null) enc_data1 = new ev_enc_data();
            if (enc_data2 == null) enc_data2 = new ev_enc_data();
            int value1 = enc_data1.GetInt();
            int value2 = enc_data2.GetInt();
            if (value1 != value2) SecurityManager.Instance.AddMessage($"[ev_int] invalid data, message:{customMessage}, dec_value1:{value1}, dec_value2:{value2}");
            return value1;
        }

        public override bool Equals(object obj)
        {
            return (obj is ev_int) && this == (ev_int)obj;
        }

        public override int GetHashCode()
        {
            return this.Get().GetHashCode();
        }

        public override string ToString()
        {
            return Get().ToString();
        }

        public static implicit operator int(ev_int value)
        {
            return value.Get();
        }
        public static implicit operator ev_int(int value)
        {
            return new ev_int(value);
        }

        public static ev_int operator ++(ev_int other)
        {
            int value = other.Get();
            return new ev_int(++value) { customMessage = other.customMessage };
        }

        public static ev_int operator --(ev_int other)
        {
            int value = other.Get();
            return new ev_int(--value) { customMessage = other.customMessage };
        }

        public static ev_int operator +(ev_int a, ev_int b)
        {
            // Overflow wraps in the default unchecked context: int.MaxValue + 1 gives
            // int.MinValue; - and * wrap the same way.
            return new ev_int(a.Get() + b.Get());
        }
        public static ev_int operator -(ev_int a, ev_int b)
        {
            return new ev_int(a.Get() - b.Get());
        }
        public static ev_int operator *(ev_int a, ev_int b)
        {
            return new ev_int(a.Get() * b.Get());
        }
        public static ev_int operator /(ev_int a, ev_int b)
        {
            // Truncates toward zero (-7 / 2 = -3); a zero divisor throws DivideByZeroException, as
            // it does for %.
            return new ev_int(a.Get() / b.Get());
        }
        public static ev_int operator %(ev_int a, ev_int b)
        {
            // The result takes the dividend's sign: -7 % 3 is -1.
            return new ev_int(a.Get() % b.Get());
        }
        public static ev_int operator &(ev_int a, ev_int b)
        {
            return new ev_int(a.Get() & b.Get());
        }
        public static ev_int operator |(ev_int a, ev_int b)
        {
            return new ev_int(a.Get() | b.Get());
        }
        public static ev_int operator ^(ev_int a, ev_int b)
        {
            return new ev_int(a.Get() ^ b.Get());
        }
        public static ev_int operator <<(ev_int a, int b)
        {
            // Only the low 5 bits of b count, so x << 33 equals x << 1; bits shifted past bit 31
            // are lost.
            return new ev_int(a.Get() << b);
        }
        public static ev_int operator >>(ev_int a, int b)
        {
            // Arithmetic shift keeps the sign: -8 >> 1 is -4 and -1 >> 5 stays -1.
            return new ev_int(a.Get() >> b);
        }

        public static bool operator !=(ev_int a, ev_int b)
        {
            return a.Get() != b.Get();
        }
        /// <summary>
        /// Compares decoded values, so each side may add a mismatch report; Equals(object) and
        /// GetHashCode also decode.
        /// </summary>
        public static bool operator ==(ev_int a, ev_int b)
        {
            return a.Get() == b.Get();
        }
        public static bool operator <(ev_int a, ev_int b)
        {
            return a.Get() < b.Get();
        }
        public static bool operator >(ev_int a, ev_int b)
        {
            return a.Get() > b.Get();
        }
        public static bool operator <=(ev_int a, ev_int b)
        {
            return a.Get() <= b.Get();
        }
        public static bool operator >=(ev_int a, ev_int b)
        {
            return a.Get() >= b.Get();
        }
    }
}
