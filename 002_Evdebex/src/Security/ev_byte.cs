/*
 * Stores a byte through two ev_enc_data copies that a constructor writes once and that Get
 * compares on every read. Each operator decodes its operands with Get, works on plain byte or int
 * values and returns a new ev_byte or a bool, so an instance's stored value never changes once it
 * is built. Only ++ and -- carry customMessage into the result; every other operator and the
 * conversion from byte start with an empty one. A default instance reads as 0.
 */
namespace Evdebex.Security
{
    /// <summary>
    /// Holds one byte as two separately scrambled copies, with the compare-and-report rule of
    /// ev_long. Byte arithmetic yields int, which the int constructor truncates to the low 8 bits.
    /// </summary>
    public struct ev_byte
    {
        ev_enc_data enc_data1;
        ev_enc_data enc_data2;
        public string customMessage;

        public ev_byte(byte value)
        {
            enc_data1 = new ev_enc_data();
            enc_data2 = new ev_enc_data();
            customMessage = string.Empty;
            Set(value);
        }

        public ev_byte(int value)
        {
            enc_data1 = new ev_enc_data();
            enc_data2 = new ev_enc_data();
            customMessage = string.Empty;
            // The cast keeps the low 8 bits in the default unchecked context: 300 becomes 44 and
            // -2 becomes 254.
            Set((byte)value);
        }

        private void Set(byte value)
        {
            if (enc_data1 == null) enc_data1 = new ev_enc_data();
            if (enc_data2 == null) enc_data2 = new ev_enc_data();
            enc_data1.SetByte(value);
            enc_data2.SetByte(value);
        }

        /// <summary>
        /// The first copy wins on a mismatch; the mismatch is only reported.
        /// </summary>
        private byte Get()
        {
            // A default(ev_byte) has null fields; the fresh copies decode to 0, so it returns 0
            // with no report.
            if (enc_data1 == null) enc_data1 = new ev_enc_data();
            if (enc_data2 == null) enc_data2 = new ev_enc_data();
            byte value1 = enc_data1.GetByte();
            byte value2 = enc_data2.GetByte();
            if (value1 != value2) SecurityManager.Instance.AddMessage($"[ev_byte] invalid data, message:{customMessage}, dec_value1:{value1}, dec_value2:{value2}");
            return value1;
        }

        public override bool Equals(object obj)
        {
            return (obj is ev_byte) && this == (ev_byte)obj;
        }

        public override int GetHashCode()
        {
            return this.Get().GetHashCode();
        }

        public override string ToString()
        {
            return Get().ToString();
        }

        public static implicit operator byte(ev_byte value)
        {
            return value.Get();
        }
        public static implicit operator ev_byte(byte value)
        {
            return new ev_byte(value);
        }

        public static ev_byte operator ++(ev_byte other)
        {
            byte value = other.Get();
            // The byte local wraps in the default unchecked context: incrementing 255 gives 0.
            return new ev_byte(++value) { customMessage = other.customMessage };
        }

        public static ev_byte operator --(ev_byte other)
        {
            byte value = other.Get();
            // Decrementing 0 gives 255.
            return new ev_byte(--value) { customMessage = other.customMessage };
        }

        public static ev_byte operator +(ev_byte a, ev_byte b)
        {
            // Both bytes widen to int and the int constructor truncates the sum: 250 + 10 = 260 is
            // stored as 4.
            return new ev_byte(a.Get() + b.Get());
        }
        public static ev_byte operator -(ev_byte a, ev_byte b)
        {
            // 3 - 5 = -2 is stored as 254.
            return new ev_byte(a.Get() - b.Get());
        }
        public static ev_byte operator *(ev_byte a, ev_byte b)
        {
            return new ev_byte(a.Get() * b.Get());
        }
        public static ev_byte operator /(ev_byte a, ev_byte b)
        {
            // Integer division truncates toward zero (7 / 2 = 3); a zero divisor throws
            // DivideByZeroException, as it does for % below.
            return new ev_byte(a.Get() / b.Get());
        }
        public static ev_byte operator %(ev_byte a, ev_byte b)
        {
            return new ev_byte(a.Get() % b.Get());
        }
        public static ev_byte operator &(ev_byte a, ev_byte b)
        {
            return new ev_byte(a.Get() & b.Get());
        }
        public static ev_byte operator |(ev_byte a, ev_byte b)
        {
            return new ev_byte(a.Get() | b.Get());
        }
        public static ev_byte operator ^(ev_byte a, ev_byte b)
        {
            return new ev_byte(a.Get() ^ b.Get());
        }
        public static ev_byte operator <<(ev_byte a, int b)
        {
            // The shift happens on int, only the low 5 bits of b count, and the result is then
            // truncated: 200 << 1 = 400 is stored as 144.
            return new ev_byte(a.Get() << b);
        }
        public static ev_byte operator >>(ev_byte a, int b)
        {
            // The byte widens to a non-negative int, so zero bits shift in: 200 >> 3 = 25.
            return new ev_byte(a.Get() >> b);
        }

        public static bool operator !=(ev_byte a, ev_byte b)
        {
            return a.Get() != b.Get();
        }
        public static bool operator ==(ev_byte a, ev_byte b)
        {
            return a.Get() == b.Get();
        }
        public static bool operator <(ev_byte a, ev_byte b)
        {
            return a.Get() < b.Get();
        }
        public static bool operator >(ev_byte a, ev_byte b)
        {
            return a.Get() > b.Get();
        }
        public static bool operator <=(ev_byte a, ev_byte b)
        {
            return a.Get() <= b.Get();
        }
        public static bool operator >=(ev_byte a, ev_byte b)
        {
            return a.Get() >= b.Get();
        }
    }
}
