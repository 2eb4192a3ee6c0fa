/*
 * Encrypt and Decrypt must be given the same key text, since both build their cipher through
 * Criar; Decrypt expects exactly the layout Encrypt writes, an IV block followed by the cipher
 * text.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace GalraRo.Core.Security.Cryptography
{
    /// <summary>
    /// AES (CBC, PKCS7) of UTF-8 text with a key made from the SHA-256 of the given key text; the
    /// random IV goes in front of the cipher text, and the whole is given as Base64.
    /// </summary>
    public static class AESCryptor
    {
        public static string Encrypt(string plainText, string key)
        {
            using (var aes = Criar(key))
            {
                // A fresh IV on each call makes the same text and key encrypt differently every
                // time.
                aes.GenerateIV();
                using (var saida = new MemoryStream())
                {
                    saida.Write(aes.IV, 0, aes.IV.Length);
                    // Disposing the CryptoStream writes the final padded block, so ToArray must
                    // come after this block closes.
                    using (var cripto = new CryptoStream(saida, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        var bytes = Encoding.UTF8.GetBytes(plainText ?? string.Empty);
                        cripto.Write(bytes, 0, bytes.Length);
                    }
                    return Convert.ToBase64String(saida.ToArray());
                }
            }
        }

        public static string Decrypt(string cipherText, string key)
        {
            var dados = Convert.FromBase64String(cipherText);
            using (var aes = Criar(key))
            {
                // AES blocks are 128 bits, so the first 16 bytes are read back as the IV.
                var iv = new byte[aes.BlockSize / 8];
                Array.Copy(dados, iv, iv.Length);
                aes.IV = iv;
                using (var leitor = new StreamReader(new CryptoStream(new MemoryStream(dados, iv.Length, dados.Length - iv.Length), aes.CreateDecryptor(), CryptoStreamMode.Read), Encoding.UTF8))
                    return leitor.ReadToEnd();
            }
        }

        private static Aes Criar(string key)
        {
            var aes = Aes.Create();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            // SHA-256 always gives 32 bytes, so key text of any length, null included, yields a
            // 256-bit key.
            using (var sha = SHA256.Create())
                aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(key ?? string.Empty));
            return aes;
        }
    }
}
