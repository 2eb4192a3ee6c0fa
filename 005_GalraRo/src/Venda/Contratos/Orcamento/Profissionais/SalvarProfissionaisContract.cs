/*
 * Same shape as the add and remove contracts: one list of ProfissionalContract entries.
 */
namespace GalraRo.Venda.Contratos.Orcamento.Profissionais
{
    using System.Collections.Generic;

    using Core;

    public class SalvarProfissionaisContract : ContractBase
    {
        public IList<ProfissionalContract> Profissionais { get; set; }
    }
}
