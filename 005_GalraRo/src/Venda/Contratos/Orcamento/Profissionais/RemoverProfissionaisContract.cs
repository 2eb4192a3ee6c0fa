/*
 * Same shape as the add contract: one settable list of ProfissionalContract entries.
 */
namespace GalraRo.Venda.Contratos.Orcamento.Profissionais
{
    using GalraRo.Core;

    using System.Collections.Generic;

    public class RemoverProfissionaisContract : ContractBase
    {
        public IList<ProfissionalContract> Profissionais { get; set; }
    }
}
