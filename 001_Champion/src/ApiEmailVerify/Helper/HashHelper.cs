/*
 * Builds salted, iterated hash strings. The general GetHashString feeds its own output back into
 * ComputeHash encryptCount times. Each round hashes the UTF-8 text followed by the salt bytes,
 * then Base64-encodes the digest followed by the salt. The one-argument overload uses SHA512 with
 * the salt and count taken from MailingService, and a count of zero or less yields null.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace ApiEmailVerify.Helper
{
    public class HashHelper
    {
        public enum HashType
        {
            SHA1,
            SHA256,
            SHA384,
            SHA512,
            MD5
        }
        /// <summary>
        /// Bounds apply only when ComputeHash receives a null salt; Random.Next excludes the upper
        /// bound, so the salt is 4 to 7 bytes.
        /// </summary>
        private const int MinSaltSize = 4;
        private const int MaxSaltSize = 8;


        private static string HashSalt { get { return MailingService.hashSalt; } }
        private static int HashCount { get { return MailingService.hashCount; } }
        public static string GetHashString(string sourceString, HashType hashType, string salt, int encryptCount)
        {
            if (encryptCount <= 0)
                return null;

            string retString = sourceString;
            // The salt is encoded once and the same bytes are appended in every round.
            var passingSalt = Encoding.Default.GetBytes(salt);
            // With encryptCount 2, round one hashes source plus salt, and round two hashes the
            // UTF-8 bytes of round one's Base64 text plus the same salt.
            for (int i = 0; i < encryptCount; i++)
                retString = ComputeHash(retString, hashType.ToString(), passingSalt );

            return retString;
        }

        public static string GetHashString(string sourceString )
        {
            return GetHashString(sourceString, HashType.SHA512, HashSalt, HashCount);
        }

        private static string ComputeHash(string plainText, string hashAlgorithm, byte[] saltBytes)
        {
            if (saltBytes == null)
            {
                var minSaltSize = MinSaltSize;
                var maxSaltSize = MaxSaltSize;

                var random = new Random();
                var saltSize = random.Next(minSaltSize, maxSaltSize);
                saltBytes = new byte[saltSize];

                var rng = new RNGCryptoServiceProvider();
                rng.GetNonZeroBytes(saltBytes);
            }

            var plainTextBytes = Encoding.UTF8.GetBytes(plainText);
            var plainTextWithSaltBytes = new byte[plainTextBytes.Length + saltBytes.Length];

            for (int i = 0; i < plainTextBytes.Length; i++)
                plainTextWithSaltBytes[i] = plainTextBytes[i];

            for (int i = 0; i < saltBytes.Length; i++)
                plainTextWithSaltBytes[plainTextBytes.Length + i] = saltBytes[i];

            if (hashAlgorithm == null)
                hashAlgorithm = string.Empty;

            HashAlgorithm hash;
            // The enum name is passed in as text; "MD5" and any unrecognized name fall through to
            // the MD5 default.
            switch (hashAlgorithm.ToUpper())
            {
                case "SHA1":
                    hash = new SHA1Managed();
                    break;
                case "SHA256":
                    hash = new SHA256Managed();
                    break;
                case "SHA384":
                    hash = new SHA384Managed();
                    break;
                case "SHA512":
                    hash = new SHA512Managed();
                    break;
                default:
                    hash = new MD5CryptoServiceProvider();
                    break;
            }

            var hashBytes = hash.ComputeHash(plainTextWithSaltBytes);
            // The digest is followed by the salt, so SHA512's 64 bytes plus a 4-byte salt give 68
            // bytes before Base64 encoding.
            var hashWithSaltBytes = new byte[hashBytes.Length + saltBytes.Length];

            for (int i = 0; i < hashBytes.Length; i++)
                hashWithSaltBytes[i] = hashBytes[i];

            for (int i = 0; i < saltBytes.Length; i++)
                hashWithSaltBytes[hashBytes.Length + i] = saltBytes[i];

            var hashValue = Convert.ToBase64String(hashWithSaltBytes);

            return hashValue;
        }

        
    }
}
