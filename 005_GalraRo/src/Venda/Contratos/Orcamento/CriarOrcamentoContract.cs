/*
 * Input for creating a budget: branch, seller, customer, product list, payment, discount, freight,
 * transport, origin, installment plan and delivery data. Most optional scalars are nullable, so an
 * absent field is null rather than zero; OidFilial and OutrasDespesasInclusas are plain values.
 */
using GalraRo.Cliente.Contratos;
using GalraRo.Comum;
using GalraRo.Core;
using GalraRo.Core.Serialization;
using GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento.ItemOrcamento;
using GalraRo.Financeiro.Contratos.Parcelamento;
using GalraRo.Venda.Contratos.Orcamento.Transporte;
using System;
using System.Collections.Generic;

namespace GalraRo.Venda.Contratos.Orcamento
{
    public class CriarOrcamentoContract : ContractBase
    {
        public int OidFilial { get; set; }
        public string CodigoVendedor { get; set; }
        public string EmailPedido { get; set; }
        public ClienteContract Cliente { get; set; }
        public IList<CriarItemOrcamentoContract> Produtos { get; set; }
        public int? CodigoFormaPagamento { get; set; }
        public string CodigoRoteiroPadrao { get; set; }
        public int? CodigoTipoDocumento { get; set; }
        public int? QuantidadeParcelaCartao { get; set; }
        /// <summary>
        /// A discount can arrive as a percentage, as a value, or as an accumulated percentage and
        /// value; all four are nullable, so any combination may be absent.
        /// </summary>
        public double? PercentualDesconto { get; set; }
        public double? ValorDescontoAcumulado { get; set; }
        public double? PercentualDescontoAcumulado { get; set; }
        public double? ValorDesconto { get; set; }
        public double? ValorFrete { get; set; }
        /// <summary>
        /// This field is not nullable, unlike the other monetary fields here, so a request that
        /// omits it yields 0.
        /// </summary>
        public double OutrasDespesasInclusas { get; set; }
        public int? OidTpo { get; set; }
        public SituacaoVenda? Situacao { get; set; }
        public TransportadoraOrcamentoContract Transportadora { get; set; }
        public int? OrigemPedido { get; set; }
        public string IdPedidoOrigem { get; set; }
        public int? MarketPlace { get; set; }
        public string IndicadorPresenca { get; set; }
        /// <summary>
        /// Installment list from the financial contracts, sent alongside the scalar plan fields
        /// OidPlanoDePagamento and QuantidadeParcelasPlano and the carencia fields below.
        /// </summary>
        public IList<ParcelaContract> Parcelas { get; set; }
        public int? OidPlanoDePagamento { get; set; }
        public int? QuantidadeParcelasPlano { get; set; }
        public int? DiasCarencia { get; set; }
        public int? CodigoCarencia { get; set; }
        public int? CodigoDocumentoEntrada { get; set; }
        public int? CodigoParcela { get; set; }
        public bool? ComEntrada { get; set; }

        [SwaggerExclude]
        public string NomeDocumentoPlanoPagamento { get; set; }
        public double? ValorEntrada { get; set; }

        /// <summary>
        /// Like NomeDocumentoPlanoPagamento, this field carries SwaggerExclude from
        /// GalraRo.Core.Serialization.
        /// </summary>
        [SwaggerExclude]
        public double? TotalPedido { get; set; }
        public DateTime? PrevisaoEntrega { get; set; }
        public DateTime? DataMarcadaEntrega { get; set; }
        public DateTime? DataValidade { get; set; }
        public bool? ParcelarFrete { get; set; }
        /// <summary>
        /// Typed decimal?, while the other Oid fields here are int? or int.
        /// </summary>
        public decimal? OidTipoDocumentoFrete { get; set; }
        public DateTime? DataCriacao { get; set; }
        public FinalidadeOrcamento? Finalidade { get; set; }
        public string Observacao { get; set; }

        public string ObservacaoNotaFiscal { get; set; }

        public bool? UsarObservacaoTextoLivreNotaFiscal { get; set; }

        public string CodigoDepositoOrigem { get; set; }
    }
}
