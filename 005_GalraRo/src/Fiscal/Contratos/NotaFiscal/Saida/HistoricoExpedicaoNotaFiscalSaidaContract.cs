/*
 * One shipping-history event: who was responsible, situation, carrier name from
 * Transportadora.Nome, dates and notes.
 */
using GalraRo.Core;
using GalraRo.Core.Reflection;
using System;

namespace GalraRo.Fiscal.Contratos.NotaFiscal.Saida
{
    public class HistoricoExpedicaoNotaFiscalSaidaContract : ContractBase
    {
        public string Responsavel { get; set; }
        public string DescricaoSituacao { get; set; }

        [Map("Transportadora.Nome")]
        public string Transportadora { get; set; }
        public string Usuario { get; set; }
        /// <summary>
        /// Not nullable, unlike the forecast date, so every event carries a date.
        /// </summary>
        public DateTime Data { get; set; }
        public Nullable<DateTime> DataPrevisaoEntrega { get; set; }
        public string Observacao { get; set; }
        public string Texto { get; set; }
    }
}
