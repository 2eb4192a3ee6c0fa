/*
 * Represents a token issued to a user for an IP address. The constructor builds a Token from
 * login, password and IP, stores its string in Hash, and sets an expiry in minutes from the
 * expiracaoTokenRest setting. Loopback addresses are swapped for the host's IPv4 address on
 * storing and on validating, so local requests match.
 */
using GalraRo.Core;
using GalraRo.Core.Security;
using GalraRo.Repositorios.Seguranca;
using GalraRo.Spring.Data;
using System;
using System.Configuration;
using System.Net;
using System.Net.Sockets;

namespace GalraRo.Entidades.Seguranca
{
    public class TokenUsuario : DomainBaseRepository<TokenUsuario, ITokenUsuarioRepository>
    {
        private string _ip;
        private Token _token;
        private Usuario _usuario;

        protected TokenUsuario()
        {
        }

        public TokenUsuario(int codigoUsuario, string login, string senha, string ip, int sessaoAplicativo)
        {
            CodigoUsuario = codigoUsuario;
            Login = login;
            Senha = senha;
            Ip = ip;
            SessaoAplicativo = sessaoAplicativo;
            // This must run after Login, Senha and Ip are assigned, since the token is built from
            // them.
            CriarToken();
            DefinirExpiracao();
        }

        public virtual int Codigo { get; set; }
        public virtual int CodigoUsuario { get; set; }
        public virtual DateTime? Expiracao { get; set; }
        public virtual string Hash { get; set; }

        public virtual string Ip
        {
            get => _ip;
            set => _ip = value == "::1" || value == "127.0.0.1" ? ObterIpServidorLocal() : value;
        }

        private string ObterIpServidorLocal()
        {
            var ip = "127.0.0.1";
            try
            {
                var host = Dns.GetHostEntry(Dns.GetHostName());
                foreach (var local in host.AddressList)
                {
                    if (local.AddressFamily == AddressFamily.InterNetwork)
                    {
                        ip = local.ToString();
                    }
                }
            }
            catch{}
            return ip;
        }

        public virtual int SessaoAplicativo { get; }
        public virtual string Login { get; set; }
        public virtual string Senha { get; set; }

        public virtual Token Token => !string.IsNullOrEmpty(Hash)
                ? new Token(Hash)
                : null;

        public virtual bool Validar(string ip)
        {
            ip = ip == "::1" || ip == "127.0.0.1" ? ObterIpServidorLocal() : ip;
            return (Ip == ip) && (!Expiracao.HasValue || Expiracao.Value >= DateTime.Now);
        }
        
        private void CriarToken()
        {
            // If no user is found, Hash stays unset and Token returns null.
            if ((_usuario == null) || (_usuario?.Codigo != CodigoUsuario))
            {
                _usuario = Usuario.Repository.Obter(CodigoUsuario);                
            }

            if (_usuario == null)
                return;

            _token = new Token(Login, Senha, Ip);
            Hash = _token.ToString();
        }

        private void DefinirExpiracao()
        {
            string tempo = ConfigurationManager.AppSettings["expiracaoTokenRest"];
            // When the setting is missing, Expiracao stays null and Validar never expires the
            // token; with "30" it expires thirty minutes after creation.
            if (string.IsNullOrEmpty(tempo))
                return;

            Expiracao = DateTime.Now.AddMinutes(tempo.ToInt32());
        }
    }
}
