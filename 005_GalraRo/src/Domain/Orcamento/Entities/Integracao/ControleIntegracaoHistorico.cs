/*
 * Stores one snapshot of a ControleIntegracao status: OidStatus, DataStatus, IdTipoErro and
 * Observacao, plus a reference back to the parent record. The parent's AdicionarHistorico fills
 * these values.
 */
using GalraRo.Repositorios.Integracao;
using GalraRo.Spring.Data;
using System;

namespace GalraRo.Domain.Orcamento.Entities.Integracao
{
    public class ControleIntegracaoHistorico : DomainBaseRepository<ControleIntegracaoHistorico, IControleIntegracaoHistoricoRepository>
    {
        #region Propriedades
        public virtual int Id { get; set; }

        public virtual ControleIntegracao ControleIntegracao { get; set; }
        
        public virtual int OidStatus { get; set; }

        public virtual DateTime DataStatus { get; set; }

        public virtual int IdTipoErro { get; set; }
        
        public virtual string Observacao { get; set; }
        #endregion
    }
}
