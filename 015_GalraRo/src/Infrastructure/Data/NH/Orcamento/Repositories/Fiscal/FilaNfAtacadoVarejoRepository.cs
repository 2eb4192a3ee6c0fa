/*
 * Repository for FilaNfAtacadoVarejo entities with an empty body, so every query and write it
 * offers comes from RepositoryBase.
 */
using GalraRo.Domain.Orcamento.Entities.Fiscal;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Fiscal;
using GalraRo.Spring.Data.NHibernate;

namespace GalraRo.Infrastructure.Data.NH.Orcamento.Repositories.Fiscal
{
    public class FilaNfAtacadoVarejoRepository : RepositoryBase<FilaNfAtacadoVarejo>, IFilaNfAtacadoVarejoRepository
    {
    }
}
