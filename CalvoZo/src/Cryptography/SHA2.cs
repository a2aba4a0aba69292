using System;
using System.Security.Cryptography;
using System.Text;

namespace CalvoZo.Cryptography
{
    /// <summary>
    /// Abstracts hashing functionality using SHA-2 hashing.
    /// </summary>
    public class SHA2
    {
        /// <summary>
        /// Hashes the input string using SHA-2 hashing. Uses the specified encoding.
        /// </summary>
        /// <param name="input">The string to hash.</param>
        /// <param name="encoding">The encoding used to convert the string to bytes.</param>
        /// <returns>The hashed string.</returns>
        public static string GetHash(string input, Encoding encoding)
        {
            // The instance is never disposed. The output is 48 bytes, which Base64 renders as 64
            // characters.
            System.Security.Cryptography.SHA384 cryptoInstance =
                System.Security.Cryptography.SHA384.Create();
            // Encoding.Default is the machine's ANSI code page, so the same text can hash
            // differently on differently configured machines.
            byte[] encodedInput = (encoding ?? System.Text.Encoding.Default).GetBytes(input);
            byte[] hashedOutput = cryptoInstance.ComputeHash(encodedInput);

            return Convert.ToBase64String(hashedOutput);
        }

        /// <summary>
        /// Hashes the input string using SHA-2 hashing. Uses the default encoding.
        /// </summary>
        /// <param name="input">The string to hash.</param>
        /// <returns>The hashed string.</returns>
        public static string GetHash(string input)
        {
            return GetHash(input, Encoding.Default);
        }
    }
}
