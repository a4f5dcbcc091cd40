/*
 * Reverses the input array in place, then Triple DES-decrypts a middle slice of it with a fixed
 * key and an IV built from the running assembly's name.
 */
using System;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace Protection
{
	internal sealed class ResourceDecryptor
	{
		private static byte[] Decrypt(byte[] b)
		{
			Array.Reverse(b);
			// Skips 49 leading bytes and leaves out 40 trailing ones. For a 200-byte input, 111
			// bytes are decrypted.
			return CreateDecryptor().TransformFinalBlock(b, 49, b.Length - 89);
		}
		private static ICryptoTransform CreateDecryptor()
		{
			TripleDESCryptoServiceProvider b = new TripleDESCryptoServiceProvider();
			byte[] d = new byte[]{ 1, 2, 3, 4, 5, 6,
				7, 8, 9, 10, 11, 12,
				13, 14, 15, 16 };
			byte[] i = Encoding.UTF8.GetBytes(Assembly.GetExecutingAssembly().ToString().ToLower());
			Array.Reverse(i);
			return b.CreateDecryptor(d, i);
		}
	}
}
