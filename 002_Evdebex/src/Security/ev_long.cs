/*
 * Keeps a long only inside two ev_enc_data holders, writing the same value to both when
 * constructed. Every read decodes both, reports any difference to SecurityManager.Instance and
 * returns the first. Operators read their operands this way, compute on plain longs and return a
 * brand-new ev_long, so no existing instance is ever changed. Equality, ordering, hashing and
 * ToString all use the same checked read, and implicit conversions let plain longs mix with
 * ev_long in expressions.
 */
namespace Evdebex.Security
{
    public struct ev_long
    {
        /// <summary>
        /// The two holders are always given the same value together, so any later difference
        /// between their decoded results is what Get reports as invalid data.
        /// </summary>
        ev_enc_data enc_data1;
        ev_enc_data enc_data2;
        /// <summary>
        /// Text included in the mismatch report to identify the value. Only ++ and -- copy it to
        /// their result; every other operator returns an instance with an empty message.
        /// </summary>
        public string customMessage;

        public ev_long(long value)
        {
            enc_data1 = new ev_enc_data();
            enc_data2 = new ev_enc_data();
            customMessage = string.Empty;
            Set(value);
        }

        private void Set(long value)
        {
            if (enc_data1 == null) enc_data1 = new ev_enc_data();
            if (enc_data2 == null) enc_data2 = new ev_enc_data();
            enc_data1.SetLong(value);
            enc_data2.SetLong(value);
        }

        private long Get()
        {
            // default(ev_long) leaves both holders null. They are created here instead of
            // throwing, and the value read is whatever a fresh ev_enc_data returns.
            if (enc_data1 == null) enc_data1 = new ev_enc_data();
            if (enc_data2 == null) enc_data2 = new ev_enc_data();
            long value1 = enc_data1.GetLong();
            long value2 = enc_data2.GetLong();
            // A mismatch is reported, not thrown, and value1 is returned either way.
            if (value1 != value2) SecurityManager.Instance.AddMessage($"[ev_long] invalid data, message:{customMessage}, dec_value1:{value1}, dec_value2:{value2}");
            return value1;
        }

        public override bool Equals(object obj)
        {
            // Goes through ==, so two instances with separate holders but equal decoded values are
            // equal. A boxed plain long is not an ev_long and gives false.
            return (obj is ev_long) && this == (ev_long)obj;
        }

        public override int GetHashCode()
        {
            // Hashes the decoded value, which matches Equals.
            return this.Get().GetHashCode();
        }

        public override string ToString()
        {
            return Get().ToString();
        }

        public static implicit operator long(ev_long value)
        {
            return value.Get();
        }
        public static implicit operator ev_long(long value)
        {
            return new ev_long(value);
        }

        /// <summary>
        /// The result gets a fresh pair of encoded objects, so the operand passed in and any
        /// earlier copies keep their value. Incrementing long.MaxValue wraps to long.MinValue in
        /// the default unchecked context.
        /// </summary>
        public static ev_long operator ++(ev_long other)
        {
            long value = other.Get();
            return new ev_long(++value) { customMessage = other.customMessage };
        }

        /// <summary>
        /// long.MinValue decremented wraps to long.MaxValue in an unchecked context.
        /// </summary>
        public static ev_long operator --(ev_long other)
        {
            long value = other.Get();
            return new ev_long(--value) { customMessage = other.customMessage };
        }


        public static ev_long operator +(ev_long a, ev_long b)
        {
            return new ev_long(a.Get() + b.Get());
        }
        public static ev_long operator -(ev_long a, ev_long b)
        {
            return new ev_long(a.Get() - b.Get());
        }
        public static ev_long operator *(ev_long a, ev_long b)
        {
            return new ev_long(a.Get() * b.Get());
        }
        public static ev_long operator /(ev_long a, ev_long b)
        {
            // Division or remainder by zero throws DivideByZeroException before any new instance
            // is built.
            return new ev_long(a.Get() / b.Get());
        }
        public static ev_long operator %(ev_long a, ev_long b)
        {
            return new ev_long(a.Get() % b.Get());
        }
        public static ev_long operator &(ev_long a, ev_long b)
        {
            return new ev_long(a.Get() & b.Get());
        }
        public static ev_long operator |(ev_long a, ev_long b)
        {
            return new ev_long(a.Get() | b.Get());
        }
        public static ev_long operator ^(ev_long a, ev_long b)
        {
            return new ev_long(a.Get() ^ b.Get());
        }
        public static ev_long operator <<(ev_long a, int b)
        {
            // The shift count is masked to its low six bits, so a << 64 returns a unchanged and a
            // << 65 equals a << 1.
            return new ev_long(a.Get() << b);
        }
        public static ev_long operator >>(ev_long a, int b)
        {
            // >> on long keeps the sign: -8 >> 1 gives -4.
            return new ev_long(a.Get() >> b);
        }

        // 6 relation overloading
        public static bool operator !=(ev_long a, ev_long b)
        {
            return a.Get() != b.Get();
        }
        public static bool operator ==(ev_long a, ev_long b)
        {
            return a.Get() == b.Get();
        }
        public static bool operator <(ev_long a, ev_long b)
        {
            return a.Get() < b.Get();
        }
        public static bool operator >(ev_long a, ev_long b)
        {
            return a.Get() > b.Get();
        }
        public static bool operator <=(ev_long a, ev_long b)
        {
            return a.Get() <= b.Get();
        }
        public static bool operator >=(ev_long a, ev_long b)
        {
            return a.Get() >= b.Get();
        }

    }
}
