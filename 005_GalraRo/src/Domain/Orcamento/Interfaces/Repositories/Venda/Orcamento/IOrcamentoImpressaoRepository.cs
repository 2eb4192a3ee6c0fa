/*
 * Declares the repository contract for budget printouts, adding a fetch of the OrcamentoImpressao
 * for one budget number.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Financeiro;
using GalraRo.Entidades.Venda;

namespace GalraRo.Domain.Orcamento.Interfaces.Repositories.Venda.Orcamento
{
    [ObjectMap("OrcamentoImpressaoRepository")]
    public interface IOrcamentoImpressaoRepository : IRepositoryBase<OrcamentoImpressao>
    {
        OrcamentoImpressao BuscarImpressao(int numeroOrcamento);
    }
}
