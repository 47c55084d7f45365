/*
 * Encrypts values with Rijndael under a Key and IV derived from a passphrase, serializing them
 * with BinaryFormatter first. The Simple methods add Base64 so the result fits in a string, and
 * the stream methods wrap a caller's stream under the same Key and IV. Key and IV are fixed per
 * instance, so the same value always encrypts to the same bytes.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace _veltavo.org.util
{
	[Serializable] 
	public class Cypher
	{
		SHA1 sha = SHA1.Create();
		MD5 md5 = System.Security.Cryptography.MD5.Create();
		Encoding unicode = Encoding.Unicode;
		RijndaelManaged RMCrypto = new RijndaelManaged();
		// Decrypt reads back strings alone, the one type its callers store; any other type is refused.
		BinaryFormatter binaryFormatter = new BinaryFormatter() { Binder = new StringBinder() };
		byte[] Key = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
		byte[] IV = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
		
		public Cypher(string key)
		{
			byte[] data = unicode.GetBytes(key);
			// Order matters here. SHA hashes the passphrase's UTF-16 bytes between the Key and IV
			// as first initialized, and bytes 1 to 16 of its 20-byte result become the Key. MD5
			// then runs with this new Key, and its 16 bytes become the IV.
			Array.Copy(SHA(data), 1, Key, 0, 16);
			IV = MD5(data);
		}

		public byte[] SHA(byte[] data)
		{
            MemoryStream ms = new MemoryStream();
			ms.Write(Key,0,Key.Length);
			ms.Write(data,0,data.Length);
			ms.Write(IV,0,IV.Length);
			ms.Seek(0, SeekOrigin.Begin);
			return sha.ComputeHash(ms);
		}
        public byte[] MD5(byte[] data)
        {
			MemoryStream ms = new MemoryStream();
			ms.Write(Key,0,Key.Length);
			ms.Write(data,0,data.Length);
			ms.Write(IV,0,IV.Length);
			ms.Seek(0, SeekOrigin.Begin);
			return md5.ComputeHash(ms);
        }
		public string SimpleEncrypt(string text)
		{
			return ToBase64(Encrypt(text));
		}
		public string SimpleDecrypt(string crypto)
		{
			return (string)Decrypt(FromBase64(crypto));
		}
		private string ToBase64(byte[] b)
		{
			return Convert.ToBase64String(b);
		}
		private byte[] FromBase64(string text)
		{
			return Convert.FromBase64String(text);
		}
		/// <summary>
		/// The caller owns the returned stream and must close or flush it so the final block is
		/// written.
		/// </summary>
		public CryptoStream CreateEncryptStream(Stream st)
		{
			return new CryptoStream(st, RMCrypto.CreateEncryptor(Key,IV), CryptoStreamMode.Write);
		}
		public CryptoStream GreateDecryptStream(Stream st)
		{
			return new CryptoStream(st, RMCrypto.CreateDecryptor(Key,IV), CryptoStreamMode.Read);
		}

		public byte[] Encrypt(object obj)
		{
			Stream memoryStream = new MemoryStream();
			CryptoStream cryptoStream = new CryptoStream(memoryStream, RMCrypto.CreateEncryptor(Key,IV), CryptoStreamMode.Write);
			binaryFormatter.Serialize(cryptoStream, obj);
			// FlushFinalBlock pads and writes the last block; without it the output would lack
			// that block and could not be decrypted.
			cryptoStream.FlushFinalBlock();
			memoryStream.Seek(0, SeekOrigin.Begin);

			byte[] serializedData = new byte[memoryStream.Length];
			memoryStream.Read(serializedData, 0, (int)memoryStream.Length);
			return serializedData;
		}		
		
		public object Decrypt(byte[] data)
		{
			Stream memoryStream = new MemoryStream(data);
			CryptoStream cryptoStream = new CryptoStream(memoryStream, RMCrypto.CreateDecryptor(Key,IV), CryptoStreamMode.Read);
			return binaryFormatter.Deserialize(cryptoStream);
		}

		class StringBinder : SerializationBinder
		{
			/// <summary>
			/// Only the type name is compared; the assembly name is ignored.
			/// </summary>
			public override Type BindToType(string assemblyName, string typeName)
			{
				if (typeName == typeof(string).FullName)
					return typeof(string);
				throw new SerializationException("Cypher cannot read type " + typeName);
			}
		}
	}
}
