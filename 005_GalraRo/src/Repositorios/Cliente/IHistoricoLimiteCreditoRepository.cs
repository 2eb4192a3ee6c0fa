/*
 * Defines the credit-limit history repository, adding to the base operations a listing that
 * returns one PageMessage page filtered by ListarHistoricoLimiteCreditoContract.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Cliente;
using GalraRo.Cliente.Contratos;

namespace GalraRo.Repositorios.Cliente
{
    [ObjectMap("HistoricoLimiteCreditoRepository")]
    public interface IHistoricoLimiteCreditoRepository : IRepositoryBase<HistoricoLimiteCredito>
    {
        GalraRo.Data.Pagging.PageMessage<HistoricoLimiteCredito> Listar(ListarHistoricoLimiteCreditoContract filtros);
    }
}
