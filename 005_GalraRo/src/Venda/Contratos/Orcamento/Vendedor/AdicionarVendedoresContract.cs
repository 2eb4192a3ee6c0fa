/*
 * Holds one settable list of VendedorContract entries, named for adding salespeople to a quote.
 */
namespace GalraRo.Venda.Contratos.Orcamento.Vendedor
{
    using System.Collections.Generic;

    using GalraRo.Core;
    using GalraRo.Vendedor.Contratos;

    public class AdicionarVendedoresContract : ContractBase
    {
        public IList<VendedorContract> Vendedores { get; set; }
    }
}
