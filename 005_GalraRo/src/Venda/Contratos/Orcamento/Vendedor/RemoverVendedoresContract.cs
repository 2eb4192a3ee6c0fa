/*
 * Same shape as the add contract: one settable list of VendedorContract entries, named for
 * removal.
 */
namespace GalraRo.Venda.Contratos.Orcamento.Vendedor
{
    using System.Collections.Generic;

    using GalraRo.Core;
    using GalraRo.Vendedor.Contratos;

    public class RemoverVendedoresContract : ContractBase
    {
        public IList<VendedorContract> Vendedores { get; set; }
    }
}
