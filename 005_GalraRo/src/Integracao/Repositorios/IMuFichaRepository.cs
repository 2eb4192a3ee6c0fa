/*
 * Repository contract for MuFicha entities, mapped to MuFichaRepository, with base operations
 * only.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Domain.Orcamento.Entities.Integracao;

namespace GalraRo.Integracao.Repositorios
{
    [ObjectMap("MuFichaRepository")]
    public interface IMuFichaRepository : IRepositoryBase<MuFicha>
    {
    }
}
