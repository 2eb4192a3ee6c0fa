/*
 * Repository contract for ServicoApi records, adding a lookup of one service by API number,
 * request type and route.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Domain.Orcamento.Entities.Integracao;

namespace GalraRo.Integracao.Repositorios
{
    [ObjectMap("ServicoApiRepository")]
    public interface IServicoApiRepository : IRepositoryBase<ServicoApi>
    {
        ServicoApi ObterServico(int Api, string tipoRequisicao, string rota);
    }
}
