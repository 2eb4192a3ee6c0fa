using GalraRo.Core.Security.Cryptography;
using Newtonsoft.Json;

namespace GalraRo.Core.Security
{
    /// <summary>
    /// Login, password and address of a REST client, carried as one encrypted text (the token's
    /// hash); a token rebuilt from that text gives the three values back.
    /// </summary>
    public class Token
    {
        private const string Chave = "GalraRo.Core.Security.Token";

        public Token(string usuario, string senha, string ip)
        {
            Usuario = usuario;
            Senha = senha;
            Ip = ip;
        }

        public Token(string hash)
        {
            var partes = JsonConvert.DeserializeObject<string[]>(AESCryptor.Decrypt(hash, Chave));
            Usuario = partes[0];
            Senha = partes[1];
            Ip = partes[2];
        }

        public string Usuario { get; }
        public string Senha { get; }
        public string Ip { get; }

        public override string ToString() => AESCryptor.Encrypt(JsonConvert.SerializeObject(new[] { Usuario, Senha, Ip }), Chave);
    }
}
