/*
 * Error log row keyed by an integer Id. It holds a string Codigo with Objeto and Operacao,
 * optional Data, platform id, station, web-service user, error message and command, and the
 * integration JSON.
 */
using System;
using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data;
using Spring.Util;

namespace GalraRo.Entidades.Comum
{
    public class MuLogErroSite : DomainBaseRepository<MuLogErroSite, IMuLogErroSiteRepository>
	{
        #region Atributo

        public virtual int Id { get; set; }
        public virtual string Codigo { get; set; }
        public virtual string Objeto { get; set; }
        public virtual string Operacao { get; set; }
        public virtual DateTime? Data { get; set; }
        public virtual int OidPlataforma { get; set; }
        public virtual string Estacao { get; set; }
        public virtual string UsuarioWS { get; set; }
        public virtual string MensagemErro { get; set; }
        public virtual string ComandoErro { get; set; }
        public virtual string JsonPlataformaIntegracao { get; set; }
        #endregion
    }
}
