/*
 * Stores one status snapshot of a ControleRoteirizadorNotaFiscal, created by that class's
 * AdicionarHistorico. Before saving and flushing through the base class, it normalizes the text
 * fields and the creation date.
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
    public class ControleRoteirizadorNotaFiscalHistorico : DomainBaseRepository<ControleRoteirizadorNotaFiscalHistorico, IControleRoteirizadorNotaFiscalHistoricoRepository>
    {
        #region Propriedades

        public virtual int Id { get; set; }

        public virtual ControleRoteirizadorNotaFiscal ControleRoteirizadorNotaFiscal { get; set; }

        public virtual int OidStatus { get; set; }

        public virtual DateTime CriadoEm { get; set; }

        public virtual string Observacao { get; set; }

        /// <summary>
        /// The parent's AdicionarHistorico does not copy these two event fields, so they hold only
        /// what a caller assigns.
        /// </summary>
        public virtual int? CodigoEventoRoteirizador { get; set; }

        public virtual string DescricaoEventoRoteirizador { get; set; }

        #endregion Propriedades

        #region Métodos de Negócio

        public override void SaveOrUpdate()
        {
            Observacao = Observacao.Left(254);

            DescricaoEventoRoteirizador = DescricaoEventoRoteirizador.Left(254);

            // CriadoEm gets the current time only while it still holds DateTime.MinValue; an
            // explicit date is kept.
            if (CriadoEm == DateTime.MinValue)
                CriadoEm = DateTime.Now;

            base.SaveOrUpdate();
            base.Flush();
        }

        #endregion Métodos de Negócio
    }
}
