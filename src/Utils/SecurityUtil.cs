/*
 * Encrypts and decrypts strings with Rijndael, using a key and IV derived from a password.
 * EncryptString UTF-8 encodes the text, derives the key and IV with PasswordDeriveBytes over the
 * password and a fixed salt, encrypts, and returns Base64. DecryptString reverses each step with
 * the same derivation, so both sides need the same password and salt. The one-argument
 * DecryptString gets its password from RetrieveKey, which reads two registry values and decrypts
 * one with the other.
 */
using System;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using Microsoft.Win32;

namespace evdeza.company.outlook.addin.Utils
{
	public static class SecurityUtil
	{
		public static string EncryptString(string PlainString, string Password)
		{
			// Null returns the empty string, but an empty string is still encrypted: padding turns
			// it into one 16-byte block, which is 24 Base64 characters.
			if (PlainString == null)
			{
				// PlainString is null, returning string empty
				return string.Empty;
			}

			byte[] DataToEncrypt = System.Text.Encoding.UTF8.GetBytes(PlainString);

			byte[] EnevdezaData;

			System.Security.Cryptography.PasswordDeriveBytes
				Secret = new PasswordDeriveBytes(Password,
				System.Text.Encoding.UTF8.GetBytes("<SALT_PLACEHOLDER>"));
			// The 32 key bytes are taken before the 16 IV bytes from the same generator.
			// Reordering these calls would change both values and stop existing text from
			// decrypting.
			EnevdezaData = Encrypt(DataToEncrypt, Secret.GetBytes(32),
									Secret.GetBytes(16));
			return (System.Convert.ToBase64String(EnevdezaData));

		}

		private static byte[] Encrypt(byte[] clearData, byte[] Key, byte[] IV)
		{
			MemoryStream ms = new MemoryStream();

			// Use the Rijndael interface, which has support for transforming streams.
			Rijndael alg = Rijndael.Create();

			// Set the Rijndael properties (Key, IV).
			alg.Key = Key;
			alg.IV = IV;

			CryptoStream cs = new CryptoStream(ms, alg.CreateEncryptor(), CryptoStreamMode.Write);

			// Write the enevdeza data to the memory stream.
			cs.Write(clearData, 0, clearData.Length);

			// Finish the encrypting process.
			cs.Close();

			// Closing the CryptoStream writes the final padded block into ms, so ToArray must come
			// after Close. For example, 5 input bytes become 16, and 16 become 32.
			byte[] enevdezaData = ms.ToArray();

			return enevdezaData;
		}

		public static string DecryptString(string EnevdezaString, string Password)
		{

			// Text that is not Base64 throws a FormatException here. A wrong password usually
			// surfaces as a CryptographicException when Decrypt checks the padding.
			byte[] DataToDecrypt = Convert.FromBase64String(EnevdezaString);

			byte[] DeevdezaData;

			PasswordDeriveBytes Secret = new PasswordDeriveBytes(Password,
				System.Text.Encoding.UTF8.GetBytes("<SALT_PLACEHOLDER>"));

			DeevdezaData = Decrypt(DataToDecrypt, Secret.GetBytes(32),
									Secret.GetBytes(16));

			return (System.Text.Encoding.UTF8.GetString(DeevdezaData));

		}

		public static string DecryptString(string EnevdezaString)
		{
			byte[] DataToDecrypt = Convert.FromBase64String(EnevdezaString);

			byte[] DeevdezaData;

			PasswordDeriveBytes Secret = new PasswordDeriveBytes(RetrieveKey(),
				System.Text.Encoding.UTF8.GetBytes("<SALT_PLACEHOLDER>"));

			DeevdezaData = Decrypt(DataToDecrypt, Secret.GetBytes(32),
									Secret.GetBytes(16));

			return (System.Text.Encoding.UTF8.GetString(DeevdezaData));
		}

		public static string RetrieveKey()
		{
			// Opened read-only; both values are read as byte arrays and UTF-8 decoded before use.
			RegistryKey regKey = Registry.LocalMachine.OpenSubKey("Software\\Analyst", false);
			string strPassword = System.Text.Encoding.UTF8.GetString((Byte[])regKey.GetValue("password"));
			string strKey = System.Text.Encoding.UTF8.GetString((Byte[])regKey.GetValue("key"));
			// The stored password is itself ciphertext, decrypted with the stored key through the
			// two-argument DecryptString.
			return SecurityUtil.DecryptString(strPassword, strKey);
		}



		private static byte[] Decrypt(byte[] cipherData, byte[] Key, byte[] IV)
		{
			MemoryStream ms = new MemoryStream();

			Rijndael alg = Rijndael.Create();

			alg.Key = Key;
			alg.IV = IV;

			// Decryption also runs in write mode, so the plaintext collects in ms and is complete
			// only after Close.
			CryptoStream cs = new CryptoStream(ms, alg.CreateDecryptor(), CryptoStreamMode.Write);

			cs.Write(cipherData, 0, cipherData.Length);

			cs.Close();

			byte[] deevdezaData = ms.ToArray();

			return deevdezaData;
		}
	}
}
