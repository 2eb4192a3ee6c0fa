/*
 * Persisted session row with start and end times, session, application and user ids, and station
 * and executable strings. SaveOrUpdate fills defaults only on the first save, while Oid is zero: a
 * new Oid, the start time, and the user id from UsuarioLogado. Station and executable text come
 * from FenixConfig and the credential. It then calls the base save and Flush.
 */
using System;
using GalraRo.Core;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Seguranca;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Seguranca;
using GalraRo.Repositorios.Comum;
using GalraRo.Security;
using GalraRo.Spring.Data;

namespace GalraRo.Domain.Orcamento.Entities.Seguranca
{
    public class SessaoAplicativo : DomainBaseRepository<SessaoAplicativo, ISessaoAplicativoRepository>
    {
        public virtual int Oid { get; set; }
        public virtual DateTime? InicioSessao { get; set; }
        public virtual DateTime? TerminoSessao { get; set; }
        public virtual int OidSessaoDeUso { get; set; }
        public virtual int OidAplicativo { get; set; }

        public virtual int OidUsuario { get; set; }
        public virtual string Estacao { get; set; }
        public virtual string Executavel { get; set; }

        public virtual SessaoDeUso SessaoDeUso { get; set; }

        public override void SaveOrUpdate()
        {
            // All defaults below apply only to a new entity. Once Oid is set, later saves write
            // the fields exactly as they are.
            if (this.Oid == 0)
            {

                this.Oid = ControlaOID.Repository.ObterNovoOID(GetType().Name);


                // A null or MinValue start becomes the local current time. A MinValue end is
                // turned into null, so the end time is never stamped automatically.
                if (this.InicioSessao == null || this.InicioSessao == DateTime.MinValue)
                    this.InicioSessao = DateTime.Now;

                if (this.TerminoSessao == DateTime.MinValue)
                    this.TerminoSessao = null;

                if (this.OidUsuario == 0)
                    this.OidUsuario = UsuarioLogado.Current.UserCredential.GetData<int>("OidUsuario");

                if (string.IsNullOrEmpty(this.Estacao))
                    this.Estacao = FenixConfig.Estacao;

                // Executavel is the credential's Sistema value, a colon and
                // FenixConfig.VersaoAplicacao.
                if (string.IsNullOrEmpty(this.Executavel))
                    this.Executavel = UsuarioLogado.Current.UserCredential.GetData<string>("Sistema") + ":" + FenixConfig.VersaoAplicacao;

                // Zero or negative values become 1, so a new row never carries a session id below
                // 1.
                if (this.OidSessaoDeUso < 1)
                    this.OidSessaoDeUso = 1;
            }


            base.SaveOrUpdate();
            base.Flush();
        }
    }
}
