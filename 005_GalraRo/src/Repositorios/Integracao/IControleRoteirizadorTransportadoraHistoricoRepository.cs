/*
 * Repository contract for ControleRoteirizadorTransportadoraHistorico entities, mapped to
 * ControleRoteirizadorTransportadoraHistoricoRepository, adding nothing to IRepositoryBase.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Domain.Orcamento.Entities.Integracao;

namespace GalraRo.Repositorios.Integracao
{
    [ObjectMap("ControleRoteirizadorTransportadoraHistoricoRepository")]
    public interface IControleRoteirizadorTransportadoraHistoricoRepository : IRepositoryBase<ControleRoteirizadorTransportadoraHistorico>
    {
    }
}
