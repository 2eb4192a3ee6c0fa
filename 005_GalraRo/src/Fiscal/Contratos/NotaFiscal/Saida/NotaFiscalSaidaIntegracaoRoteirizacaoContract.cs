/*
 * Carries outbound invoices for routing integration, with a filter contract for paged queries and
 * an item line shape. The main contract trims the invoice number on read. Its paging counters are
 * left out of JSON, so they serve the query side only.
 */
using GalraRo.Comum.Contratos;
using System;
using System.Collections.Generic;

namespace GalraRo.Fiscal.Contratos.NotaFiscal.Saida
{
    public class FiltrosNotaFiscalSaidaIntegracaoRoteirizacaoContract : PesquisaPadraoContract
    {
        /// <summary>
        /// All filters are nullable, so an unset filter can be left out of the query.
        /// </summary>
        public int? OidIntegracao { get; set; }
        public DateTime? DataEmissaoInicial { get; set; }
        public DateTime? DataEmissaoFinal { get; set; }
        public int? NumeroPedido { get; set; }
        public int? NumeroRemessa { get; set; }
    }

    public class ItemNotaFiscalIntegracaoContract
    {
        public string CodigoProduto { get; set; }
        public int IdItem { get; set; }
        public int ItemPedido { get; set; }
        public decimal Quantidade { get; set; }
    }

    public class NotaFiscalSaidaIntegracaoRoteirizacaoContract
    {
        private string _numeroNotaFiscal;
        /// <summary>
        /// The setter stores the raw value and the getter trims it on each read. A null stays null
        /// through the null-conditional operator, so "123  " is stored as given and read as "123".
        /// </summary>
        public string NumeroNotaFiscal
        {
            get
            {
                return _numeroNotaFiscal?.Trim();
            }
            set
            {
                _numeroNotaFiscal = value;
            }
        }
        public string SerieNotaFiscal { get; set; }
        public string ModeloNotaFiscal { get; set; }
        public int NumeroPedido { get; set; }
        public int Remessa { get; set; }
        public int NumeroOrdem { get; set; }
        public int NumeroCarga { get; set; }
        public string SituacaoNFe { get; set; }
        public IList<ItemNotaFiscalIntegracaoContract> Itens { get; set; }

        /// <summary>
        /// These three paging counters carry JsonIgnore, so Json.NET neither writes nor reads them.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public int RowsCount { get; set; }
        [Newtonsoft.Json.JsonIgnore]
        public long RowNumber { get; set; }
        [Newtonsoft.Json.JsonIgnore]
        public long TotalRecords { get; set; }
    }
}
