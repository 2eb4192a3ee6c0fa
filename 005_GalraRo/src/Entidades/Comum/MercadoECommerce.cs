/*
 * Holds the configuration of one marketplace on an e-commerce platform. It covers the
 * marketplace's code and name at the integrator, flags for freight installments and deactivation,
 * and the internal ids and codes it carries. These include branch, customer classification and
 * segment, salesperson, pickup and transfer branches, billing type and commission method. Its
 * payment plans are kept as a list of PlanoDePagamentoECommerce.
 */
using GalraRo.Entidades.Financeiro;
using GalraRo.Entidades.Venda;
using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data;
using Spring.Data;
using System.Collections.Generic;

namespace GalraRo.Entidades.Comum
{
    public class MercadoECommerce : DomainBaseRepository<MercadoECommerce, IMercadoECommerceRepository>
    {
        #region Propriedades

        public virtual int Id { get; set; }
        public virtual PlataformaECommerce PlataformaECommerce { get; set; }

        public virtual string CodigoMercadoIntegrador { get; set; }
        public virtual string NomeMercadoIntegrador { get; set; }

        public virtual bool ParcelarFrete { get; set; }
        public virtual bool Desativado { get; set; }

        public virtual int OidTpO { get; set; }
        public virtual int OidFilial { get; set; }
        public virtual int OidClassificacaoCliente { get; set; }
        public virtual int OidSegmentoCliente { get; set; }
        public virtual string CodigoVendedor { get; set; }
        public virtual int OidFilialRetirada { get; set; }
        public virtual int OidFilialTransferencia { get; set; }
        public virtual int TipoFaturamento { get; set; }
        /// <summary>
        /// OidMarketPlace is the only nullable id, so a marketplace may have none.
        /// </summary>
        public virtual int? OidMarketPlace { get; set; }
        /// <summary>
        /// Pickup and transfer branches are held both as oids and as codes, and nothing here keeps
        /// the two in step.
        /// </summary>
        public virtual string CodigoFilialRetirada { get; set; }
        public virtual string CodigoFilialTransferencia { get; set; }
        public virtual bool ImportarPedidoSemDesconto { get; set; }
        public virtual int MetodoComissao { get; set; }

        #endregion

        public virtual IList<PlanoDePagamentoECommerce> PlanosDePagamentoMercado { get; set; }
    }
}
