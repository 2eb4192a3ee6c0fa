/*
 * One row of purchase invoices awaiting authorization. It carries the invoice, supplier, purchase
 * order and ledger account data, plus counters for sign-offs and approvals and paging values.
 * Amounts are decimal, and ids are long except the int counters.
 */
using GalraRo.Core;
using System;

namespace GalraRo.Financeiro.Contratos
{
    public class AutorizacaoNotaDeCompraContract : ContractBase
    {
        /// <summary>
        /// Paging values carried on each row; RowsCount is an int while RowNumber is a long.
        /// </summary>
        public int RowsCount { get; set; }

        public long RowNumber { get; set; }

        public long Oid { get; set; }

        public string Filial { get; set; }

        public string Empresa { get; set; }

        public string Codigo { get; set; }

        public string Serie { get; set; }

        /// <summary>
        /// Separate from Oid; both are long ids.
        /// </summary>
        public long Cp_Oid { get; set; }

        public long OidFornecedor { get; set; }

        public string Fornecedor { get; set; }

        public decimal ValorNaMoeda1 { get; set; }

        public string Tpo { get; set; }

        /// <summary>
        /// Emissao, Chegada and DataAprovacaoOC are nullable, but Vencimento below is not, so an
        /// unset due date is DateTime.MinValue.
        /// </summary>
        public DateTime? Emissao { get; set; }

        public DateTime? Chegada { get; set; }

        public DateTime Vencimento { get; set; }

        public string OrdemDeCompra { get; set; }

        public DateTime? DataAprovacaoOC { get; set; }

        public string AprovadorOC { get; set; }

        /// <summary>
        /// Required and completed counts sit in separate fields; nothing here compares them.
        /// </summary>
        public int Visto_necessarios { get; set; }

        public int Aprovacao_necessarios { get; set; }

        public string ContaContabil { get; set; }

        public int Quant_vistos { get; set; }

        public int Quant_aprov { get; set; }
    }
}
