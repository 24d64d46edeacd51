using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using StringDecoding;
using SecureResources;

namespace SecureStrings {
	internal class CipherHelper 
	{
		public static string InitializationVector = StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(6908), 61792);

		internal static string DecodeRepeatedly(string input, int num_of_rounds)
		{
			string result = input;
			for (int i = 0; i < num_of_rounds; i++)
			{
				// Each round must yield valid Base64 text or FromBase64String throws
				// FormatException; zero or negative rounds return the input unchanged.
				byte[] bytes = Convert.FromBase64String(result);
				result = Encoding.UTF8.GetString(bytes);
			}
			return result;
		}

		internal static List<string> BuildStringList()
		{
			List<string> list = new List<string>();
			list.Add(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(6708), 61254));
			list.Add(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(6758), 60754));
			list.Add(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(6808), 63686));
			list.Add(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(6858), 62706));
			return list;
		}

		internal string DecryptText(string cipherText, string passPhrase)
		{
			try
			{
				// The IV is the UTF-8 bytes of the decoded string; CreateDecryptor needs 16 of
				// them for the default 128-bit block.
				byte[] bytes = Encoding.UTF8.GetBytes(InitializationVector);
				byte[] array = Convert.FromBase64String(cipherText);
				byte[] bytes2 = Encoding.UTF8.GetBytes(passPhrase);
				Rfc2898DeriveBytes rfc2898DeriveBytes = new Rfc2898DeriveBytes(passPhrase, bytes2);
				// Requesting 32 bytes gives a 256-bit key for the decryptor.
				byte[] bytes3 = rfc2898DeriveBytes.GetBytes(32);
				ICryptoTransform cryptoTransform = new RijndaelManaged
				{
					Mode = CipherMode.CBC
				}.CreateDecryptor(bytes3, bytes);
				MemoryStream memoryStream = new MemoryStream(array);
				CryptoStream cryptoStream = new CryptoStream(memoryStream, cryptoTransform, CryptoStreamMode.Read);
				// CBC plaintext is never longer than its ciphertext, so this buffer is large
				// enough; only the num bytes read are turned into text.
				byte[] array2 = new byte[array.Length];
				int num = cryptoStream.Read(array2, 0, array2.Length);
				memoryStream.Close();
				cryptoStream.Close();
				return Encoding.UTF8.GetString(array2, 0, num);
			}
			catch
			{
				throw;
			}
		}
	}
}
