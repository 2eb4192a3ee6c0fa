/*
 * Persistent purchase-order line that holds the quantities ordered, received and cancelled for one
 * product, plus prices, IPI and ICMS values, discounts and receiving dates. Equals and GetHashCode
 * treat NumeroPedido plus CodigoProduto as identity and ignore Id and Item. The same product on
 * one order therefore counts as a single line in sets and dictionaries. The AtendePedidoCompra
 * list holds rows whose element type links back to this class.
 */
using System;
using System.Collections.Generic;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Compra;
using GalraRo.Spring.Data;

namespace GalraRo.Domain.Orcamento.Entities.Compra
{
    public class ItemPedidoCompra : DomainBaseRepository<ItemPedidoCompra, IItemPedidoCompraRepository>
    {
        #region Propriedades

        public virtual int Id { get; set; }
        public virtual int NumeroPedido { get; set; }
        public virtual string CodigoProduto { get; set; }
        public virtual string DV { get; set; }
        /// <summary>
        /// The core quantity, price, tax and discount fields are non-null decimals, so each one
        /// reads as 0 until it is set.
        /// </summary>
        public virtual decimal Quantidade { get; set; }
        public virtual string Unidade { get; set; }
        public virtual decimal Preco { get; set; }
        public virtual decimal ValorIPI { get; set; }
        public virtual decimal AliquotaIPI { get; set; }
        public virtual decimal QuantidadeRecebida { get; set; }
        public virtual DateTime? PrevisaoRecebimento { get; set; }
        public virtual string CodigoFilial { get; set; }
        public virtual int NumeroOrdemNota { get; set; }
        public virtual decimal ValorDesconto { get; set; }
        public virtual DateTime? DataPedido { get; set; }
        public virtual decimal TaxaEmbalagem { get; set; }
        public virtual decimal TaxaSubstuicaoPedido { get; set; }
        public virtual decimal DescontoUnitario { get; set; }
        public virtual decimal PrecoBase { get; set; }
        public virtual decimal ValorICMS { get; set; }
        public virtual decimal AliquotaICMS { get; set; }
        public virtual string Referencia { get; set; }
        public virtual decimal DescontoComercial { get; set; }
        public virtual decimal DescontoFinanceiro { get; set; }
        public virtual decimal PercentualDesconto { get; set; }
        public virtual decimal FatorConversaoUnidade { get; set; }
        public virtual decimal QuantidadeCancelada { get; set; }
        public virtual string Item { get; set; }
        public virtual string TextoTecnico { get; set; }
        /// <summary>
        /// From here on the price and tax-base fields are nullable doubles. They can be absent, and
        /// they follow binary floating-point rounding rather than decimal rounding.
        /// </summary>
        public virtual double? PrecoLista { get; set; }
        public virtual double? PrecoCusto { get; set; }
        public virtual double? PrecoUnitarioFinal { get; set; }
        public virtual string LiberacaoCompraProdutoBloqueado { get; set; }
        public virtual double? ValorSubstituicaoTributaria { get; set; }
        public virtual double? ValorSubstituicaoTributariaAntecipada { get; set; }
        public virtual double? BaseICMS { get; set; }
        public virtual double? PercentualICMS { get; set; }
        public virtual double? PercentualSubstituicaoTributaria { get; set; }
        /// <summary>
        /// One order line can hold several AtendePedidoCompra rows, and each of those rows also has
        /// an ItemPedidoCompra reference.
        /// </summary>
        public virtual IList<AtendePedidoCompra> AtendePedidoCompra { get; set; }
        #endregion

        #region Métodos Síncronos
        /// <summary>
        /// Equal when NumeroPedido and CodigoProduto match, with the code compared ordinally.
        /// Quantities, prices, Id and Item play no part, so two lines for the same product on one
        /// order compare equal even when their Item differs.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null) return false;

            var itemPedidoCompra = obj as ItemPedidoCompra;
            if (itemPedidoCompra == null) return false;

            if (this.NumeroPedido == itemPedidoCompra.NumeroPedido && this.CodigoProduto == itemPedidoCompra.CodigoProduto)
                return true;

            return false;
        }

        /// <summary>
        /// Hashes NumeroPedido and then CodigoProduto with the multiply-by-397-then-XOR step. For
        /// example, a running value of 1 with NumeroPedido 5 gives 1*397 ^ 5 = 392 before the
        /// product code is mixed in.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = GetType().GetHashCode();
            hash = (hash * 397) ^ NumeroPedido.GetHashCode();
            hash = (hash * 397) ^ CodigoProduto.GetHashCode();

            return hash;
        }
        #endregion

        #region Métodos Assíncronos
        #endregion

        #region Métodos Privados
        #endregion
    }
}
