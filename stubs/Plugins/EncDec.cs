// Stand-in for the EncDec password encryption helper: AES with a key derived from the password (PBKDF2), Base64 text out.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public class EncDec
{
	const int SALT_SIZE = 16;
	const int ITERATIONS = 10000;

	static byte[] deriveKey(string password, byte[] salt)
	{
		return Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(password ?? string.Empty), salt, ITERATIONS, HashAlgorithmName.SHA256, 32);
	}

	/// <summary>Base64 of salt, IV and the AES-CBC cipher text of the UTF-8 clear text.</summary>
	public static string Encrypt(string clearText, string password)
	{
		byte[] salt = RandomNumberGenerator.GetBytes(SALT_SIZE);
		using (Aes aes = Aes.Create())
		{
			aes.Key = deriveKey(password, salt);
			aes.GenerateIV();
			byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(clearText ?? string.Empty), aes.IV, PaddingMode.PKCS7);
			using (MemoryStream ms = new MemoryStream())
			{
				ms.Write(salt, 0, salt.Length);
				ms.Write(aes.IV, 0, aes.IV.Length);
				ms.Write(cipher, 0, cipher.Length);
				return Convert.ToBase64String(ms.ToArray());
			}
		}
	}

	/// <summary>The clear text of what Encrypt gave with the same password. Text that is not Base64
	/// throws FormatException; another password almost always throws CryptographicException.</summary>
	public static string Decrypt(string cipherText, string password)
	{
		byte[] all = Convert.FromBase64String(cipherText);
		using (Aes aes = Aes.Create())
		{
			int ivSize = aes.BlockSize / 8;
			if (all.Length < SALT_SIZE + ivSize)
				throw new CryptographicException("EncDec: text too short");
			byte[] salt = new byte[SALT_SIZE];
			byte[] iv = new byte[ivSize];
			Buffer.BlockCopy(all, 0, salt, 0, SALT_SIZE);
			Buffer.BlockCopy(all, SALT_SIZE, iv, 0, ivSize);
			byte[] cipher = new byte[all.Length - SALT_SIZE - ivSize];
			Buffer.BlockCopy(all, SALT_SIZE + ivSize, cipher, 0, cipher.Length);
			aes.Key = deriveKey(password, salt);
			return Encoding.UTF8.GetString(aes.DecryptCbc(cipher, iv, PaddingMode.PKCS7));
		}
	}
}
