/*
 * Holds one roteirizador control record for a pedido item and remessa, with a list of
 * ControleRoteirizadorPedidoHistorico entries that this class never fills itself. SaveOrUpdate
 * passes Observacao through Left(254) and stamps CriadoEm and DataStatus with the current time
 * when they are still DateTime.MinValue. It then saves and flushes through the base class.
 */
using GalraRo.Core;
using GalraRo.Comum;
using GalraRo.Repositorios.Integracao;
using GalraRo.Spring.Data;
using System;
using System.Collections.Generic;

namespace GalraRo.Domain.Orcamento.Entities.Integracao
{
    /// <summary>
    /// Controle para exportação dos processos de atualização do roteirizador para o GalraRo
    /// </summary>
    public class ControleRoteirizadorPedido : DomainBaseRepository<ControleRoteirizadorPedido, IControleRoteirizadorPedidoRepository>
    {
        #region Propriedades

        public virtual int Id { get; set; }

        public virtual DateTime CriadoEm { get; set; }

        /// <summary>
        /// This OidStatus has no setter check, so any integer is stored.
        /// </summary>
        public virtual int OidStatus { get; set; }

        public virtual DateTime DataStatus { get; set; }

        public virtual int NumeroPedido { get; set; }

        public virtual int IdItemPedido { get; set; }
        
        public virtual int Remessa { get; set; }

        public virtual int IdRomaneioRoteirizador { get; set; }

        public virtual string Observacao { get; set; }

        public virtual string JsonEnviadoRoteirizador { get; set; }

        public virtual IList<ControleRoteirizadorPedidoHistorico> Historicos { get; set; }

        #endregion Propriedades

        #region Métodos de Negócio

        public override void SaveOrUpdate()
        {
            Observacao = Observacao.Left(254);

            if (CriadoEm == DateTime.MinValue)
                CriadoEm = DateTime.Now;

            // DataStatus is stamped only when unset, so a later status change needs the caller to
            // set it again.
            if (DataStatus == DateTime.MinValue)
                DataStatus = DateTime.Now;

            base.SaveOrUpdate();
            base.Flush();
        }

        #endregion Métodos de Negócio
    }
}
