/*
 * Holds one settable list of ProfissionalContract entries, named for adding professionals to a
 * quote.
 */
namespace GalraRo.Venda.Contratos.Orcamento.Profissionais
{
    using System.Collections.Generic;

    using GalraRo.Core;

    public class AdicionarProfissionaisContract : ContractBase
    {
        public IList<ProfissionalContract> Profissionais { get; set; }
    }
}
