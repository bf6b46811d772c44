/*
 * Keeps a uint in two ev_enc_data holders written with the same value. Every read decodes both,
 * reports any difference to SecurityManager.Instance and returns the first. Arithmetic, bitwise
 * and shift operators compute on plain uints and wrap the result in a new ev_uint, so no instance
 * is changed in place. Comparisons, Equals, GetHashCode and ToString use the same checked read.
 */
namespace Evdebex.Security
{
    public struct ev_uint
    {
        ev_enc_data enc_data1;
        ev_enc_data enc_data2;
        public string customMessage;

        public ev_uint(uint value)
        {
            enc_data1 = new ev_enc_data();
            enc_data2 = new ev_enc_data();
            customMessage = string.Empty;
            Set(value);
        }

        private void Set(uint value)
        {
            if (enc_data1 == null) enc_data1 = new ev_enc_data();
            if (enc_data2 == null) enc_data2 = new ev_enc_data();
            enc_data1.SetUint(value);
            enc_data2.SetUint(value);
        }

        private uint Get()
        {
            if (enc_data1 == null) enc_data1 = new ev_enc_data();
            if (enc_data2 == null) enc_data2 = new ev_enc_data();
            uint value1 = enc_data1.GetUint();
            uint value2 = enc_data2.GetUint();
            // value1 is returned even when the holders disagree. customMessage identifies the
            // value in the report.
            if (value1 != value2) SecurityManager.Instance.AddMessage($"[ev_uint] invalid data, message:{customMessage}, dec_value1:{value1}, dec_value2:{value2}");
            return value1;
        }

        public override bool Equals(object obj)
        {
            return (obj is ev_uint) && this == (ev_uint)obj;
        }

        public override int GetHashCode()
        {
            return this.Get().GetHashCode();
        }

        public override string ToString()
        {
            return Get().ToString();
        }

        public static implicit operator uint(ev_uint value)
        {
            return value.Get();
        }
        public static implicit operator ev_uint(uint value)
        {
            return new ev_uint(value);
        }

        /// <summary>
        /// 4294967295 incremented wraps to 0 in an unchecked context. The result keeps
        /// customMessage, unlike the binary operators.
        /// </summary>
        public static ev_uint operator ++(ev_uint other)
        {
            uint value = other.Get();
            return new ev_uint(++value) { customMessage = other.customMessage };
        }

        /// <summary>
        /// Decrementing 0 wraps to 4294967295 in the default unchecked context. The result gets its
        /// own encoded objects.
        /// </summary>
        public static ev_uint operator --(ev_uint other)
        {
            uint value = other.Get();
            return new ev_uint(--value) { customMessage = other.customMessage };
        }


        public static ev_uint operator +(ev_uint a, ev_uint b)
        {
            // Addition wraps modulo 2^32, so 4000000000 + 500000000 stores 205032704.
            return new ev_uint(a.Get() + b.Get());
        }
        public static ev_uint operator -(ev_uint a, ev_uint b)
        {
            // Unsigned subtraction wraps: 3 - 5 gives 4294967294.
            return new ev_uint(a.Get() - b.Get());
        }
        public static ev_uint operator *(ev_uint a, ev_uint b)
        {
            return new ev_uint(a.Get() * b.Get());
        }
        public static ev_uint operator /(ev_uint a, ev_uint b)
        {
            // A zero divisor throws DivideByZeroException. Otherwise the result truncates, so 7 /
            // 2 = 3.
            return new ev_uint(a.Get() / b.Get());
        }
        public static ev_uint operator %(ev_uint a, ev_uint b)
        {
            return new ev_uint(a.Get() % b.Get());
        }
        public static ev_uint operator &(ev_uint a, ev_uint b)
        {
            return new ev_uint(a.Get() & b.Get());
        }
        public static ev_uint operator |(ev_uint a, ev_uint b)
        {
            return new ev_uint(a.Get() | b.Get());
        }
        public static ev_uint operator ^(ev_uint a, ev_uint b)
        {
            return new ev_uint(a.Get() ^ b.Get());
        }
        public static ev_uint operator <<(ev_uint a, int b)
        {
            // The count is masked to five bits, so << 32 leaves the value unchanged and << 33
            // equals << 1.
            return new ev_uint(a.Get() << b);
        }
        public static ev_uint operator >>(ev_uint a, int b)
        {
            // >> on uint fills with zeros: 4294967295 >> 28 gives 15.
            return new ev_uint(a.Get() >> b);
        }

        // 6 relation overloading
        public static bool operator !=(ev_uint a, ev_uint b)
        {
            return a.Get() != b.Get();
        }
        public static bool operator ==(ev_uint a, ev_uint b)
        {
            return a.Get() == b.Get();
        }
        public static bool operator <(ev_uint a, ev_uint b)
        {
            // Ordering is unsigned: 4294967295 > 0, though the same bits read as int would be -1.
            return a.Get() < b.Get();
        }
        public static bool operator >(ev_uint a, ev_uint b)
        {
            return a.Get() > b.Get();
        }
        public static bool operator <=(ev_uint a, ev_uint b)
        {
            return a.Get() <= b.Get();
        }
        public static bool operator >=(ev_uint a, ev_uint b)
        {
            return a.Get() >= b.Get();
        }

    }
}
