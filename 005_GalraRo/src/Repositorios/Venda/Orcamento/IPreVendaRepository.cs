/*
 * Extends IRepositoryBase for PreVenda with one paged listing driven by a
 * FiltrosPreVendasContract.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Data.Pagging;
using GalraRo.Entidades.Venda;
using GalraRo.Produto.Contratos;

namespace GalraRo.Repositorios.Venda.Orcamento
{
    [ObjectMap("PreVendaRepository")]
    public interface IPreVendaRepository : IRepositoryBase<PreVenda>
    {
        PageMessage<PreVenda> Listar(FiltrosPreVendasContract filtros);
    }
}
