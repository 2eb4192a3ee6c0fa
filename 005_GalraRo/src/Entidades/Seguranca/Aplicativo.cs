/*
 * Holds an application license record and checks whether it may be used. The checks run in order:
 * first the expiry date, then the active-session count against the limit for any system other than
 * REST, then a key rebuilt from the license fields against the stored Chave. Each failing check
 * throws a DomainLayerException instead of returning false.
 */
using GalraRo.Core.Exceptions;
using GalraRo.Core.Security.Cryptography;
using GalraRo.Repositorios.Seguranca;
using GalraRo.Spring.Data;
using System;

namespace GalraRo.Entidades.Seguranca
{
    public class Aplicativo : DomainBaseRepository<Aplicativo, IAplicativoRepository>
    {
        public virtual int Oid { get; set; }
        public virtual string Chave { get; set; }
        public virtual float? LimiteDeSessoes { get; set; }
        public virtual string Licenciado { get; set; }
        public virtual DateTime Validade { get; set; }
        public virtual string Versao { get; set; }
        public virtual string Dominio { get; set; }
        public virtual int? OidCliente { get; set; }
        
        public virtual bool ValidarLicencaUso(string sistema, string nomeEstacao)
        {
            // The expiry day itself still counts as valid: with Validade today the result is 0+1=1
            // and passes, and with Validade yesterday it is 0 and throws.
            var diasParaExpirar = (Validade.Date - DateTime.Now.Date).Days + 1;
            if (diasParaExpirar <= 0)
                throw new DomainLayerException("Validade do aplicativo está vencida.");

            // Case and surrounding spaces are ignored, so " rest " also skips the session limit,
            // while a null sistema throws here.
            if (sistema.ToUpper().Trim() != "REST")
            {
                var sessaoUso = SessaoDeUso.Repository.ObterSessaoUsoCorrente(nomeEstacao);
                // The limit is enforced only when the station's current session value is 7 or
                // less, and a null LimiteDeSessoes makes the lifted comparison false.
                if ((sessaoUso <= 7) && (SessaoDeUso.Repository.ObterQuantidadeSessoesAtivas() >= LimiteDeSessoes))
                    throw new DomainLayerException("Número máximo de usuários atingido.");
            }

            // Changing the licensee, the limit or the expiry date without a matching Chave makes
            // this comparison fail.
            var valor = Licenciado + LimiteDeSessoes.ToString() + Validade.ToString("yyyy-MM-dd") + "-00.00.00.000000";
            if (MuCriptografia.Criptografar(valor, 12) != Chave)
                throw new DomainLayerException("Instalação danificada, verifique o licenciamento.");

            return true;
        }
    }
}
