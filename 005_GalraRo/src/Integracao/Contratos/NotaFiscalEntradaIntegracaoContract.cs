/*
 * Carries an entry invoice for the integration: header data such as number, series, arrival date,
 * total, branch, supplier, client, ChaveNFe, model, deposit and CFOP, together with its item list.
 */
using System;
using System.Collections.Generic;
using GalraRo.Core;

namespace GalraRo.Integracao.Contratos
{
    /// <summary>
    /// An entry invoice for an integration, one property per column of the repository's query, and
    /// its items.
    /// </summary>
    public class NotaFiscalEntradaIntegracaoContract : ContractBase
    {
        /// <summary>
        /// Each row carries TotalRecords and RowNumber beside its own data, so every invoice
        /// returned also holds the paging figures.
        /// </summary>
        public int TotalRecords { get; set; }
        public long RowNumber { get; set; }
        public int Codigo { get; set; }
        public string Numero { get; set; }
        public string Serie { get; set; }
        public string Tpo { get; set; }
        /// <summary>
        /// DataChegada and ValorTotal are nullable, so an invoice without them keeps null rather
        /// than a default date or zero.
        /// </summary>
        public DateTime? DataChegada { get; set; }
        public decimal? ValorTotal { get; set; }
        public int OidFilial { get; set; }
        public string CnpjCpfFornecedor { get; set; }
        public string RazaoSocialFornecedor { get; set; }
        public string CpfCnpjCliente { get; set; }
        public string NomeCliente { get; set; }
        public string ChaveNFe { get; set; }
        public string Modelo { get; set; }
        public string CodigoDeposito { get; set; }
        public string CFOP { get; set; }
        public IList<ItemNotaFiscalEntradaIntegracaoContract> Itens { get; set; }
    }
}
