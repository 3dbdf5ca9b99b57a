/*
 * Encrypts and decrypts strings with AES, turning the text key into key bytes with UTF-8 and
 * returning ciphertext as Base64, so DecryptString undoes EncryptString only when given the same
 * key. An empty key makes both methods return their input unchanged.
 */
using System.Security.Cryptography;

namespace TORDAFEN.Class
{
    public class AesOperation
    {
        public static string? LastErrorMessage { get; set; }

        public static string EncryptString(string key, string plainText)
        {
            if (key == string.Empty) { return plainText; }
            byte[] iv = new byte[16];
            byte[] encrypted;

            using (Aes aesAlg = Aes.Create())
            {
                // The key's UTF-8 byte count must be 16, 24 or 32; a 16-character ASCII key gives
                // AES-128, and any other length makes this setter throw CryptographicException,
                // which is not caught.
                aesAlg.Key = System.Text.Encoding.UTF8.GetBytes(key);
                aesAlg.IV = iv;

                ICryptoTransform encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);

                using (var msEncrypt = new MemoryStream())
                {
                    using (var csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                    using (var swEncrypt = new StreamWriter(csEncrypt))
                    {
                        swEncrypt.Write(plainText);
                    }
                    // With the default CBC mode and PKCS7 padding, output fills whole 16-byte
                    // blocks: 5 bytes of text become 16 bytes, or 24 Base64 characters.
                    encrypted = msEncrypt.ToArray();
                }
            }

            return Convert.ToBase64String(encrypted);
        }

        public static string DecryptString(string key, string cipherText)
        {
            if (key == string.Empty) { return cipherText; }
            byte[] iv = new byte[16];
            // Invalid Base64 throws FormatException here, and a wrong key usually fails the
            // padding check with CryptographicException; neither is caught.
            byte[] buffer = Convert.FromBase64String(cipherText);

            using (Aes aesAlg = Aes.Create())
            {
                aesAlg.Key = System.Text.Encoding.UTF8.GetBytes(key);
                aesAlg.IV = iv;

                ICryptoTransform decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);

                using (var msDecrypt = new MemoryStream(buffer))
                using (var csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                using (var srDecrypt = new StreamReader(csDecrypt))
                {
                    return srDecrypt.ReadToEnd();
                }
            }
        }
    }
}
