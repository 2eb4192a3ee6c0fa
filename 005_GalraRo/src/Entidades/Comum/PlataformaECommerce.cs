/*
 * Settings for one platform: product integration and reference key, order cancelling, customer
 * segment and classification, branch, OidTpO, seller code, price-update and delivery-confirmation
 * rules stored as ints, billing type, deactivation flag, and its MercadoECommerce list.
 */
using System.Collections.Generic;
using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data;
using Spring.Util;

namespace GalraRo.Entidades.Comum
{
    public class PlataformaECommerce : DomainBaseRepository<PlataformaECommerce, IPlataformaECommerceRepository>
    {
        #region Atributo

        public virtual int Oid { get; set; }
        public virtual bool IntegraProdutos { get; set; }
        public virtual string ChaveReferenciaProduto { get; set; }
        public virtual bool CancelaPedidoIntegrador { get; set; }
        public virtual int OidSegmentoCliente { get; set; }
        public virtual bool Desativado { get; set; }
        public virtual int OidFilial { get; set; }
        public virtual int OidTpO { get; set; }
        public virtual int OidClassificacaoCliente { get; set; }
        public virtual string CodigoVendedor { get; set; }
        public virtual int RegraAtualizacaoPreco { get; set; }
        public virtual int OidAreaDeVenda { get; set; }
        public virtual int RegraConfirmacaoEntrega { get; set; }
        /// <summary>
        /// Pickup and transfer branches are held twice, as Oid integers here and as string codes in
        /// CodigoFilialRetirada and CodigoFilialTransferencia.
        /// </summary>
        public virtual int OidFilialRetirada { get; set; }
        public virtual int OidFilialTransferencia { get; set; }
        public virtual int TipoFaturamento { get; set; }
        public virtual string CodigoFilialRetirada { get; set; }
        public virtual string CodigoFilialTransferencia { get; set; }
        public virtual IList<MercadoECommerce> MercadosECommerce { get; set; } 

        #endregion
    }
}
