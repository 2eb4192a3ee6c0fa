/*
 * Declares the repository contract for application sessions, adding a list of SessaoAplicativo
 * records under one usage session oid.
 */
using GalraRo.Core;
using GalraRo.Domain.Orcamento.Entities.Seguranca;
using GalraRo.Data;
using System.Collections.Generic;

namespace GalraRo.Domain.Orcamento.Interfaces.Repositories.Seguranca
{
    [ObjectMap("SessaoAplicativoRepository")]
    public interface ISessaoAplicativoRepository : IRepositoryBase<SessaoAplicativo>
    {
        IList<SessaoAplicativo> ObterSessoesAplicativoPorSessaoDeUso(int oidSessaoDeUso);
    }
}
