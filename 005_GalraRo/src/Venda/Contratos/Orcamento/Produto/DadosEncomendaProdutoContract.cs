/*
 * Made-to-order details of one product: its code and an optional made-to-order sale type.
 */
using GalraRo.Core;

namespace GalraRo.Venda.Contratos.Orcamento.Produto
{
    public class DadosEncomendaProdutoContract : ContractBase
    {
        public string Produto { get; set; }
        public TipoVendaSobEncomenda? TipoVendaSobEncomenda { get; set; }
    }
}
