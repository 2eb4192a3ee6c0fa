/*
 * Search filters for lost quotations, added to the standard search fields; the numeric filters are
 * nullable so each one can be left out of a search.
 */
using GalraRo.Comum.Contratos;
using System.Collections.Generic;

namespace GalraRo.Venda.Contratos.CotacoesPerdidas
{
    public class FiltrosCotacaoPerdidaContract : PesquisaPadraoContract
    {
        public int? CodigoCliente { get; set; }
        public IList<string> CodigosProdutos { get; set; }
        public string IdentificadorOrcamento { get; set; }
        public int? NumeroPedido { get; set; }
    }
}
