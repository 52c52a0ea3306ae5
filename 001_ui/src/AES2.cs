using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Encrypts the strings the client keeps on the device (PlayerPrefs keys and values, the save data
/// file) with AES (256-bit key, CBC, PKCS7) and carries them as Base64. The IV is fixed, so one plain
/// string always gives the same cipher text and an encrypted PlayerPrefs key can be looked up again.
/// </summary>
public static class AES2
{
	private static readonly byte[] KEY = SHA256.HashData(Encoding.UTF8.GetBytes("AES2.local-storage.key"));
	private static readonly byte[] IV = MD5.HashData(Encoding.UTF8.GetBytes("AES2.local-storage.iv"));

	private static Aes create()
	{
		Aes aes = Aes.Create();
		aes.Mode = CipherMode.CBC;
		aes.Padding = PaddingMode.PKCS7;
		aes.Key = KEY;
		aes.IV = IV;
		return aes;
	}

	/// <summary> 暗号化(空文字は空文字のまま) </summary>
	public static string EncryptRJ256(string plain)
	{
		if (string.IsNullOrEmpty(plain)) return string.Empty;
		using (Aes aes = create())
		{
			byte[] src = Encoding.UTF8.GetBytes(plain);
			return Convert.ToBase64String(aes.EncryptCbc(src, IV, PaddingMode.PKCS7));
		}
	}

	/// <summary> 復号(空文字は空文字のまま。PlayerPrefs に無いキーは空文字で返るため) </summary>
	public static string DecryptRJ256(string cipher)
	{
		if (string.IsNullOrEmpty(cipher)) return string.Empty;
		using (Aes aes = create())
		{
			byte[] src = Convert.FromBase64String(cipher);
			return Encoding.UTF8.GetString(aes.DecryptCbc(src, IV, PaddingMode.PKCS7));
		}
	}
}
