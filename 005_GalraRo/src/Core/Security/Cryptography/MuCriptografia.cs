using System;
using System.Security.Cryptography;
using System.Text;

namespace GalraRo.Core.Security.Cryptography
{
    /// <summary>
    /// One-way code of a text under a numeric key (passwords and licence values are compared in
    /// this form, never decoded): hex SHA-256 of the key and the text.
    /// </summary>
    public static class MuCriptografia
    {
        public static string Criptografar(string texto, int chave)
        {
            using (var sha = SHA256.Create())
                return BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(chave + ":" + texto))).Replace("-", string.Empty);
        }
    }

    /// <summary>
    /// The same one-way code under the name the salesperson password history uses.
    /// </summary>
    public static class MUCryptor
    {
        public static string Crypt(string texto, int chave) => MuCriptografia.Criptografar(texto, chave);
    }
}
