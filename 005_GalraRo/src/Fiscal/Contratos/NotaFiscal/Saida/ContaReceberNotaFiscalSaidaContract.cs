/*
 * Shows a receivable of an outbound invoice, filled from either of two source types.
 */
using GalraRo.Core;
using GalraRo.Core.Reflection;
using System;

namespace GalraRo.Fiscal.Contratos.NotaFiscal.Saida
{
    public class ContaReceberNotaFiscalSaidaContract : ContractBase
    {
        public Nullable<DateTime> DataPagamento { get; set; }

        /// <summary>
        /// OriginTypeName picks the source path by source type. From ContaReceber this copies
        /// DataVencimento. From LancamentoCaixa it copies DataPagamento, so a cash entry shows its
        /// payment date in this field.
        /// </summary>
        [Map("DataVencimento", OriginTypeName = "ContaReceber")]
        [Map("DataPagamento", OriginTypeName = "LancamentoCaixa")]
        public Nullable<DateTime> DataVencimento { get; set; }

        [Map("TipoDocumento.Nome")]
        public string Documento { get; set; }

        [Map("Filial.Descricao")]
        public string Filial { get; set; }
        public string Numero { get; set; }

        /// <summary>
        /// ContaReceber supplies Situacao.Nome, while LancamentoCaixa supplies Situacao directly.
        /// </summary>
        [Map("Situacao.Nome", OriginTypeName = "ContaReceber")]
        [Map("Situacao", OriginTypeName = "LancamentoCaixa")]
        public string Situacao { get; set; }
        public double Valor { get; set; }

        /// <summary>
        /// From LancamentoCaixa the entry's Valor fills ValorPago, so a cash entry reports its full
        /// amount as paid.
        /// </summary>
        [Map("ValorPago", OriginTypeName = "ContaReceber")]
        [Map("Valor", OriginTypeName = "LancamentoCaixa")]
        public double ValorPago { get; set; }
    }
}
