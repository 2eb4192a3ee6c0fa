/*
 * Holds one control record for a transportadora in the roteirizador integration, with status
 * snapshots in ControleRoteirizadorTransportadoraHistorico. The OidStatus setter accepts only
 * values defined in SituacaoIntegracaoSistema. AdicionarHistorico appends a snapshot of DataStatus
 * and OidStatus. SaveOrUpdate shortens the text fields, stamps unset dates, and then saves and
 * flushes through the base class.
 */
using GalraRo.Comum;
using GalraRo.Core;
using GalraRo.Domain.Orcamento.Entities.Transporte;
using GalraRo.Repositorios.Integracao;
using GalraRo.Spring.Data;
using System;
using System.Collections.Generic;

namespace GalraRo.Domain.Orcamento.Entities.Integracao
{
    /// <summary>
    /// Controle para exportação dos processos de atualização de Transportadoras do roteirizador para o GalraRo
    /// </summary>
    public class ControleRoteirizadorTransportadora : DomainBaseRepository<ControleRoteirizadorTransportadora, IControleRoteirizadorTransportadoraRepository>
    {
        #region Propriedades

        public virtual int Id { get; set; }

        public virtual DateTime CriadoEm { get; set; }

        private int _oidStatus;

        public virtual int OidStatus
        {
            get => _oidStatus;

            set
            {
                // An integer outside SituacaoIntegracaoSistema throws a plain Exception, and the
                // previous status stays in place.
                if (!Enum.IsDefined(typeof(SituacaoIntegracaoSistema), value))
                    throw new Exception("OidStatus inválido");

                _oidStatus = value;
            }
        }

        public virtual DateTime DataStatus { get; set; }

        public virtual string CodigoTransportadora { get; set; }

        public virtual string Observacao { get; set; }

        public virtual TransportadoraNH Transportadora { get; set; }

        public virtual IList<ControleRoteirizadorTransportadoraHistorico> Historicos { get; set; }

        #endregion Propriedades

        #region Métodos de Negócio

        public virtual void AdicionarHistorico()
        {
            if (Historicos == null)
                Historicos = new List<ControleRoteirizadorTransportadoraHistorico>();

            // Only DataStatus and OidStatus are copied, so the snapshot's Observacao stays null
            // here. A DataStatus still at DateTime.MinValue is stamped later by the history
            // entry's own SaveOrUpdate.
            Historicos.Add(new ControleRoteirizadorTransportadoraHistorico()
            {
                ControleRoteirizadorTransportadora = this,
                DataStatus = this.DataStatus,
                OidStatus = this.OidStatus,
            });
        }

        public override void SaveOrUpdate()
        {
            // CodigoTransportadora is a text field kept apart from the Transportadora reference;
            // only the text is shortened, to Left(3), and Observacao to Left(254).
            CodigoTransportadora = CodigoTransportadora.Left(3);
            Observacao = Observacao.Left(254);

            if (CriadoEm == DateTime.MinValue)
                CriadoEm = DateTime.Now;

            if (DataStatus == DateTime.MinValue)
                DataStatus = DateTime.Now;

            base.SaveOrUpdate();
            base.Flush();
        }

        #endregion Métodos de Negócio
    }
}
