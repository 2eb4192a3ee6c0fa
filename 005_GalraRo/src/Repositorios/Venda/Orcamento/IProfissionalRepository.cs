/*
 * Declares a repository contract whose single member returns one page of Profissional records
 * selected by a filter contract.
 */
using GalraRo.Core;
using GalraRo.Data.Pagging;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Venda.Contratos.Orcamento.Profissionais;

namespace GalraRo.Repositorios.Venda.Orcamento
{
    [ObjectMap("ProfissionalRepository")]
    [FenixWrapperDependent]
    public interface IProfissionalRepository
    {
        PageMessage<Profissional> Listar(FiltrosListarProfissionaisContract filtros);
    }
}
