/*
 * Integration log row: a Codigo with Objeto and Operacao, platform id, station and web-service
 * user, a protocol with its status, the integrator's product code and a free-text Observacao.
 */
using System;
using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data;
using Spring.Util;

namespace GalraRo.Entidades.Comum
{
    public class MuLogIntegracaoSite : DomainBaseRepository<MuLogIntegracaoSite, IMuLogIntegracaoSiteRepository>
	{
        #region Atributo

        public virtual int Id { get; set; }
        public virtual string Codigo { get; set; }
        public virtual string Objeto { get; set; }
        public virtual string Operacao { get; set; }
        public virtual DateTime? Data { get; set; }
        public virtual int OidPlataforma { get; set; }
        /// <summary>
        /// Nullable like Data, so a row can carry no integration time.
        /// </summary>
        public virtual DateTime? IntegradoEm { get; set; }
        public virtual string Estacao { get; set; }
        public virtual string UsuarioWS { get; set; }
        public virtual string Protocolo { get; set; }
        public virtual string StatusProtocolo { get; set; }
        public virtual string CodigoProdutoIntegrador { get; set; }
        public virtual string Observacao { get; set; }
        #endregion
    }
}
