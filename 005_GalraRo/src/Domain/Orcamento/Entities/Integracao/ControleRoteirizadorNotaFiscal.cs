/*
 * Holds one roteirizador control record for a NumeroOrdem and IdItemNotaFiscal pair, with a list
 * of ControleRoteirizadorNotaFiscalHistorico snapshots. AdicionarHistorico appends a snapshot of
 * CriadoEm, OidStatus and Observacao. SaveOrUpdate passes Observacao through Left(254), stamps
 * CriadoEm and AtualizadoEm with the current time when they are unset, and then saves and flushes
 * through the base class.
 */
using GalraRo.Core;
using GalraRo.Repositorios.Integracao;
using GalraRo.Spring.Data;
using System;
using System.Collections.Generic;

namespace GalraRo.Domain.Orcamento.Entities.Integracao
{
    /// <summary>
    /// Controle para exportação dos processos de atualização do roteirizador para o GalraRo
    /// OidStatus - GalraRo.Comum.Dados.SituacaoIntegracaoRomaneio
    /// </summary>
    public class ControleRoteirizadorNotaFiscal : DomainBaseRepository<ControleRoteirizadorNotaFiscal, IControleRoteirizadorNotaFiscalRepository>
    {
        #region Propriedades

        public virtual int Id { get; set; }

        public virtual int NumeroOrdem { get; set; }

        public virtual int IdItemNotaFiscal { get; set; }

        public virtual DateTime CriadoEm { get; set; }

        public virtual int OidStatus { get; set; }

        public virtual DateTime AtualizadoEm { get; set; }

        public virtual string Observacao { get; set; }

        public virtual string JsonEnviadoRoteirizador { get; set; }

        public virtual int? IDRomaneioRoteirizador { get; set; }

        public virtual int? CodigoEventoRoteirizador { get; set; }

        public virtual int? IdEventoRoteirizador { get; set; }

        public virtual IList<ControleRoteirizadorNotaFiscalHistorico> Historicos { get; set; }

        #endregion Propriedades

        #region Métodos de Negócio

        public virtual void AdicionarHistorico()
        {
            if (Historicos == null)
                Historicos = new List<ControleRoteirizadorNotaFiscalHistorico>();

            // CriadoEm is copied as it stands. A snapshot taken before the first save therefore
            // carries DateTime.MinValue until the history entry's own SaveOrUpdate replaces it
            // with the current time.
            Historicos.Add(new ControleRoteirizadorNotaFiscalHistorico()
            {
                ControleRoteirizadorNotaFiscal = this,
                CriadoEm = this.CriadoEm,
                OidStatus = this.OidStatus,
                Observacao = this.Observacao
            });
        }

        public override void SaveOrUpdate()
        {
            Observacao = Observacao.Left(254);

            // DateTime.MinValue is the default of an unassigned DateTime, so these checks fill
            // each date only once. Later saves keep the old AtualizadoEm unless the caller sets a
            // new one.
            if (CriadoEm == DateTime.MinValue)
                CriadoEm = DateTime.Now;

            if (AtualizadoEm == DateTime.MinValue)
                AtualizadoEm = DateTime.Now;

            base.SaveOrUpdate();
            base.Flush();
        }

        #endregion Métodos de Negócio
    }
}
