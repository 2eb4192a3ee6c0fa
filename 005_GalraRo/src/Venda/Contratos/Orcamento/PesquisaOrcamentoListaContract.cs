/*
 * Search criteria for the quote list, adding branch and seller codes and a date range to the
 * inherited PesquisaPadraoContract fields.
 */
using System;
using GalraRo.Comum.Contratos;

namespace GalraRo.Venda.Contratos.Orcamento
{
    public class PesquisaOrcamentoListaContract : PesquisaPadraoContract
    {
        public string CodigoFilial { get; set; }
        public string CodigoVendedor { get; set; }
        public DateTime DataFinal { get; set; }
        public DateTime DataInicial { get; set; }
    }
}
