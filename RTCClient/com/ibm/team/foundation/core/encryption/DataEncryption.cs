using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace com.ibm.team.foundation.core.encryption
{
    /// <summary>
    /// Encrypts the secrets kept in the user's preference files (saved passwords) with the data protection
    /// of the current user (DPAPI). Secrets saved before with Rijndael, under a key derived from the user and
    /// the machine, are still read.
    /// </summary>
    public static class DataEncryption
    {
        private static readonly byte[] SALT = Encoding.UTF8.GetBytes("com.ibm.team.foundation.core.encryption");

        public static string EncryptRijndael(string plainText)
        {
            if (plainText == null)
            {
                return null;
            }
            return Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(plainText), SALT, DataProtectionScope.CurrentUser));
        }

        /// <exception cref="FormatException">when the text was not written by EncryptRijndael for this user</exception>
        public static string DecryptRijndael(string cipherText)
        {
            if (cipherText == null)
            {
                return null;
            }
            try
            {
                try
                {
                    return Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(cipherText), SALT, DataProtectionScope.CurrentUser));
                }
                catch (CryptographicException)
                {
                    // saved before with Rijndael
                }
                using (Rijndael rijndael = CreateRijndael())
                using (MemoryStream stream = new MemoryStream(Convert.FromBase64String(cipherText)))
                using (CryptoStream crypto = new CryptoStream(stream, rijndael.CreateDecryptor(), CryptoStreamMode.Read))
                using (StreamReader reader = new StreamReader(crypto, Encoding.UTF8))
                {
                    return reader.ReadToEnd();
                }
            }
            catch (CryptographicException e)
            {
                throw new FormatException(e.Message, e);
            }
        }

        private static Rijndael CreateRijndael()
        {
            Rfc2898DeriveBytes key = new Rfc2898DeriveBytes(Environment.UserName + "@" + Environment.MachineName, SALT, 1000);
            Rijndael rijndael = Rijndael.Create();
            rijndael.Key = key.GetBytes(32);
            rijndael.IV = key.GetBytes(16);
            return rijndael;
        }
    }
}
