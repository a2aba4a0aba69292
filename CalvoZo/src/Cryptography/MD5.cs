/*
 * Hashes a string with MD5 and returns the 16-byte digest as Base64 text; the one-argument form
 * encodes the string with Encoding.Default.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace CalvoZo.Cryptography
{
    public class MD5
    {
        public static string GetHash(string input, Encoding encoding)
        {
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            byte[] bytes = encoding.GetBytes(input);
            byte[] hash = md5.ComputeHash(bytes);
            return Convert.ToBase64String(hash);
        }

        public static string GetHash(string input)
        {
            return GetHash(input, Encoding.Default);
        }
    }
}
