/*
 * One item of a price simulation: supplier, payment form, unit and input, validity, minimum
 * purchase and delivery term, and the list, invoice, cost and sale prices. It also holds tax
 * substitution, zero margin, markup and its composition entries. Amounts are decimal here, unlike
 * the double amounts in most of these budget contracts.
 */
using GalraRo.Core;
using System;
using System.Collections.Generic;

namespace GalraRo.Venda.Contratos.Orcamento
{
    public class SimulacaoPrecoItemContract : ContractBase
    {
        public int OidPesquisa { get; set; }
        public int OidFornecedor { get; set; }
        public string Fornecedor { get; set; }
        public int OidFormaDePagamento { get; set; }
        public string FormaDePagamento { get; set; }
        public int OidUnidade { get; set; }
        public string Unidade { get; set; }
        public int OidInsumo { get; set; }
        public string DescricaonInsumo { get; set; }
        public string CodigoInsumo { get; set; }
        /// <summary>
        /// This field is not nullable, so an unset validity is DateTime.MinValue.
        /// </summary>
        public DateTime Validade { get; set; }
        public decimal QuantidadeMinimaCompra { get; set; }
        public int PrazoEntrega { get; set; }
        public decimal PrecoLista { get; set; }
        public decimal PrecoNotaFiscal { get; set; }
        public decimal ValorSubstituicaoTributaria { get; set; }
        public decimal ValorSubstituicaoTributariaAntecipada { get; set; }
        public decimal PrecoCusto { get; set; }
        public decimal MargemZero { get; set; }
        public decimal PrecoVenda { get; set; }
        public decimal PrecoVendaInformado { get; set; }
        public decimal Markup { get; set; }
        /// <summary>
        /// Holds ComposicaoSimulacaoPrecoItemContract entries, whose decimal Valor matches the
        /// amounts here.
        /// </summary>
        public IList<ComposicaoSimulacaoPrecoItemContract> Composicao { get; set; }
    }
}
