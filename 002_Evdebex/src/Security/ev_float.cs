/*
 * Stores a float as its 32-bit pattern in two ev_enc_data copies that a constructor writes once
 * and that Get compares on every read. Arithmetic and comparisons decode the operands, work on
 * plain floats and return a new ev_float or a bool, so an instance's stored value never changes
 * once it is built. ++ and -- keep customMessage; the other operators and the conversion from
 * float start with an empty one. A default instance reads as 0.
 */
namespace Evdebex.Security
{
    /// <summary>
    /// Holds one float as two separately scrambled copies, with the compare-and-report rule of
    /// ev_long. The copies are compared with Equals, so NaN in both counts as agreeing.
    /// </summary>
    public struct ev_float
    {
        ev_enc_data enc_data1;
        ev_enc_data enc_data2;
        public string customMessage;

        public ev_float(float value)
        {
            enc_data1 = new ev_enc_data();
            enc_data2 = new ev_enc_data();
            customMessage = string.Empty;
            Set(value);
        }

        private void Set(float value)
        {
            if (enc_data1 == null) enc_data1 = new ev_enc_data();
            if (enc_data2 == null) enc_data2 = new ev_enc_data();
            enc_data1.SetFloat(value);
            enc_data2.SetFloat(value);
        }

        /// <summary>
        /// The first copy wins on a mismatch; the mismatch is only reported.
        /// </summary>
        private float Get()
        {
            // A default(ev_float) has null fields; the fresh copies decode to 0.0f, so it returns
            // 0 with no report.
            if (enc_data1 == null) enc_data1 = new ev_enc_data();
            if (enc_data2 == null) enc_data2 = new ev_enc_data();
            float value1 = enc_data1.GetFloat();
            float value2 = enc_data2.GetFloat();
            if (!value1.Equals(value2)) SecurityManager.Instance.AddMessage($"[ev_float] invalid data, message:{customMessage}, dec_value1:{value1}, dec_value2:{value2}");
            return value1;
        }

        public override bool Equals(object obj)
        {
            return (obj is ev_float) && this == (ev_float)obj;
        }

        public override int GetHashCode()
        {
            return this.Get().GetHashCode();
        }

        public override string ToString()
        {
            return Get().ToString();
        }

        public static implicit operator float(ev_float value)
        {
            return value.Get();
        }
        public static implicit operator ev_float(float value)
        {
            return new ev_float(value);
        }

        public static ev_float operator ++(ev_float other)
        {
            float value = other.Get();
            // Adding 1 can be lost to rounding: 16777216f + 1 stays 16777216f, so ++ leaves such
            // values unchanged.
            return new ev_float(++value) { customMessage = other.customMessage };
        }

        public static ev_float operator --(ev_float other)
        {
            float value = other.Get();
            return new ev_float(--value) { customMessage = other.customMessage };
        }

        public static ev_float operator +(ev_float a, ev_float b)
        {
            return new ev_float(a.Get() + b.Get());
        }
        public static ev_float operator -(ev_float a, ev_float b)
        {
            return new ev_float(a.Get() - b.Get());
        }
        public static ev_float operator *(ev_float a, ev_float b)
        {
            return new ev_float(a.Get() * b.Get());
        }
        public static ev_float operator /(ev_float a, ev_float b)
        {
            // Dividing by zero does not throw: 1 / 0 gives positive infinity and 0 / 0 gives NaN.
            return new ev_float(a.Get() / b.Get());
        }
        public static ev_float operator %(ev_float a, ev_float b)
        {
            // The result takes the dividend's sign: -7 % 3 is -1 and 7.5 % 2 is 1.5.
            return new ev_float(a.Get() % b.Get());
        }

        public static bool operator !=(ev_float a, ev_float b)
        {
            return a.Get() != b.Get();
        }
        public static bool operator ==(ev_float a, ev_float b)
        {
            // Plain float equality: NaN is unequal to everything, itself included, and 0.0 equals
            // -0.0; Equals(object) and != follow these rules.
            return a.Get() == b.Get();
        }
        public static bool operator <(ev_float a, ev_float b)
        {
            // Any comparison with NaN is false, so a NaN is neither below, above nor equal to
            // another value.
            return a.Get() < b.Get();
        }
        public static bool operator >(ev_float a, ev_float b)
        {
            return a.Get() > b.Get();
        }
        public static bool operator <=(ev_float a, ev_float b)
        {
            return a.Get() <= b.Get();
        }
        public static bool operator >=(ev_float a, ev_float b)
        {
            return a.Get() >= b.Get();
        }
    }
}
