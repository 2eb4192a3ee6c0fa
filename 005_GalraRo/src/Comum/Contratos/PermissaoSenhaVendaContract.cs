/*
 * Data type whose only member is a list of CategoriaContract entries named Permissoes.
 */
using System.Collections.Generic;
using GalraRo.Core;

namespace GalraRo.Comum.Contratos
{
    public class PermissaoSenhaVendaContract : ContractBase
    {
        public IList<CategoriaContract> Permissoes { get; set; }
    }
}
