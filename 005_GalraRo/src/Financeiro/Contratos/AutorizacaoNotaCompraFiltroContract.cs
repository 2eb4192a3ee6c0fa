/*
 * Filter for authorizing purchase invoices by due-date range, supplier and branch. Every criterion
 * is nullable, so each can be left unset.
 */
using GalraRo.Comum.Contratos;
using System;

namespace GalraRo.Financeiro.Contratos
{
    public class AutorizacaoNotaCompraFiltroContract : PesquisaPadraoContract
    {
        public DateTime? VencimentoInicial { get; set; }
        public DateTime? VencimentoFinal { get; set; }
        public int? OidFornecedor { get; set; }
        public int? OidFilial { get; set; }
    }
}
