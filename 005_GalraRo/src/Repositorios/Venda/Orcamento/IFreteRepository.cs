/*
 * Declares a repository contract that returns one page of Frete records for a given Orcamento,
 * narrowed by a filter contract.
 */
using GalraRo.Core;
using GalraRo.Data.Pagging;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Venda.Contratos.Orcamento.Transporte;

namespace GalraRo.Repositorios.Venda.Orcamento
{
    [ObjectMap("FreteRepository")]
    [FenixWrapperDependent]
    public interface IFreteRepository
    {
        PageMessage<Frete> Listar(Entidades.Venda.Orcamento.Orcamento orcamento, FiltrosListarFretesContract filtros);
    }
}
