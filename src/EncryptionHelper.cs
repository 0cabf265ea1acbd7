using System;
using System.Security.Cryptography;
using System.Text;

namespace Encryption {

	/// <summary>
	/// AES-GCM under a key derived from the passcode with PBKDF2. The text is stored as base64 of
	/// the salt, the nonce, the tag and the cipher text, so text made with another passcode, or
	/// damaged or empty text, fails to decrypt and throws.
	/// </summary>
	public static class EncryptionHelper {
		private const int SaltSize = 16, NonceSize = 12, TagSize = 16, KeySize = 32, Iterations = 10000;
		private const int HeaderSize = SaltSize + NonceSize + TagSize;

		public static string Encrypt (string text, string passCode) {
			byte[] plain = Encoding.UTF8.GetBytes (text);
			byte[] data = new byte[HeaderSize + plain.Length];
			RandomNumberGenerator.Fill (data.AsSpan (0, SaltSize + NonceSize));
			using (AesGcm aes = new AesGcm (Key (passCode, data), TagSize)) {
				aes.Encrypt (data.AsSpan (SaltSize, NonceSize), plain, data.AsSpan (HeaderSize), data.AsSpan (SaltSize + NonceSize, TagSize));
			}
			return Convert.ToBase64String (data);
		}

		public static string Decrypt (string text, string passCode) {
			byte[] data = Convert.FromBase64String (text);
			byte[] plain = new byte[data.Length - HeaderSize];
			using (AesGcm aes = new AesGcm (Key (passCode, data), TagSize)) {
				aes.Decrypt (data.AsSpan (SaltSize, NonceSize), data.AsSpan (HeaderSize), data.AsSpan (SaltSize + NonceSize, TagSize), plain);
			}
			return Encoding.UTF8.GetString (plain);
		}

		private static byte[] Key (string passCode, byte[] data) {
			return Rfc2898DeriveBytes.Pbkdf2 (passCode, data.AsSpan (0, SaltSize), Iterations, HashAlgorithmName.SHA256, KeySize);
		}
	}
}
