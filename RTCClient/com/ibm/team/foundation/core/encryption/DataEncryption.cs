/*
 * Turns a string into Base64 text of its UTF-8 bytes encrypted with Rijndael, and back again. Both
 * directions build a fresh Rijndael through CreateRijndael, whose key and IV come from the current
 * user name and machine name. Text encrypted by one user on one machine therefore decrypts only
 * for that same pair. Null passes through both methods as null.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace com.ibm.team.foundation.core.encryption
{
    /// <summary>
    /// Encrypts the secrets kept in the user's preference files (saved passwords) with Rijndael,
    /// under a key derived from the user and the machine.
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
            using (Rijndael rijndael = CreateRijndael())
            using (MemoryStream stream = new MemoryStream())
            {
                // The CryptoStream must be disposed before ToArray is read, because closing it
                // writes the final padded block into the memory stream.
                using (CryptoStream crypto = new CryptoStream(stream, rijndael.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(plainText);
                    crypto.Write(bytes, 0, bytes.Length);
                }
                return Convert.ToBase64String(stream.ToArray());
            }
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
                // A padding failure under this key reaches callers as FormatException, the same
                // type Convert.FromBase64String throws for malformed Base64 input.
                throw new FormatException(e.Message, e);
            }
        }

        private static Rijndael CreateRijndael()
        {
            Rfc2898DeriveBytes key = new Rfc2898DeriveBytes(Environment.UserName + "@" + Environment.MachineName, SALT, 1000);
            Rijndael rijndael = Rijndael.Create();
            // Successive GetBytes calls continue the same derived stream, so the 16 IV bytes
            // follow the 32 key bytes rather than repeating them.
            rijndael.Key = key.GetBytes(32);
            rijndael.IV = key.GetBytes(16);
            return rijndael;
        }
    }
}
