/*
 * Stores strings in a private SharedPreferences file, each value encrypted with Rijndael in CBC
 * mode and saved as Base64. The key comes from the cryptKey string through PasswordDeriveBytes,
 * and the IV bytes come from XF.K(14400). PutValue encrypts on the way in and GetString decrypts
 * on the way out. Encrypt and Decrypt are also public statics, and they only round-trip when given
 * the same key string.
 */
using Android.Content;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace A
{
	internal class SecurePreferences
	{
		private const string DefaultCryptKey = "CRYPT_KEY_PLACEHOLDER";

		private const int KeySize = 256;

		private ISharedPreferences preferences;

		private string cryptKey;

		public SecurePreferences(Context context, string fileName, string cryptKey)
		{
			this.cryptKey = cryptKey;
			this.preferences = context.GetSharedPreferences(fileName, FileCreationMode.Private);
		}

		private static byte[] secretBytes = Encoding.ASCII.GetBytes(XF.K(14433));

		public string GetString(string key)
		{
			// A missing key and an empty stored value both return string.Empty without decrypting.
			string @string = this.preferences.GetString(key, "");
			if (!string.IsNullOrEmpty(@string))
			{
				return SecurePreferences.Decrypt(@string, this.cryptKey);
			}
			return string.Empty;
		}

		public void PutValue(string key, string value)
		{
			// Passing null deletes the entry instead of storing an encrypted null. Commit writes
			// synchronously.
			if (value == null)
			{
				bool flag = this.preferences.Edit().Remove(key).Commit();
			}
			else
			{
				this.preferences.Edit().PutString(key, SecurePreferences.Encrypt(value, this.cryptKey)).Commit();
			}
		}

		public static string Encrypt(string src, string key)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(XF.K(14400));
			byte[] bytes2 = Encoding.UTF8.GetBytes(src);
			// With a null salt, the same key string always produces the same 32 bytes (a 256-bit
			// key), which lets Decrypt rebuild the key that Encrypt used.
			byte[] bytes3 = new PasswordDeriveBytes(key, null).GetBytes(32);
			RijndaelManaged rijndaelManaged = new RijndaelManaged();
			rijndaelManaged.Mode = CipherMode.CBC;
			// The IV must match Rijndael's block size, which defaults to 128 bits (16 bytes), or
			// the library rejects it here.
			ICryptoTransform transform = rijndaelManaged.CreateEncryptor(bytes3, bytes);
			MemoryStream memoryStream = new MemoryStream();
			CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
			cryptoStream.Write(bytes2, 0, bytes2.Length);
			// FlushFinalBlock writes the padded last block. Reading the stream before this call
			// would drop it.
			cryptoStream.FlushFinalBlock();
			byte[] inArray = memoryStream.ToArray();
			memoryStream.Close();
			cryptoStream.Close();
			return Convert.ToBase64String(inArray);
		}

		public static string Decrypt(string src, string key)
		{
			byte[] bytes = Encoding.ASCII.GetBytes(XF.K(14400));
			byte[] array = Convert.FromBase64String(src);
			byte[] bytes2 = new PasswordDeriveBytes(key, null).GetBytes(32);
			RijndaelManaged rijndaelManaged = new RijndaelManaged();
			rijndaelManaged.Mode = CipherMode.CBC;
			ICryptoTransform transform = rijndaelManaged.CreateDecryptor(bytes2, bytes);
			MemoryStream memoryStream = new MemoryStream(array);
			CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Read);
			// Plaintext is never longer than its ciphertext, so a buffer of array.Length bytes is
			// large enough. count then trims the unused tail.
			byte[] array2 = new byte[array.Length];
			int count = cryptoStream.Read(array2, 0, array2.Length);
			memoryStream.Close();
			cryptoStream.Close();
			return Encoding.UTF8.GetString(array2, 0, count);
		}
	}
}
