/*
 * Exposes ParametroIntegracaoTerceiros through the shared RepositoryBase with no members of its
 * own, so its operations are the ones the base class provides.
 */
using NHibernate;
using GalraRo.Data;
using GalraRo.Repositorios;
using GalraRo.Spring.Data.NHibernate;
using GalraRo.Domain.Orcamento.Entities.Integracao;
using GalraRo.Repositorios.Integracao;
using GalraRo.Integracao;
using NHibernate.Linq;
using System.Transactions;

namespace GalraRo.Integracao.Repositorios
{
    public class ParametroIntegracaoTerceirosRepository : RepositoryBase<ParametroIntegracaoTerceiros>, IParametroIntegracaoTerceirosRepository
    {

    }
}
