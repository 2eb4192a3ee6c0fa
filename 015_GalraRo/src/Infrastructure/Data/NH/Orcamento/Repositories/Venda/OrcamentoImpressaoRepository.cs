/*
 * Loads the print data for a budget by its number and fills in its destination branch as a
 * Cliente. BuscarImpressao reads OrcamentoImpressao read-only. If the record has a
 * CodigoFilialDestino, the method resolves the Filial through the branch repository and then loads
 * the Cliente whose key equals that branch's Oid. GetGeneratedSql turns an ICriteria into its SQL
 * text by building a CriteriaLoader directly.
 */
using System.Linq;
using GalraRo.Data;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Venda.Orcamento;
using GalraRo.Entidades.Cliente;
using GalraRo.Entidades.Empresa;
using GalraRo.Entidades.Venda;
using GalraRo.Regras.Cliente;
using GalraRo.Repositorios.Cliente;
using GalraRo.Repositorios.Empresa;
using GalraRo.Spring.Data;
using GalraRo.Spring.Data.NHibernate;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Impl;
using NHibernate.Loader.Criteria;
using NHibernate.Persister.Entity;
using System.Data;
using Spring.Transaction.Interceptor;

namespace GalraRo.Infrastructure.Data.NH.Orcamento.Repositories.Venda
{
    public class OrcamentoImpressaoRepository : RepositoryBase<OrcamentoImpressao>, IOrcamentoImpressaoRepository
    {
        public OrcamentoImpressao BuscarImpressao(int numeroOrcamento)
        {
            OrcamentoImpressao pedidoAlias = null;

            // ReadOnly stops NHibernate from tracking changes to the loaded instance, so the
            // FilialDestino assignment below is not flushed. SingleOrDefault returns null when no
            // row has the number and throws when more than one does.
            var orcamentoImpressao = Session.QueryOver(() => pedidoAlias).Where(p => p.Numero == numeroOrcamento).ReadOnly().SingleOrDefault();

            // A missing budget or a blank branch code is returned just as it was loaded.
            if (orcamentoImpressao != null && !string.IsNullOrWhiteSpace(orcamentoImpressao.CodigoFilialDestino))
            {
                // Both repositories are reached through the static Repository property of
                // DomainBaseNoRules and DomainBase. The Cliente lookup uses the Oid of the branch
                // found here.
                Filial filialDestino = DomainBaseNoRules<Filial, IFilialRepository>.Repository.Obter(orcamentoImpressao.CodigoFilialDestino);

                // If no branch matches the code, FilialDestino is left as loaded.
                if (filialDestino != null)
                {
                    orcamentoImpressao.FilialDestino = DomainBase<Entidades.Cliente.Cliente, IClienteRepository, IClienteRules>.Repository.Obter(filialDestino.Oid);
                }
            }

            return orcamentoImpressao;
        }

        /// <summary>
        /// Casts the criteria, its session and the session factory to their NHibernate
        /// implementation classes, so any other implementation fails with InvalidCastException. It
        /// builds the loader from the first implementor of the criteria's entity and the session's
        /// enabled filters, then returns the loader's SqlString as text.
        /// </summary>
        private string GetGeneratedSql(ICriteria criteria)
        {
            //NHibernate magic to get the SQL
            CriteriaImpl c = (CriteriaImpl)criteria;
            SessionImpl s = (SessionImpl)c.Session;
            SessionFactoryImpl factory = (SessionFactoryImpl)s.SessionFactory;
            string[] implementors = factory.GetImplementors(c.EntityOrClassName);
            CriteriaLoader loader = new CriteriaLoader((IOuterJoinLoadable)factory.GetEntityPersister(implementors[0]), factory, c, implementors[0], s.EnabledFilters);

            return loader.SqlString.ToString();
        }
    }
}
