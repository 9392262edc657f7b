using System;
using System.Security.Cryptography;
using System.Text;

namespace Common.Cryptography
{
    /// <summary>
    /// AES-256 text encryption with a password. The key is derived from the password with PBKDF2
    /// and a random salt, and each result has a random IV. The result is Base64 of salt, IV and
    /// cipher text.
    /// </summary>
    public static class AES
    {
        private const int SaltSize = 16;
        private const int IvSize = 16;
        private const int KeySize = 32;
        private const int Iterations = 10000;

        public static string Encrypt(string plainText, string password)
        {
            byte[] salt = RandomNumberGenerator.GetBytes(SaltSize);
            byte[] iv = RandomNumberGenerator.GetBytes(IvSize);
            using (Aes aes = CreateAes(password, salt))
            {
                byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(plainText), iv);
                byte[] data = new byte[SaltSize + IvSize + cipher.Length];
                salt.CopyTo(data, 0);
                iv.CopyTo(data, SaltSize);
                cipher.CopyTo(data, SaltSize + IvSize);
                return Convert.ToBase64String(data);
            }
        }

        /// <summary>
        /// Returns null when the text cannot be decrypted: not Base64, too short, or made with
        /// another password.
        /// </summary>
        public static string Decrypt(string cipherText, string password)
        {
            try
            {
                byte[] data = Convert.FromBase64String(cipherText);
                using (Aes aes = CreateAes(password, data.AsSpan(0, SaltSize).ToArray()))
                {
                    byte[] plain = aes.DecryptCbc(data.AsSpan(SaltSize + IvSize), data.AsSpan(SaltSize, IvSize));
                    return Encoding.UTF8.GetString(plain);
                }
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is CryptographicException)
            {
                return null;
            }
        }

        private static Aes CreateAes(string password, byte[] salt)
        {
            Aes aes = Aes.Create();
            aes.Key = Rfc2898DeriveBytes.Pbkdf2(password, salt, Iterations, HashAlgorithmName.SHA256, KeySize);
            return aes;
        }
    }
}
