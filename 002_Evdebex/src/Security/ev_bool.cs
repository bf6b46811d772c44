/*
 * Every read decodes both copies through Get, the one path that conversions, equality, hashing and
 * ToString use, so any read may add a message to SecurityManager. Only the constructor writes the
 * copies; nothing later changes them. A default instance has null fields and still reads as false,
 * because Get supplies fresh copies, which decode to zero.
 */
namespace Evdebex.Security
{
    /// <summary>
    /// Holds one bool as two separately scrambled copies, with the compare-and-report rule of
    /// ev_long.
    /// </summary>
    public struct ev_bool
    {
        ev_enc_data enc_data1;
        ev_enc_data enc_data2;
        public string customMessage;

        public ev_bool(bool value)
        {
            enc_data1 = new ev_enc_data();
            enc_data2 = new ev_enc_data();
            customMessage = string.Empty;
            Set(value);
        }

        private void Set(bool value)
        {
            if (enc_data1 == null) enc_data1 = new ev_enc_data();
            if (enc_data2 == null) enc_data2 = new ev_enc_data();
            enc_data1.SetBool(value);
            enc_data2.SetBool(value);
        }

        /// <summary>
        /// The first copy wins on a mismatch; the mismatch is only reported.
        /// </summary>
        private bool Get()
        {
            // A default(ev_bool) reaches here with null fields; new copies decode to 0, so it
            // returns false without a report.
            if (enc_data1 == null) enc_data1 = new ev_enc_data();
            if (enc_data2 == null) enc_data2 = new ev_enc_data();
            bool value1 = enc_data1.GetBool();
            bool value2 = enc_data2.GetBool();
            if (value1 != value2) SecurityManager.Instance.AddMessage($"[ev_bool] invalid data, message:{customMessage}, dec_value1:{value1}, dec_value2:{value2}");
            return value1;
        }

        public override bool Equals(object obj)
        {
            return (obj is ev_bool) && this == (ev_bool)obj;
        }

        public override int GetHashCode()
        {
            return this.Get().GetHashCode();
        }

        public override string ToString()
        {
            return Get().ToString();
        }

        public static implicit operator bool(ev_bool value)
        {
            return value.Get();
        }
        /// <summary>
        /// The result has an empty customMessage, so a label set on a variable is lost when a plain
        /// bool is assigned to it.
        /// </summary>
        public static implicit operator ev_bool(bool value)
        {
            return new ev_bool(value);
        }


        public static bool operator !=(ev_bool a, ev_bool b)
        {
            return a.Get() != b.Get();
        }
        public static bool operator ==(ev_bool a, ev_bool b)
        {
            return a.Get() == b.Get();
        }
    }
}
