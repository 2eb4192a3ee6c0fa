/*
 * Data type carrying a single CodigoCategoria, used as a list entry by EnderecoPessoaContract.
 */
using GalraRo.Core;

namespace GalraRo.Comum.Contratos
{
    public class ClassificacaoEnderecoPessoaContract : ContractBase
    {
        public int CodigoCategoria { get; set; }
    }
}
