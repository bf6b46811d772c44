/*
 * Stores a ulong in two ev_enc_data holders and decodes both on every read. Any difference is
 * reported to SecurityManager.Instance, and the first decoded value is used. The operators read
 * their operands through that check, compute on plain ulongs and return new instances. The
 * implicit conversions let plain ulong values enter and leave expressions.
 */
namespace Evdebex.Security
{
    public struct ev_ulong
    {
        ev_enc_data enc_data1;
        ev_enc_data enc_data2;
        public string customMessage;

        public ev_ulong(ulong value)
        {
            enc_data1 = new ev_enc_data();
            enc_data2 = new ev_enc_data();
            customMessage = string.Empty;
            Set(value);
        }

        private void Set(ulong value)
        {
            if (enc_data1 == null) enc_data1 = new ev_enc_data();
            if (enc_data2 == null) enc_data2 = new ev_enc_data();
            enc_data1.SetUlong(value);
            enc_data2.SetUlong(value);
        }

        private ulong Get()
        {
            if (enc_data1 == null) enc_data1 = new ev_enc_data();
            if (enc_data2 == null) enc_data2 = new ev_enc_data();
            ulong value1 = enc_data1.GetUlong();
            ulong value2 = enc_data2.GetUlong();
            // The report includes customMessage and both decoded values. Nothing is thrown, and
            // value1 is returned.
            if (value1 != value2) SecurityManager.Instance.AddMessage($"[ev_ulong] invalid data, message:{customMessage}, dec_value1:{value1}, dec_value2:{value2}");
            return value1;
        }

        public override bool Equals(object obj)
        {
            // Only a boxed ev_ulong can match. Its decoded value is then compared through ==.
            return (obj is ev_ulong) && this == (ev_ulong)obj;
        }

        public override int GetHashCode()
        {
            return this.Get().GetHashCode();
        }

        public override string ToString()
        {
            return Get().ToString();
        }

        public static implicit operator ulong(ev_ulong value)
        {
            return value.Get();
        }
        public static implicit operator ev_ulong(ulong value)
        {
            return new ev_ulong(value);
        }

        /// <summary>
        /// ulong.MaxValue incremented wraps to 0 in an unchecked context.
        /// </summary>
        public static ev_ulong operator ++(ev_ulong other)
        {
            ulong value = other.Get();
            return new ev_ulong(++value) { customMessage = other.customMessage };
        }

        public static ev_ulong operator --(ev_ulong other)
        {
            ulong value = other.Get();
            // 0 decremented wraps to 18446744073709551615. customMessage carries over, as with ++.
            return new ev_ulong(--value) { customMessage = other.customMessage };
        }


        public static ev_ulong operator +(ev_ulong a, ev_ulong b)
        {
            return new ev_ulong(a.Get() + b.Get());
        }
        public static ev_ulong operator -(ev_ulong a, ev_ulong b)
        {
            // Subtraction wraps modulo 2^64: 1 - 2 gives 18446744073709551615.
            return new ev_ulong(a.Get() - b.Get());
        }
        public static ev_ulong operator *(ev_ulong a, ev_ulong b)
        {
            return new ev_ulong(a.Get() * b.Get());
        }
        public static ev_ulong operator /(ev_ulong a, ev_ulong b)
        {
            // A zero divisor throws DivideByZeroException here and in %.
            return new ev_ulong(a.Get() / b.Get());
        }
        public static ev_ulong operator %(ev_ulong a, ev_ulong b)
        {
            return new ev_ulong(a.Get() % b.Get());
        }
        public static ev_ulong operator &(ev_ulong a, ev_ulong b)
        {
            return new ev_ulong(a.Get() & b.Get());
        }
        public static ev_ulong operator |(ev_ulong a, ev_ulong b)
        {
            return new ev_ulong(a.Get() | b.Get());
        }
        public static ev_ulong operator ^(ev_ulong a, ev_ulong b)
        {
            return new ev_ulong(a.Get() ^ b.Get());
        }
        public static ev_ulong operator <<(ev_ulong a, int b)
        {
            // The count is masked to six bits, so << 64 returns the value unchanged and << 65
            // equals << 1.
            return new ev_ulong(a.Get() << b);
        }
        public static ev_ulong operator >>(ev_ulong a, int b)
        {
            // >> on ulong fills with zeros, so the result never gains high bits.
            return new ev_ulong(a.Get() >> b);
        }

        // 6 relation overloading
        public static bool operator !=(ev_ulong a, ev_ulong b)
        {
            return a.Get() != b.Get();
        }
        public static bool operator ==(ev_ulong a, ev_ulong b)
        {
            return a.Get() == b.Get();
        }
        public static bool operator <(ev_ulong a, ev_ulong b)
        {
            // Comparisons are unsigned, so ulong.MaxValue is greater than every other value.
            return a.Get() < b.Get();
        }
        public static bool operator >(ev_ulong a, ev_ulong b)
        {
            return a.Get() > b.Get();
        }
        public static bool operator <=(ev_ulong a, ev_ulong b)
        {
            return a.Get() <= b.Get();
        }
        public static bool operator >=(ev_ulong a, ev_ulong b)
        {
            return a.Get() >= b.Get();
        }

    }
}
