/*
 * Repository contract for ControleLiberacao entities, mapped to ControleLiberacaoRepository; it
 * adds nothing to IRepositoryBase.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Domain.Orcamento.Entities.Venda.Orcamento;

namespace GalraRo.Domain.Orcamento.Interfaces.Repositories.Venda.Orcamento
{
    [ObjectMap("ControleLiberacaoRepository")]
    public interface IControleLiberacaoRepository : IRepositoryBase<ControleLiberacao>
    {
    }
}
