/*
 * Repository contract for Pagamento entities, mapped to PagamentoRepository, base operations only.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Financeiro;

namespace GalraRo.Repositorios.Financeiro
{
    [ObjectMap("PagamentoRepository")]
    public interface IPagamentoRepository : IRepositoryBase<Pagamento>
    {
    }
}
