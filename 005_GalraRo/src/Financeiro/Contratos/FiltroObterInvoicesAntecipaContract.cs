/*
 * Filter for fetching Antecipa invoices by buyer, a change-date window, supplier document or id,
 * and payable id. NumeroPagina and TamanhoPagina page the results.
 */
using System;

namespace GalraRo.Financeiro.Contratos
{
    public class FiltroObterInvoicesAntecipaContract
    {
        public int IdComprador { get; set; }
        public DateTime DataInicialAlteracao { get; set; }
        public DateTime DataFinalAlteracao { get; set; }
        public string CpfCnpjFornecedor { get; set; }
        public int IdFornecedor { get; set; }
        public int IdContaPagar { get; set; }
        public int NumeroPagina { get; set; }
        public int TamanhoPagina { get; set; }
    }
}
