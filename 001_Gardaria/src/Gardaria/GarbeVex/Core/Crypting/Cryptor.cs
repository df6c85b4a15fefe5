using System.Security.Cryptography;

namespace Gardaria.Crypting
{
    /// <summary>
    /// Row format of the database's Word.Txt: base64 of AES (CBC, PKCS7 padding) over the
    /// Compressor's output. Key (32 bytes) and IV (16 bytes) are the first 48 bytes that PBKDF2
    /// (HMAC-SHA1, 1000 iterations) derives from the password and salt.
    /// </summary>
    public static class Cryptor
    {
        const int Iterations = 1000;

        public static byte[] DecryptAes(byte[] data, string password, byte[] salt)
        {
            var keyAndIv = Rfc2898DeriveBytes.Pbkdf2(password, salt, Iterations, HashAlgorithmName.SHA1, 48);
            using (var aes = Aes.Create())
            {
                aes.Key = keyAndIv[..32];
                return aes.DecryptCbc(data, keyAndIv[32..], PaddingMode.PKCS7);
            }
        }
    }
}
