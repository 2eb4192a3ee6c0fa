/*
 * ControleRoteirizadorTransportadora repository with one lookup that takes a whole contract object
 * rather than a bare carrier code.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Domain.Orcamento.Contracts.Integracao;
using GalraRo.Domain.Orcamento.Entities.Integracao;

namespace GalraRo.Repositorios.Integracao
{
    [ObjectMap("ControleRoteirizadorTransportadoraRepository")]
    public interface IControleRoteirizadorTransportadoraRepository : IRepositoryBase<ControleRoteirizadorTransportadora>
    {
        ControleRoteirizadorTransportadora ObterPorCodigoTransportadora(ControleRoteirizadorTransportadoraContract controleRoteirizadorTransportadoraContract);
    }
}
