/*
 * Hashes a password as SHA-256 over its UTF-8 bytes and checks a stored hash against a password or
 * another hash, element by element.
 */
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace MeldaRo.ProjectConfiguration
{
    public static class Encryption
    {
        public static byte[] GetHash(string password)
        {
            var passwordBytes = Encoding.UTF8.GetBytes(password);
            var sha256 = SHA256.Create();
            return sha256.ComputeHash(passwordBytes);
        }

        public static bool IsPasswordCorrect(IEnumerable<byte> passwordHash, string password)
        {
            // Recomputes the hash and compares it byte sequence to byte sequence; a null password
            // makes GetBytes throw ArgumentNullException.
            return passwordHash.SequenceEqual(GetHash(password));
        }

        public static bool IsPasswordCorrect(IEnumerable<byte> passwordHash1, IEnumerable<byte> passwordHash2)
        {
            return passwordHash1.SequenceEqual(passwordHash2);
        }
    }
}
