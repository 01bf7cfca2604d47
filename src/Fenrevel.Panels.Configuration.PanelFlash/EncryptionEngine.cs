/*
 * Derives one AES-256 key from a password with PBKDF2-SHA256, then uses it for CBC encryption and
 * decryption with PKCS7 padding, with the caller passing the IV on each call. Encrypt and Decrypt
 * return null instead of throwing when the transform fails, so callers must check. Static helpers
 * give random bytes and SHA-256 digests.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Fenrevel.Panels.Configuration.PanelFlash;

public sealed class EncryptionEngine {
	private const int Pbkdf2Iterations = 1000;
	private const int EncryptionKeySize = 32;
	private const int EncryptionBlockSize = 16;

	private readonly byte[] _key;

	public EncryptionEngine(string password) {
		// The salt is the UTF-8 bytes of the password itself, so the same password always derives
		// the same key.
		using var key = new Rfc2898DeriveBytes(password, Encoding.UTF8.GetBytes(password), Pbkdf2Iterations, HashAlgorithmName.SHA256);

		// 32 bytes selects AES-256.
		_key = key.GetBytes(EncryptionKeySize);
	}

	public byte[]? Encrypt(byte[] input, byte[] iv) {
		using Aes aes = Aes.Create();

		aes.Key = _key;
		aes.IV = iv;
		aes.Mode = CipherMode.CBC;
		aes.Padding = PaddingMode.PKCS7;

		using ICryptoTransform encryptor = aes.CreateEncryptor(aes.Key, aes.IV);
		using MemoryStream ms = new();

		try {
			using (CryptoStream xs = new(ms, encryptor, CryptoStreamMode.Write)) {
				xs.Write(input, 0, input.Length);
				xs.FlushFinalBlock();
			}

			return ms.ToArray();
		} catch {
			return null;
		}
	}

	public byte[]? Decrypt(byte[] input2, byte[] iv) {
		// make a defensive copy of the original array, so the original is not modified
		byte[] input = new byte[input2.Length];

		Array.Copy(input2, input, input2.Length);

		using Aes aes = Aes.Create();

		// PKCS7 always adds padding, so valid ciphertext is a nonzero multiple of 16 bytes; a
		// 20-byte input is rejected here.
		if (input.Length < EncryptionBlockSize || input.Length % EncryptionBlockSize != 0) {
			return null;
		}

		aes.Key = _key;
		aes.IV = iv;
		aes.Mode = CipherMode.CBC;
		aes.Padding = PaddingMode.PKCS7;

		using ICryptoTransform decryptor = aes.CreateDecryptor(aes.Key, aes.IV);
		using MemoryStream ms = new(input, 0, input.Length);
		using CryptoStream xs = new(ms, decryptor, CryptoStreamMode.Read);

		try {
			// Read may return fewer bytes than requested; the data has ended only when it returns 0
			int len = 0;
			int len_all = 0;
			while (true) {
				len = xs.Read(input, len_all, input.Length - len_all);
				len_all += len;
				if (len == 0) {
					break;
				}
			}

			// With padding removed, len_all is 1 to 16 bytes shorter than the ciphertext.
			byte[] retBuffer = new byte[len_all];
			Buffer.BlockCopy(ms.ToArray(), 0, retBuffer, 0, len_all);

			return retBuffer;
		} catch {
			return null;
		}
	}

	public static byte[] RandomBytes(int size) {
		return RandomNumberGenerator.GetBytes(size);
	}

	public static byte[] CreateHash(byte[] sequence) {
		return SHA256.HashData(sequence);
	}
}
