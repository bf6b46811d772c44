/*
 * Stores an sbyte in two ev_enc_data holders and decodes both on every read. Any disagreement is
 * reported to SecurityManager.Instance, and the first decoded value is returned. The binary and
 * shift operators widen both operands to int, as C# does for sbyte arithmetic, and hand the int
 * result to the int constructor, which narrows it with a cast. Every operator returns a new
 * instance, and comparisons, Equals, GetHashCode and ToString use the same checked read.
 */
namespace Evdebex.Security
{
    public struct ev_sbyte
    {
        ev_enc_data enc_data1;
        ev_enc_data enc_data2;
        public string customMessage;

        public ev_sbyte(sbyte value)
        {
            enc_data1 = new ev_enc_data();
            enc_data2 = new ev_enc_data();
            customMessage = string.Empty;
            Set(value);
        }

        /// <summary>
        /// Arithmetic results arrive here as int and keep only their low eight bits in an unchecked
        /// context. For example, 100 + 100 = 200 becomes -56, and -128 / -1 = 128 becomes -128.
        /// </summary>
        public ev_sbyte(int value)
        {
            enc_data1 = new ev_enc_data();
            enc_data2 = new ev_enc_data();
            customMessage = string.Empty;
            Set((sbyte)value);
        }

        private void Set(sbyte value)
        {
            if (enc_data1 == null) enc_data1 = new ev_enc_data();
            if (enc_data2 == null) enc_data2 = new ev_enc_data();
            enc_data1.SetSbyte(value);
            enc_data2.SetSbyte(value);
        }

        private sbyte Get()
        {
            if (enc_data1 == null) enc_data1 = new ev_enc_data();
            if (enc_data2 == null) enc_data2 = new ev_enc_data();
            sbyte value1 = enc_data1.GetSbyte();
            sbyte value2 = enc_data2.GetSbyte();
            // value1 is returned even on mismatch. customMessage is placed in the report so the
            // failing value can be identified.
            if (value1 != value2) SecurityManager.Instance.AddMessage($"[ev_sbyte] invalid data, message:{customMessage}, dec_value1:{value1}, dec_value2:{value2}");
            return value1;
        }

        public override bool Equals(object obj)
        {
            // Only a boxed ev_sbyte can be equal. A boxed sbyte or int gives false even when it
            // holds the same number.
            return (obj is ev_sbyte) && this == (ev_sbyte)obj;
        }

        public override int GetHashCode()
        {
            return this.Get().GetHashCode();
        }

        public override string ToString()
        {
            return Get().ToString();
        }

        public static implicit operator sbyte(ev_sbyte value)
        {
            return value.Get();
        }
        public static implicit operator ev_sbyte(sbyte value)
        {
            return new ev_sbyte(value);
        }

        /// <summary>
        /// 127 incremented wraps to -128. The result is stored in new encoded objects.
        /// </summary>
        public static ev_sbyte operator ++(ev_sbyte other)
        {
            sbyte value = other.Get();
            return new ev_sbyte(++value) { customMessage = other.customMessage };
        }

        /// <summary>
        /// -128 decremented wraps to 127. The result keeps customMessage, which the binary
        /// operators below do not copy.
        /// </summary>
        public static ev_sbyte operator --(ev_sbyte other)
        {
            sbyte value = other.Get();
            return new ev_sbyte(--value) { customMessage = other.customMessage };
        }


        public static ev_sbyte operator +(ev_sbyte a, ev_sbyte b)
        {
            return new ev_sbyte(a.Get() + b.Get());
        }
        public static ev_sbyte operator -(ev_sbyte a, ev_sbyte b)
        {
            return new ev_sbyte(a.Get() - b.Get());
        }
        public static ev_sbyte operator *(ev_sbyte a, ev_sbyte b)
        {
            // The int product can reach 16384 (-128 * -128) before narrowing. 64 * 2 = 128 is
            // stored as -128.
            return new ev_sbyte(a.Get() * b.Get());
        }
        public static ev_sbyte operator /(ev_sbyte a, ev_sbyte b)
        {
            // Integer division truncates toward zero, so -7 / 2 = -3. A zero divisor throws
            // DivideByZeroException here and in %.
            return new ev_sbyte(a.Get() / b.Get());
        }
        public static ev_sbyte operator %(ev_sbyte a, ev_sbyte b)
        {
            return new ev_sbyte(a.Get() % b.Get());
        }
        public static ev_sbyte operator &(ev_sbyte a, ev_sbyte b)
        {
            return new ev_sbyte(a.Get() & b.Get());
        }
        public static ev_sbyte operator |(ev_sbyte a, ev_sbyte b)
        {
            return new ev_sbyte(a.Get() | b.Get());
        }
        public static ev_sbyte operator ^(ev_sbyte a, ev_sbyte b)
        {
            return new ev_sbyte(a.Get() ^ b.Get());
        }
        public static ev_sbyte operator <<(ev_sbyte a, int b)
        {
            // The shift runs on the widened int with its count masked to five bits, and then only
            // eight bits are kept. So 1 << 7 = 128 becomes -128, and 1 << 8 becomes 0.
            return new ev_sbyte(a.Get() << b);
        }
        public static ev_sbyte operator >>(ev_sbyte a, int b)
        {
            // The widened int keeps its sign, so -128 >> 1 gives -64.
            return new ev_sbyte(a.Get() >> b);
        }

        // 6 relation overloading
        public static bool operator !=(ev_sbyte a, ev_sbyte b)
        {
            // Each comparison decodes and checks both operands, so it may add a mismatch report
            // for either side.
            return a.Get() != b.Get();
        }
        public static bool operator ==(ev_sbyte a, ev_sbyte b)
        {
            return a.Get() == b.Get();
        }
        public static bool operator <(ev_sbyte a, ev_sbyte b)
        {
            return a.Get() < b.Get();
        }
        public static bool operator >(ev_sbyte a, ev_sbyte b)
        {
            return a.Get() > b.Get();
        }
        public static bool operator <=(ev_sbyte a, ev_sbyte b)
        {
            return a.Get() <= b.Get();
        }
        public static bool operator >=(ev_sbyte a, ev_sbyte b)
        {
            return a.Get() >= b.Get();
        }

    }
}
