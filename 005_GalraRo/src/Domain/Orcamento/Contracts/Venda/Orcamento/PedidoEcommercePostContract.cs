/*
 * Contracts for e-commerce orders: one to create an order with its payments, one for each payment,
 * one for lookup by reference, a full read model and a search filter. The ERP order number is
 * spelled NumeroPedidoERP in the create contract but NumeroPedidoErp in the others, which matters
 * for any name-based mapping.
 */
using GalraRo.Venda.Contratos;
using System;

namespace GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento
{
    public class PedidoEcommercePostContract
    {
        public string NumeroPedidoIntegrador { get; set; }

        public int NumeroPedidoERP { get; set; }

        public int OidPlataforma { get; set; }

        public DateTime DataPedidoIntegrador { get; set; }

        /// <summary>
        /// JsonCriacaoPedido and JsonPlataformaIntegracao hold raw JSON as strings, and nothing
        /// here checks them.
        /// </summary>
        public string JsonCriacaoPedido { get; set; }

        public int IdPedidoIntegrador { get; set; }

        /// <summary>
        /// IdMarketplace do ECommerce
        /// </summary>
        public int? IdMercadoECommerce { get; set; }
        public string StatusPedidoIntegrador { get; set; }

        public string MarketPlace { get; set; }

        public string JsonPlataformaIntegracao { get; set; }
        /// <summary>
        /// The three fees are nullable decimals, so a missing fee stays null instead of zero.
        /// </summary>
        public decimal? TaxaMercadoPago { get; set; }

        public decimal? TaxaMercadoLivre { get; set; }

        public decimal? TarifaVenda { get; set; }

        /// <summary>
        /// The payment list stays null unless it is set.
        /// </summary>
        public System.Collections.Generic.List<PedidoEcommercePagamentoContract> FormasDePagamento { get; set; }

    }

    /// <summary>
    /// One payment: document or card type id, integrator name, amount, date, installment count and
    /// value, NSU, card authorization, barcode and bank number; only DataVencimento is nullable.
    /// </summary>
    public class PedidoEcommercePagamentoContract
    {
        public int OidTipoDocumentoOuAdmCartao { get; set; }
        public string NomeDocumentoIntegrador { get; set; }

        public double Valor { get; set; }

        public DateTime DataPagamento { get; set; }

        public int NumeroParcelas { get; set; }

        public double ValorParcela { get; set; }

        public string NSU { get; set; }

        public string AutorizacaoCartao { get; set; }

        public string CodigoBarra { get; set; }

        public string NossoNumero { get; set; }

        public DateTime? DataVencimento { get; set; }
    }

    public class DadosPedidoBuscaPorReferenciaContract
    {
        public int NumeroPedidoErp { get; set; }

        public string NumeroPedidoIntegrador { get; set; }

        public DateTime DataPedido { get; set; }

    }

    /// <summary>
    /// Read model of a stored order, in which the automatic billing and receipt situations are ints
    /// paired with nullable dates.
    /// </summary>
    public class PedidoECommerceContract
    {
        public int OidPlataforma { get; set; }

        public int NumeroPedidoErp { get; set; }

        public string NumeroPedidoIntegrador { get; set; }

        public DateTime DataPedidoIntegrador { get; set; }

        public string StatusECommerce { get; set; }

        public DateTime? DataImportacao { get; set; }

        public DateTime? DataAtualizacao { get; set; }

        public DateTime? DataEncerramento { get; set; }

        public string NumeroPedidoSequencial { get; set; }

        public string JsonCriacaoPedido { get; set; }

        public string MarketPlace { get; set; }

        public int SituacaoFaturamentoAutomatico { get; set; }

        public DateTime? DataFaturamentoAutomatico { get; set; }

        public int SituacaoRecebimentoAutomatico { get; set; }

        public DateTime? DataRecebimentoAutomatico { get; set; }

        public DateTime? DataConfirmacaoEntrega { get; set; }

        public DateTime? DataEntrega { get; set; }

        /// <summary>
        /// Only the three fee properties are virtual, so only they can be overridden in a subclass.
        /// </summary>
        public virtual decimal? TaxaMercadoPago { get; set; }

        public virtual decimal? TaxaMercadoLivre { get; set; }

        public virtual decimal? TarifaVenda { get; set; }
    }

    /// <summary>
    /// Search filter built on PesquisaPadraoContract; the platform and ERP number are nullable, so
    /// each can be left unset.
    /// </summary>
    public class FiltroPedidoECommerceContract : GalraRo.Comum.Contratos.PesquisaPadraoContract
    {
        public int? OidPlataforma { get; set; }
        public string NumeroPedidoIntegrador { get; set; }
        public int? NumeroPedidoErp { get; set; }
    }

}
