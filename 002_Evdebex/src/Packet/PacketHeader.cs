/*
 * Reads and writes a fixed 12-byte packet header made of three ints: the body length, the
 * compressed length and a check value derived from the two lengths. Write and both Read overloads
 * use the same field order. IsValidate recomputes the check value and confirms that the buffer is
 * long enough for the compressed body.
 */
using System;
using System.IO;
using System.Text;

namespace Evdebex.Packet
{
	public struct PacketHeader
	{
		public const int HEADER_LENGTH = 3 * sizeof(int);	// 12바이트

        private int _body_length;
        public int BodyLength { get { return _body_length; } }

        private int _compress_length;
        public int CompressLengh { get { return _compress_length; } }

        private int _hash_key;
        public int HashKey { get { return _hash_key; } }

        public PacketHeader(int body_length, int compress_length)
        {
            // A struct constructor must assign every field before calling an instance method, so
            // the whole struct is cleared first.
            this = default(PacketHeader);
            _body_length = body_length;
            _compress_length = compress_length;

            _hash_key = MakeHashKey();
        }

        public PacketHeader(Stream stream)
        {
            this = default(PacketHeader);
            Read(stream);
        }

        public PacketHeader(byte[] buffer)
        {
            this = default(PacketHeader);
            Read(buffer, 0);
        }

        public PacketHeader(byte[] buffer, int offset)
        {
            this = default(PacketHeader);
            Read(buffer, offset);
        }

		/// <summary>
		/// BitConverter uses the machine's byte order, so both ends must share it for Read to
		/// match.
		/// </summary>
		public void Write(Stream stream)
		{
			byte[] buff = null;

			buff = BitConverter.GetBytes(_body_length);
			stream.Write(buff, 0, 4);

			buff = BitConverter.GetBytes(_compress_length);
			stream.Write(buff, 0, 4);

			buff = BitConverter.GetBytes(_hash_key);
			stream.Write(buff, 0, 4);
		}

        public void Read(Stream stream)
        {
            byte[] buffer = new byte[4];

            // Each field is read in full, looping over short reads, before it is decoded.
            ReadExact(stream, buffer, 4);
            _body_length = BitConverter.ToInt32(buffer, 0);

            ReadExact(stream, buffer, 4);
            _compress_length = BitConverter.ToInt32(buffer, 0);

            ReadExact(stream, buffer, 4);
            _hash_key = BitConverter.ToInt32(buffer, 0);
        }

        private static void ReadExact(Stream stream, byte[] buffer, int count)
        {
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(buffer, read, count - read);
                if (n <= 0)
                    throw new EndOfStreamException();
                read += n;
            }
        }

        public void Read(byte[] buffer, int offset)
        {
            // The buffer needs at least offset + 12 bytes, or BitConverter throws.
            _body_length = BitConverter.ToInt32(buffer, offset + 0);
            _compress_length = BitConverter.ToInt32(buffer, offset + 4);
            _hash_key = BitConverter.ToInt32(buffer, offset + 8);
        }

        /// <summary>
        /// buffer is the whole message including the header: with a compressed length of 60, it
        /// must be at least 72 bytes.
        /// </summary>
        public bool IsValidate(byte[] buffer)
        {
            // hash key가 맞지 않거나.
            // 전체 메시지 크기보다, 기대값이 작다.
            if (MakeHashKey() != _hash_key
                || PacketHeader.HEADER_LENGTH + _compress_length > buffer.Length)
            {
                return false;
            }

            return true;
        }

        private int MakeHashKey()
        {
            // Addition binds tighter than XOR, so this is (body + compressed) XOR 54708; body 100
            // and compressed 60 give 160 ^ 54708 = 54548.
            return _body_length + _compress_length ^ 54708;
        }
	}
}
