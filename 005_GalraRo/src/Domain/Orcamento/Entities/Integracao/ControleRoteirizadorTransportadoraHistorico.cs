/*
 * Stores one status snapshot of a ControleRoteirizadorTransportadora, created by that class's
 * AdicionarHistorico. Before saving and flushing through the base class, it passes Observacao
 * through Left(254) and stamps an unset DataStatus with the current time.
 */
using GalraRo.Core;
using GalraRo.Repositorios.Integracao;
using GalraRo.Spring.Data;
using System;

namespace GalraRo.Domain.Orcamento.Entities.Integracao
{
    /// <summary>
    /// Controle para exportação dos processos de atualização de Transportadoras do roteirizador para o GalraRo histórico.
    /// </summary>
    public class ControleRoteirizadorTransportadoraHistorico : DomainBaseRepository<ControleRoteirizadorTransportadoraHistorico, IControleRoteirizadorTransportadoraHistoricoRepository>
    {
        #region Propriedades

        public virtual int Id { get; set; }

        public virtual ControleRoteirizadorTransportadora ControleRoteirizadorTransportadora { get; set; }

        public virtual int OidStatus { get; set; }

        public virtual DateTime DataStatus { get; set; }

        /// <summary>
        /// The parent's AdicionarHistorico leaves this unset, so it holds a value only when a
        /// caller assigns one.
        /// </summary>
        public virtual string Observacao { get; set; }

        #endregion Propriedades

        #region Métodos de Negócio

        public override void SaveOrUpdate()
        {
            Observacao = Observacao.Left(254);

            if (DataStatus == DateTime.MinValue)
                DataStatus = DateTime.Now;

            base.SaveOrUpdate();
            base.Flush();
        }

        #endregion Métodos de Negócio
    }
}
