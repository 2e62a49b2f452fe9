using System;
using System.Security.Cryptography;
using System.Text;

namespace Tools
{
	/// <summary>
	/// AES (CBC, PKCS7) on strings: the key (16, 24 or 32 bytes) and the IV (16 bytes) are given in
	/// base64; the encrypted text is base64 of the cipher bytes of the UTF-8 text.
	/// </summary>
	public static class StringEncryptionExtensions
	{
		#region public methods

		public static string Encrypt(this string text, string keyBase64, string ivBase64)
		{
			using Aes aes = CreateAes(keyBase64, ivBase64);
			using ICryptoTransform encryptor = aes.CreateEncryptor();
			byte[] bytes = Encoding.UTF8.GetBytes(text);
			return Convert.ToBase64String(encryptor.TransformFinalBlock(bytes, 0, bytes.Length));
		}

		/// <summary>
		/// Throws a FormatException or a CryptographicException when the text was not encrypted
		/// with this key and IV.
		/// </summary>
		public static string Decrypt(this string encryptedBase64, string keyBase64, string ivBase64)
		{
			using Aes aes = CreateAes(keyBase64, ivBase64);
			using ICryptoTransform decryptor = aes.CreateDecryptor();
			byte[] bytes = Convert.FromBase64String(encryptedBase64);
			return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(bytes, 0, bytes.Length));
		}

		#endregion
		#region private methods

		private static Aes CreateAes(string keyBase64, string ivBase64)
		{
			Aes aes = Aes.Create();
			aes.Mode = CipherMode.CBC;
			aes.Padding = PaddingMode.PKCS7;
			aes.Key = Convert.FromBase64String(keyBase64);
			aes.IV = Convert.FromBase64String(ivBase64);
			return aes;
		}

		#endregion
	}
}
