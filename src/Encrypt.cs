/*
 * Encrypts strings with AES in CBC mode to Base64 and back, with key and IV bytes taken from fixed
 * ASCII constants.
 */
using System;
using System.Security.Cryptography;
using System.Text;

// 서버 전송과 로컬 저장용 AES 암호화 (AES-128-CBC, Base64)
public static class Encrypt
{
	private const string Key = "ralronex-bbtan-k";
	private const string IV = "bbtan-ralronex-v";

	private static Aes Create()
	{
		Aes aes = Aes.Create();
		aes.Key = Encoding.ASCII.GetBytes(Key);
		// Key and IV are the ASCII bytes of the constants, so their lengths set the key size and
		// the IV must be exactly one block.
		aes.IV = Encoding.ASCII.GetBytes(IV);
		return aes;
	}

	public static string AESEnc(string text)
	{
		using (Aes aes = Create())
		{
			// A null input encrypts as the empty string.
			byte[] plain = Encoding.UTF8.GetBytes(text ?? string.Empty);
			return Convert.ToBase64String(aes.EncryptCbc(plain, aes.IV));
		}
	}

	public static string AESDec(string text)
	{
		using (Aes aes = Create())
		{
			// Throws on text that is not Base64 or that fails the padding check after decryption.
			return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(text), aes.IV));
		}
	}
}
