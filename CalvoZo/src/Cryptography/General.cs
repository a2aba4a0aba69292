/*
 * Runs a byte array through an ICryptoTransform that the caller supplies and returns the result as
 * a new array, so whether it encrypts or decrypts depends only on that transform. WriteData pushes
 * the input into a writing CryptoStream over a memory stream. ReadData pulls the output from a
 * reading CryptoStream over the input.
 */
using System.IO;
using System.Security.Cryptography;

namespace CalvoZo.Cryptography
{
	/// <summary>
	/// Zusammenfassung für General.
	/// </summary>
	public class General
	{
		public static byte[] WriteData(byte[] Data, ICryptoTransform Transform)
		{
			MemoryStream inStream = new MemoryStream(Data);

			MemoryStream outStream=new MemoryStream();
			outStream.SetLength(0);
			byte[] buffer=new byte[100];

			long bytesProcessed=0;
			long length=inStream.Length;
			int bytesInCurrentBlock;
			DESCryptoServiceProvider DES=new DESCryptoServiceProvider();

    		CryptoStream cryptoStream=new CryptoStream(outStream,Transform,CryptoStreamMode.Write);

			// Input is fed in chunks of up to 100 bytes, so for 250 bytes the reads return 100,
			// 100 and then 50.
			while(bytesProcessed<length)
			{
				bytesInCurrentBlock=inStream.Read(buffer,0,buffer.Length);              
				cryptoStream.Write(buffer,0,bytesInCurrentBlock);
				bytesProcessed=bytesProcessed+bytesInCurrentBlock;                   
			}

			// The final padded block is written only here, so outStream must not be read before
			// this call.
			cryptoStream.FlushFinalBlock();

			byte[] output = new byte[outStream.Length];
			outStream.Position = 0;
			outStream.Read(output, 0, (int)outStream.Length);
			
			cryptoStream.Close();
			outStream.Close();
			inStream.Close();

			return output;
		}

		public static byte[] ReadData(byte[] Data, ICryptoTransform Transform)
		{
			MemoryStream inStream = new MemoryStream(Data);

			MemoryStream outStream=new MemoryStream();
			outStream.SetLength(0);
			byte[] buffer=new byte[Data.Length];

			long bytesProcessed=0;
			long length=inStream.Length;
			int bytesInCurrentBlock;
			DESCryptoServiceProvider DES=new DESCryptoServiceProvider();

			CryptoStream cryptoStream=new CryptoStream(inStream, Transform, CryptoStreamMode.Read);

			while(bytesProcessed<length)
			{
				bytesInCurrentBlock=cryptoStream.Read(buffer,0,buffer.Length);              
				// Once padding is removed the output can be shorter than the input, so
				// bytesProcessed may never reach length and a zero read has to end the loop. For
				// example, 32 input bytes that yield 20 bytes stop here on the read after the
				// twentieth byte.
				if(bytesInCurrentBlock == 0)
					break;
				outStream.Write(buffer,0,bytesInCurrentBlock);
				bytesProcessed=bytesProcessed+bytesInCurrentBlock;                   
			}

			byte[] output = new byte[outStream.Length];
			outStream.Position = 0;
			outStream.Read(output, 0, (int)outStream.Length);
			
			cryptoStream.Close();
			outStream.Close();
			inStream.Close();

			return output;
		}
	}
}
