using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace CalvoZo.Cryptography
{
	/// <summary>
	/// Provides a method of encrypting and decrypting streams using the Rijndael algorithm
	/// </summary>
	/// <version name="1.2" date="23/02/2006">
	/// Added an Iv parameter to the Encrypt and Decrypt methods.
	/// </version>
	/// <version name="1.1" date="23/02/2006">
	/// Retitled the Rijndael class to CryptoRijndael to avoid clashes in case a developer also uses the System.Security.Cryptography.Rijndael class.
	/// </version>
	/// <version name="1.0">
	/// Available methods are:
	/// Encrypt - encrypts a byte array using the rijndael algorithm.
	/// Encrypt - encrypts a string using the rijndael algorithm.
	/// Decrypt - decrypts a byte array using the rijndael algorithm.
	/// Decrypt - decrypts a string using the rijndael algorithm.
	/// </version>
	public class CryptoRijndael
	{
		/// <summary>
		/// Encrypts a byte[] and returns the encrypted data in another byte[].
		/// </summary>
		/// <param name="Data">Input parameter.  The data to encrypt.</param>
		/// <param name="Key">Input parameter.  The key to encrypt the data with.  Supports key sizes from 128 to 256 in steps of 64.</param>
		/// <param name="Iv">Input Parameter.  The Initialisation vector It needs to be the same when it is decrypted.</param>
		/// <returns>Returns an array of encrypted data as a byte[].</returns>
		public static byte [] Encrypt(byte[] Data, byte[] Key, byte[] Iv)
		{
			// Create a new instance of the RijndaelManaged
			// class.  This generates a new key and initialization 
			// vector (Iv).
			RijndaelManaged myRijndael = new RijndaelManaged();
			// PKCS7 always adds padding. With the 16-byte block, 20 bytes of data encrypt to 32,
			// and 16 bytes encrypt to 32 as well. Decrypt must use the same padding mode.
			myRijndael.Padding = PaddingMode.PKCS7;

			// Encrypt the string to an array of bytes.
			ICryptoTransform encryptor = myRijndael.CreateEncryptor(Key, Iv);

			// Create the streams used for encryption.
			MemoryStream msEncrypt = new MemoryStream();
			// Key must be 16, 24 or 32 bytes and Iv 16 bytes, or creating the transform throws.
			CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write);

			//Write all data to the crypto stream and flush it.
			csEncrypt.Write(Data, 0, Data.Length);
			// Without FlushFinalBlock the last padded block never reaches msEncrypt.
			csEncrypt.FlushFinalBlock();

			//Get encrypted array of bytes.
			return msEncrypt.ToArray();
		}

		/// <summary>
		/// Decrypts a byte[] and returns the decrypted data in another byte[].
		/// </summary>
		/// <param name="Data">An array of data to decrypt.</param>
		/// <param name="Key">The key to decrypt the data by.  Supports key sizes from 128 to 256 in steps of 64.  Needs to be exactly the same as what was used to encrypt the data.</param>
		/// <param name="Iv">Initialisation vector.  Needs to be the same as what was used to encrypt the data.</param>
		/// <returns>Returns an array of decrypted data as a byte[].</returns>
		public static byte[] Decrypt(byte[] Data, byte[] Key, byte[] Iv)
		{
			// Create a new instance of the RijndaelManaged
			// class.  This generates a new key and initialization 
			// vector (Iv).
			RijndaelManaged myRijndael = new RijndaelManaged();
			myRijndael.Padding = PaddingMode.PKCS7;
	
			// Create a decrytor to perform the stream transform.
			ICryptoTransform decryptor = myRijndael.CreateDecryptor(Key, Iv);

			MemoryStream msDecrypt = new MemoryStream(Data);
    		CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read);

			// The buffer has the ciphertext's length, and padding removal makes the plaintext
			// shorter, so it is cut to the bytes read.
			byte[] buffer = new byte[Data.Length];
			Array.Resize(ref buffer, csDecrypt.Read(buffer, 0, buffer.Length));

			return buffer;
		}

		/// <summary>
		/// Encrypts a string using the Rijndael algorithm.
		/// </summary>
		/// <param name="Data">String to be encrypted</param>
		/// <param name="Key">Key to use</param>
		/// <param name="Iv">Initialisation vector</param>
		/// <returns>Returns an encrypted array of data in a byte[].</returns>
		public static byte[] Encrypt(string Data, string Key, string Iv) 
		{
			UTF8Encoding myEncoder = new UTF8Encoding();

			// Encode the string into an array of bytes.
			byte [] plainText = myEncoder.GetBytes(Data);
			// The key and IV sizes count UTF-8 bytes, not characters. 16 ASCII characters make a
			// 128-bit key, but each non-ASCII character takes 2 to 4 bytes.
			byte [] key = myEncoder.GetBytes(Key);
			byte [] iv = myEncoder.GetBytes(Iv);

			return Encrypt(plainText, key, iv);
		}

		/// <summary>
		/// Decrypts a byte[] and returns a string.
		/// </summary>
		/// <param name="Data">An array of bytes to be decrypted.</param>
		/// <param name="Key">The key to use to decrypt the data.</param>
		/// <param name="Iv">The initialisation vector, needs to be the same as what was used to encrypt the data.</param>
		/// <returns>Returns the decrypted data as a string.</returns>
		public static string Decrypt(byte [] Data, string Key, string Iv)
		{
			UTF8Encoding myEncoder = new UTF8Encoding();

			// Encode the string into an array of bytes.
			byte [] key = myEncoder.GetBytes(Key);
			byte [] iv = myEncoder.GetBytes(Iv);

			//Decrypt the data using another array of bytes.
			string data = myEncoder.GetString(Decrypt(Data, key, iv));
			//Remove the padding, which adds extra new lines to the end of the decrypted string.
			char[] trimChars = new char[1];
			// new char[1] holds a single '\0', so Trim removes NUL characters at both ends of the
			// text.
			return data.Trim(trimChars);
		}
	}
}
