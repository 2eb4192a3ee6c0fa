/*
 * Stores one status snapshot of a ControleRoteirizadorPedido: OidStatus, DataStatus and
 * Observacao. Before saving and flushing through the base class, it passes Observacao through
 * Left(254) and stamps an unset DataStatus with the current time.
 */
using GalraRo.Core;
using GalraRo.Repositorios.Integracao;
using GalraRo.Spring.Data;
using System;

namespace GalraRo.Domain.Orcamento.Entities.Integracao
{
    /// <summary>
    /// Controle para exportação dos processos de atualização do roteirizador para o GalraRo
    /// OidStatus - GalraRo.Comum.Dados.SituacaoIntegracaoRomaneio
    /// </summary>
    public class ControleRoteirizadorPedidoHistorico : DomainBaseRepository<ControleRoteirizadorPedidoHistorico, IControleRoteirizadorPedidoHistoricoRepository>
    {
        #region Propriedades

        public virtual int Id { get; set; }

        /// <summary>
        /// ControleRoteirizadorPedido has no method that adds history entries, so a caller must
        /// build these entries and attach them.
        /// </summary>
        public virtual ControleRoteirizadorPedido ControleRoteirizadorPedido { get; set; }

        public virtual int OidStatus { get; set; }

        public virtual DateTime DataStatus { get; set; }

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
