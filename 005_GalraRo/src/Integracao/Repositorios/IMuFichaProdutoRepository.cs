/*
 * Repository contract for MuFichaProduto entities, mapped to MuFichaProdutoRepository, base
 * operations only.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Domain.Orcamento.Entities.Integracao;

namespace GalraRo.Integracao.Repositorios
{
    [ObjectMap("MuFichaProdutoRepository")]
    public interface IMuFichaProdutoRepository : IRepositoryBase<MuFichaProduto>
    {
    }
}
