/*
 * One settled receivable document with its due and payment dates, days late, and amounts as
 * decimals. It also has a profit-and-loss flag and paging values. Total is a plain settable field,
 * and no code here computes it from the other amounts.
 */
using GalraRo.Core;
using System;

namespace GalraRo.Financeiro.Contratos
{
    public class DocumentosQuitadosContract : ContractBase
    {
        public int OidContaReceber { get; set; }

        public string Numero { get; set; }

        /// <summary>
        /// Vencimento, Pagamento and Emissao are non-nullable, so any that are unset read as
        /// DateTime.MinValue.
        /// </summary>
        public DateTime Vencimento { get; set; }

        public DateTime Pagamento { get; set; }

        /// <summary>
        /// Stored as given; it is not derived here from the two dates.
        /// </summary>
        public int DiasAtraso { get; set; }

        public decimal ValorNaMoeda1 { get; set; }

        public decimal BaixaParcial { get; set; }

        public decimal Encargos { get; set; }

        public decimal Descontos { get; set; }

        public decimal Total { get; set; }

        public string Descricao { get; set; }

        public string Observacao { get; set; }

        public bool LucrosEPerdas { get; set; }

        public DateTime Emissao { get; set; }

        public string TipoDocumentoRecebimento { get; set; }

        /// <summary>
        /// Paging values: RowsCount is an int, while RowNumber and TotalRecords are long.
        /// </summary>
        public int RowsCount { get; set; }

        public long RowNumber { get; set; }

        public long TotalRecords { get; set; }
    }
}
