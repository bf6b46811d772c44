/*
 * Converts strings to and from gzip-compressed UTF-8 bytes using the bundled Zlib streams.
 */
using System.IO;
using TelteRex.Zlib;
using System.Text;
using System.Security.Cryptography;

namespace TelteRex.Core
{
    public static class WWWUtil
    {
        public static byte[] Serialize(string input)
        {
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(input);
            using (var memory = new MemoryStream())
            {
                // leaveOpen is true so memory survives Close, which writes the gzip trailer;
                // calling ToArray before Close would give incomplete output.
                using (var stream = new Zlib.GZipStream(memory, Zlib.CompressionMode.Compress, true))
                {
                    stream.Write(bytes, 0, bytes.Length);
                    stream.Close();
                    return memory.ToArray();
                }
            }
        }

        public static string Deserialize(byte[] input)
        {
            // A null input throws on input.Length; the decompressed bytes are decoded as UTF-8
            // text.
            using (var stream = new Zlib.GZipStream(new MemoryStream(input, 0, input.Length), Zlib.CompressionMode.Decompress))
            {
                using (var reader = new StreamReader(stream, Encoding.UTF8))
                {
                    string result = reader.ReadToEnd();
                    return result;
                }
            }
        }
    }
}
