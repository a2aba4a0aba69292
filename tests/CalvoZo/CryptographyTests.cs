/*
 * Round-trips bytes and text through CryptoRijndael with a 16-byte key and IV, and pins the MD5
 * and SHA2 hash strings of one word hashed in two encodings.
 */
using System.Text;
using CalvoZo.Cryptography;
using Xunit;

namespace PCDViewer.Tests.CalvoZo
{
    public class CryptographyTests
    {
        [Fact]
        public void RijndaelRoundTripGivesTheOriginalBack()
        {
            byte[] key = Encoding.UTF8.GetBytes("0123456789abcdef"), iv = Encoding.UTF8.GetBytes("fedcba9876543210");
            byte[] data = { 1, 2, 3, 0, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20 };
            byte[] cipher = CryptoRijndael.Encrypt(data, key, iv);
            // Twenty input bytes must come back as 32 bytes of cipher, that is two 16-byte blocks.
            Assert.Equal(32, cipher.Length);
            Assert.Equal(data, CryptoRijndael.Decrypt(cipher, key, iv));

            byte[] text = CryptoRijndael.Encrypt("Grüße aus Köln", "0123456789abcdef", "fedcba9876543210");
            Assert.Equal("Grüße aus Köln", CryptoRijndael.Decrypt(text, "0123456789abcdef", "fedcba9876543210"));
        }

        [Fact]
        public void HashesOfAKnownInputFollowTheEncoding()
        {
            // The same word gives different hashes under UTF-8 and UTF-16, so the encoding
            // argument decides the bytes that are hashed.
            Assert.Equal("ScX2dbSQN7YES4A6ydGm1w==", MD5.GetHash("Grüße", Encoding.UTF8));
            Assert.Equal("2GNOPhkWe9vpkPlprRnGXw==", MD5.GetHash("Grüße", Encoding.Unicode));
            // The 64 Base64 characters stand for a 48-byte digest.
            Assert.Equal("C6DLlRdF/OlbA4KZ0qjGQjNIlGKtKU5I7bjeNkbu/iFfZ9NJ4zJenU84O1GcgCZu", SHA2.GetHash("Grüße", Encoding.UTF8));
            Assert.Equal("7cfHRLS3GpEX4Ma9ixQ+ks07w4EwmW0dKxAIWEP/SOUmCUSddLy5Th0FYO02qTAH", SHA2.GetHash("Grüße", Encoding.Unicode));
        }
    }
}
