namespace Evdebex.Security
{
    /// <summary>
    /// One scrambled copy of a value for the ev_* types: the value's bits are XORed with a key drawn
    /// anew on every Set, so the stored form changes each time. A copy never set decodes to zero.
    /// </summary>
    public class ev_enc_data
    {
        ulong _key;
        ulong _enc_value;

        private void Set(ulong bits)
        {
            _key = SecurityManager.Instance.RandomUlong();
            _enc_value = bits ^ _key;
        }

        private ulong Get()
        {
            return _enc_value ^ _key;
        }

        public void SetLong(long value) { Set((ulong)value); }
        public long GetLong() { return (long)Get(); }
        public void SetUlong(ulong value) { Set(value); }
        public ulong GetUlong() { return Get(); }
        public void SetInt(int value) { Set((ulong)(uint)value); }
        public int GetInt() { return (int)(uint)Get(); }
        public void SetUint(uint value) { Set(value); }
        public uint GetUint() { return (uint)Get(); }
        public void SetShort(short value) { Set((ulong)(ushort)value); }
        public short GetShort() { return (short)(ushort)Get(); }
        public void SetUshort(ushort value) { Set(value); }
        public ushort GetUshort() { return (ushort)Get(); }
        public void SetSbyte(sbyte value) { Set((ulong)(byte)value); }
        public sbyte GetSbyte() { return (sbyte)(byte)Get(); }
        public void SetByte(byte value) { Set(value); }
        public byte GetByte() { return (byte)Get(); }
        public void SetBool(bool value) { Set(value ? 1UL : 0UL); }
        public bool GetBool() { return Get() != 0; }
        public void SetFloat(float value) { Set((ulong)(uint)System.BitConverter.SingleToInt32Bits(value)); }
        public float GetFloat() { return System.BitConverter.Int32BitsToSingle((int)(uint)Get()); }
    }
}
