using System;
using System.Text;
using System.Security.Cryptography;

namespace CalvoZo.Cryptography
{
    public class MD5
    {
        public static string GetHash(string input, Encoding encoding)
        {
            MD5CryptoServiceProvider x = new MD5CryptoServiceProvider();
            byte[] bytes = encoding.GetBytes(input);
            byte[] hash = x.ComputeHash(bytes);
            // The 16-byte hash becomes a 24-character Base64 string.
            string result = Convert.ToBase64String(hash);
            return result;
        }

        public static string GetHash(string input)
        {
            // Uses the system default code page.
            return GetHash(input, Encoding.Default);
        }
    }
}
