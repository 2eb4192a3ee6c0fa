/*
 * Declares a repository contract that returns one page of TipoEntregaOrcamento records for an
 * Orcamento, narrowed by a FiltrosListarTiposEntregaContract.
 */
using GalraRo.Core;
using GalraRo.Data.Pagging;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Venda.Contratos.Orcamento.Transporte;

namespace GalraRo.Repositorios.Venda.Orcamento
{
    [ObjectMap("TipoEntregaOrcamentoRepository")]
    [FenixWrapperDependent]
    public interface ITipoEntregaOrcamentoRepository
    {
        PageMessage<TipoEntregaOrcamento> Listar(Entidades.Venda.Orcamento.Orcamento orcamento, FiltrosListarTiposEntregaContract filtros);
    }
}
