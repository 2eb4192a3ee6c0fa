/*
 * Declares a repository contract for Indicador records. It offers a paged listing scoped to an
 * Orcamento and a filter, plus a lookup of one Indicador by integer code.
 */
using GalraRo.Core;
using GalraRo.Data.Pagging;
using GalraRo.Entidades.Cliente;
using GalraRo.Venda.Contratos.Orcamento.Cliente;

namespace GalraRo.Repositorios.Venda.Orcamento
{
    [ObjectMap("IndicadorRepository")]
    [FenixWrapperDependent]
    public interface IIndicadorRepository
    {
        PageMessage<Indicador> Listar(Entidades.Venda.Orcamento.Orcamento orcamento, FiltrosIndicadorContract filtros);
        Indicador Obter(int codigoIndicador);
    }
}
