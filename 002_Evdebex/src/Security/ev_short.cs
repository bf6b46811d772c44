/*
 * Keeps a short in two ev_enc_data holders and checks on every read that both decode to the same
 * number. A difference is reported to SecurityManager.Instance, and the first decoded number is
 * still returned. Operators work on plain values. Because C# widens short operands to int, the
 * binary and shift results go through the int constructor, which narrows them back with a cast. No
 * operator modifies an instance; each returns a fresh one.
 */
namespace Evdebex.Security
{
    public struct ev_short
    {
        ev_enc_data enc_data1;
        ev_enc_data enc_data2;
        public string customMessage;

        public ev_short(short value)
        {
            enc_data1 = new ev_enc_data();
            enc_data2 = new ev_enc_data();
            customMessage = string.Empty;
            Set(value);
        }

        /// <summary>
        /// Results keep their low sixteen bits in an unchecked context. For example, 30000 + 30000
        /// = 60000 is stored as -5536.
        /// </summary>
        public ev_short(int value)
        {
            enc_data1 = new ev_enc_data();
            enc_data2 = new ev_enc_data();
            customMessage = string.Empty;
            Set((short)value);
        }

        private void Set(short value)
        {
            if (enc_data1 == null) enc_data1 = new ev_enc_data();
            if (enc_data2 == null) enc_data2 = new ev_enc_data();
            enc_data1.SetShort(value);
            enc_data2.SetShort(value);
        }

        private short Get()
        {
            if (enc_data1 == null) enc_data1 = new ev_enc_data();
            if (enc_data2 == null) enc_data2 = new ev_enc_data();
            short value1 = enc_data1.GetShort();
            short value2 = enc_data2.GetShort();
            // The check never throws. The report carries customMessage and both decoded numbers,
            // and value1 wins.
            if (value1 != value2) SecurityManager.Instance.AddMessage($"[ev_short] invalid data, message:{customMessage}, dec_value1:{value1}, dec_value2:{value2}");
            return value1;
        }

        public override bool Equals(object obj)
        {
            // Compares decoded numbers through ==. Any non-ev_short object, including a boxed
            // short, gives false.
            return (obj is ev_short) && this == (ev_short)obj;
        }

        public override int GetHashCode()
        {
            // Hashes the decoded short, so values that Equals treats as equal hash alike.
            return this.Get().GetHashCode();
        }

        public override string ToString()
        {
            return Get().ToString();
        }

        public static implicit operator short(ev_short value)
        {
            return value.Get();
        }
        public static implicit operator ev_short(short value)
        {
            return new ev_short(value);
        }

        /// <summary>
        /// 32767 incremented wraps to -32768, and the result is held in new encoded objects.
        /// </summary>
        public static ev_short operator ++(ev_short other)
        {
            short value = other.Get();
            return new ev_short(++value) { customMessage = other.customMessage };
        }

        public static ev_short operator --(ev_short other)
        {
            // -32768 decremented wraps to 32767. Only ++ and -- copy customMessage to the new
            // instance.
            short value = other.Get();
            return new ev_short(--value) { customMessage = other.customMessage };
        }


        public static ev_short operator +(ev_short a, ev_short b)
        {
            return new ev_short(a.Get() + b.Get());
        }
        public static ev_short operator -(ev_short a, ev_short b)
        {
            return new ev_short(a.Get() - b.Get());
        }
        public static ev_short operator *(ev_short a, ev_short b)
        {
            // -32768 * -1 is 32768 as an int and is stored as -32768.
            return new ev_short(a.Get() * b.Get());
        }
        public static ev_short operator /(ev_short a, ev_short b)
        {
            // A zero divisor throws DivideByZeroException here and in %, before any instance is
            // built.
            return new ev_short(a.Get() / b.Get());
        }
        public static ev_short operator %(ev_short a, ev_short b)
        {
            return new ev_short(a.Get() % b.Get());
        }
        public static ev_short operator &(ev_short a, ev_short b)
        {
            return new ev_short(a.Get() & b.Get());
        }
        public static ev_short operator |(ev_short a, ev_short b)
        {
            return new ev_short(a.Get() | b.Get());
        }
        public static ev_short operator ^(ev_short a, ev_short b)
        {
            return new ev_short(a.Get() ^ b.Get());
        }
        public static ev_short operator <<(ev_short a, int b)
        {
            // 1 << 15 = 32768 becomes -32768. The int shift masks its count to five bits, so << 32
            // returns the value unchanged.
            return new ev_short(a.Get() << b);
        }
        public static ev_short operator >>(ev_short a, int b)
        {
            // Sign is kept on the widened int, so -2 >> 1 gives -1.
            return new ev_short(a.Get() >> b);
        }

        // 6 relation overloading
        public static bool operator !=(ev_short a, ev_short b)
        {
            // Both sides are decoded and checked on every comparison.
            return a.Get() != b.Get();
        }
        public static bool operator ==(ev_short a, ev_short b)
        {
            return a.Get() == b.Get();
        }
        public static bool operator <(ev_short a, ev_short b)
        {
            return a.Get() < b.Get();
        }
        public static bool operator >(ev_short a, ev_short b)
        {
            return a.Get() > b.Get();
        }
        public static bool operator <=(ev_short a, ev_short b)
        {
            return a.Get() <= b.Get();
        }
        public static bool operator >=(ev_short a, ev_short b)
        {
            return a.Get() >= b.Get();
        }

    }
}
