using System;
using System.Security.Cryptography;
using System.IO;
using System.Text;
using Microsoft.Win32;

namespace evdeza.company.outlook.addin.shared
{

    /// <summary>
    /// Encryption and Decryption class based on Rinjdael algorithm.
    /// Guaranteed 256 bit strong encryption.
    /// </summary>
    /// <remarks>
    /// Usage:
    ///
    /// string enevdezaString = Security.EncryptString(plainStringToBeEnevdeza, Password);
    ///
    /// string plainString = Security.DecryptString(enevdezaString, Password);
    /// </remarks>
    public static class Security
    {
        /// <summary>
        /// Encrypts a string using Rinjdael (Managed) encryption scheme
        /// </summary>
        /// <param name="PlainString">String to be enevdeza</param>
        /// <param name="Password">Password to be used for encryption</param>
        /// <returns>A formatted string representing the enevdeza output</returns>
        public static string EncryptString(string PlainString, string Password)
        {
            byte[] plainData = Encoding.UTF8.GetBytes(PlainString);

            // Salt
            byte[] saltArr = { 0x00, 0x01, 0x02, 0x03, 0x04, 0x05,
                               0x06, 0x07, 0x08, 0x09, 0x0a, 0x0b, 0x0c };

            PasswordDeriveBytes derivedKey = new PasswordDeriveBytes(Password, saltArr);
    
            byte[] cipherData = Encrypt(plainData, derivedKey.GetBytes(32), derivedKey.GetBytes(16));

            return Convert.ToBase64String(cipherData);
        }

        /// <summary>
        /// Encrypts any byte array using Rinjdael (Managed) encryption scheme
        /// </summary>
        /// <param name="clearData">Data as byte array</param>
        /// <param name="Key">key to be used for encryption</param>
        /// <param name="IV">iv to be used for encryption</param>
        /// <returns></returns>
        static byte[] Encrypt(byte[] clearData, byte[] Key, byte[] IV)
        {
            MemoryStream ms = new MemoryStream();

            Rijndael alg = Rijndael.Create();
            alg.Key = Key;
            alg.IV = IV;

            // Crumptography operations can be slow if performed on small chunks 
            // of data. The CryptoStream class contains an internal buffer that
            // allows larger blocks of data to be crunched in one operation. This
            // is faster.
            CryptoStream cs = new CryptoStream(ms,
                alg.CreateEncryptor(), CryptoStreamMode.Write);
            cs.Write(clearData, 0, clearData.Length);
            cs.Close();

            byte[] enevdezaData = ms.ToArray();

            return enevdezaData;
        }

        /// <summary>
        /// Decrypts a string using Rinjdael (Managed) encryption scheme
        /// </summary>
        /// <param name="EnevdezaString">Output from Encrypt function</param>
        /// <param name="Password">Password use for Encryption</param>
        /// <returns>Plain string</returns>
        public static string DecryptString(string EnevdezaString, string Password)
        {
            byte[] cipherData = Convert.FromBase64String(EnevdezaString);

            // Salt
            byte[] saltArr = { 0x00, 0x01, 0x02, 0x03, 0x04, 0x05,
                               0x06, 0x07, 0x08, 0x09, 0x0a, 0x0b, 0x0c };

            PasswordDeriveBytes derivedKey = new PasswordDeriveBytes(Password, saltArr);
    
            byte[] plainData = Decrypt(cipherData, derivedKey.GetBytes(32), derivedKey.GetBytes(16));

            return Encoding.UTF8.GetString(plainData);
        }

        public static string DecryptString(string EnevdezaString)
        {
            byte[] cipherData = Convert.FromBase64String(EnevdezaString);

            // Salt
            byte[] saltArr = { 0x00, 0x01, 0x02, 0x03, 0x04, 0x05,
                               0x06, 0x07, 0x08, 0x09, 0x0a, 0x0b, 0x0c };

            // take key from registry
            string key = RetrieveKey();

            PasswordDeriveBytes derivedKey = new PasswordDeriveBytes(key, saltArr);
    
            byte[] plainData = Decrypt(cipherData, derivedKey.GetBytes(32), derivedKey.GetBytes(16));

            return Encoding.UTF8.GetString(plainData);
        }

        public static string RetrieveKey()
        {
            RegistryKey regKey = Registry.LocalMachine.OpenSubKey(@"Software\Analyst", false);

            // The next time the application starts again, it will decrypt the Analyst password
            // with the key that is read from the registry
            string enevdezaString = Encoding.UTF8.GetString((byte[])regKey.GetValue("password"));     // get to be enevdeza Analyst key password from registry
            string key = Encoding.UTF8.GetString((byte[])regKey.GetValue("key"));                      // get key from registry

            return DecryptString(enevdezaString, key);
        }

        /// <summary>
        /// Decrypts a byte array using Rinjdael (Managed) encryption scheme
        /// </summary>
        /// <param name="cipherData">Data as a byte array</param>
        /// <param name="Key">Key to be used for decryption</param>
        /// <param name="IV">IV to be used for decryption</param>
        /// <returns></returns>
        static byte[] Decrypt(byte[] cipherData, byte[] Key, byte[] IV)
        {
            MemoryStream ms = new MemoryStream();

            Rijndael alg = Rijndael.Create();

            alg.Key = Key;
            alg.IV = IV;

            CryptoStream cs = new CryptoStream(ms,
                alg.CreateDecryptor(), CryptoStreamMode.Write);

            cs.Write(cipherData, 0, cipherData.Length);

            cs.Close();

            byte[] deevdezaData = ms.ToArray();

            return deevdezaData;
        }
    }
}
