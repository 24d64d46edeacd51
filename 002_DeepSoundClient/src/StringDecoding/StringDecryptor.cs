using System.IO;
using System.Reflection;
using SecureResources;

namespace StringDecoding {
	internal sealed class StringDecryptor
	{
		private sealed class EmbeddedResourceReader
		{
			private static readonly ResourceNameProvider resourceNameProvider;

			public static readonly EmbeddedResourceReader Instance;

			private byte[] keyBytes;

			/// <summary>
			/// The name provider must be assigned before Instance is built, since the constructor
			/// calls it.
			/// </summary>
			static EmbeddedResourceReader()
			{
				resourceNameProvider = BuildDecodedString;
				Instance = new EmbeddedResourceReader();		
			}

			private EmbeddedResourceReader()
			{
				Assembly executingAssembly = Assembly.GetExecutingAssembly();
				Stream manifestResourceStream = executingAssembly.GetManifestResourceStream(resourceNameProvider());
				if (manifestResourceStream != null)
				{
					// Only the first 16 bytes are used; if the resource is absent keyBytes stays
					// null and decoding throws.
					keyBytes = new byte[16];
					manifestResourceStream.Read(keyBytes, 0, keyBytes.Length);
				}
			}

			public string DecodeWithResourceKey(string text, int key)
			{
				char[] array = text.ToCharArray();
				for (int j = array.Length - 1; j >= 0; j--)
				{
					// Every character gets the same mask: for key 61792 (0xF160), key & 15 is 0,
					// so keyBytes[0] | 61792 is used. XOR again with it restores the text.
					array[j] ^= (char)(keyBytes[key & 15] | key);
				}
				return new string(array);
			}
		}

		private delegate string ResourceNameProvider();

		public static string Decrypt(string text, int key)
		{
			return EmbeddedResourceReader.Instance.DecodeWithResourceKey(text, key);
		}

		public static string BuildDecodedString()
		{
			char[] array = ResourceDecoder.ReadUnicodeString(6944).ToCharArray();
			for (int i = array.Length - 1; i >= 0; i--)
			{
				array[i] ^= (char)158;
			}
			return new string(array);
		}
	}
}
