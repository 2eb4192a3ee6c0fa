/*
 * Defines chart-of-accounts access, adding a bool check keyed by a source-document code.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Contabilidade;

namespace GalraRo.Repositorios.Contabilidade
{
    [ObjectMap("PlanoContasRepository")]
    public interface IPlanoContasRepository : IRepositoryBase<PlanoContas>
    {
        bool ExistePlanoDeContasForaPeriodoContabil(int codigoDocumentoOrigem);
    }
}
