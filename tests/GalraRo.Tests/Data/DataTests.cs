/*
 * Runs repository, transaction and paging behaviour against a real database. Every test body
 * executes through SpringDomain.Run with data-test.config, so ObjectFactory and the repository
 * resolve inside that domain. Each body returns one summary string, which the test compares as a
 * whole. Names get a GUID suffix, so rows left by earlier runs do not affect the counts.
 */
using System;
using System.Linq;
using GalraRo.Data.Pagging;
using GalraRo.Spring;
using GalraRo.Spring.Data;
using GalraRo.Spring.Data.NHibernate;
using GalraRo.Tests.Spring;
using NHibernate.Criterion;
using Xunit;

namespace GalraRo.Tests.Data
{
    // Run against the PostgreSQL stand-in started by stubs/sql/setup-db.sh, through ObjectFactory in an AppDomain
    // whose spring context is objects-data.xml (data-test.config).
    public class DataTests
    {
        /// <summary>
        /// Run takes and returns a string, which is why each test formats its findings as text.
        /// </summary>
        private static string Run(Func<string> call) => SpringDomain.Run(call, "Data/data-test.config");

        private static IDataTestRepository Repository => ObjectFactory.GetObject<IDataTestRepository>();

        /// <summary>
        /// Appends the GUID as 32 hex digits without hyphens (the "N" format), so names from
        /// different runs do not collide.
        /// </summary>
        private static string Unico(string prefixo) => prefixo + Guid.NewGuid().ToString("N");

        [Fact]
        public void TransactionMethodCommitsAndRollsBackWhenItThrows() =>
            Assert.Equal("commit True, rollback 0", Run(() =>
            {
                var service = ObjectFactory.GetObject<IDataTestService>();
                var nome = Unico("commit");
                var id = service.Salvar(nome, false);
                var falhou = Unico("rollback");
                // The second call throws after saving. Catching the exception lets the test count
                // the rows with that name and expect none.
                try { service.Salvar(falhou, true); } catch (InvalidOperationException) { }
                return $"commit {Repository.Get(id).Nome == nome}, rollback {Repository.List("Nome", falhou).Count}";
            }));

        [Fact]
        public void ReadOnlyDoesNotFlushAndRequiresNewSurvivesTheOuterRollback() =>
            Assert.Equal("read-only True, outer 0, inner 1", Run(() =>
            {
                var service = ObjectFactory.GetObject<IDataTestService>();
                var nome = Unico("leitura");
                var id = service.Salvar(nome, false);
                // The rename happens in a read-only transaction, and the test expects the stored
                // name to stay as it was.
                service.Renomear(id, "alterado");
                string externo = Unico("externo"), interno = Unico("interno");
                // The outer save is rolled back by the exception, while the inner RequiresNew save
                // remains, giving the expected counts of 0 and 1.
                try { service.SalvarEmNovaTransacaoEFalhar(externo, interno); } catch (InvalidOperationException) { }
                return $"read-only {Repository.Get(id).Nome == nome}, outer {Repository.List("Nome", externo).Count}, inner {Repository.List("Nome", interno).Count}";
            }));

        [Fact]
        public void DomainBaseSavesAndGetsThroughTheContainersRepository() =>
            Assert.Equal("True True", Run(() =>
            {
                var entidade = new DataTestEntity { Nome = Unico("dominio") };
                entidade.SaveOrUpdate();
                var rules = DomainBase<DataTestEntity, IDataTestRepository, IDataTestRules>.Rules;
                // Get is called on a fresh entity, so the lookup depends on the shared repository
                // rather than on instance data. Rules must be the very object the container hands
                // out.
                return $"{new DataTestEntity().Get(entidade.Id).Nome == entidade.Nome} {ReferenceEquals(rules, ObjectFactory.GetObject<IDataTestRules>())}";
            }));

        [Fact]
        public void PagingCountsAllRowsAndReturnsTheRequestedPage() =>
            Assert.Equal("criteria 5: 3,4; query-over 5: 2", Run(() =>
            {
                var prefixo = Unico("pagina");
                for (var i = 0; i < 5; i++)
                    Repository.SaveOrUpdate(new DataTestEntity { Nome = prefixo + i });

                var criteria = DetachedCriteria.For<DataTestEntity>().Add(Restrictions.Like("Nome", prefixo + "%"));
                // Five rows sorted by Nome with page 2 of size 3 hold the rows with suffixes 3 and
                // 4, while RowsCount still counts all 5.
                var pagina = Repository.Page(criteria, new PageMessage { ActualPage = 2, PageSize = 3 }, "Id", Order.Asc("Nome"));
                // The cast to IQueryOver allows the query-over Page extension to be used, and its
                // second page holds the remaining 2 of 5 rows.
                var query = (NHibernate.IQueryOver<DataTestEntity, DataTestEntity>)Repository.SelectQuery<DataTestEntity>(e => e.Nome.IsLike(prefixo + "%"));
                var paginaQuery = query.Page(new PageMessage { ActualPage = 2, PageSize = 3 });
                return $"criteria {pagina.RowsCount}: {string.Join(",", pagina.Entities.Select(e => e.Nome.Substring(prefixo.Length)))}; " +
                       $"query-over {paginaQuery.RowsCount}: {paginaQuery.Entities.Count}";
            }));

        [Fact]
        public void PagingPastTheLastPageGivesAnEmptyPage() =>
            Assert.Equal("criteria 5: 0; query-over 5: 0", Run(() =>
            {
                var prefixo = Unico("alem");
                for (var i = 0; i < 5; i++)
                    Repository.SaveOrUpdate(new DataTestEntity { Nome = prefixo + i });

                var criteria = DetachedCriteria.For<DataTestEntity>().Add(Restrictions.Like("Nome", prefixo + "%"));
                // Page 4 of size 3 starts at row 9, past the 5 rows, so both paths give an empty
                // page while RowsCount still reports 5.
                var pagina = Repository.Page(criteria, new PageMessage { ActualPage = 4, PageSize = 3 }, "Id", Order.Asc("Nome"));
                var query = (NHibernate.IQueryOver<DataTestEntity, DataTestEntity>)Repository.SelectQuery<DataTestEntity>(e => e.Nome.IsLike(prefixo + "%"));
                var paginaQuery = query.Page(new PageMessage { ActualPage = 4, PageSize = 3 });
                return $"criteria {pagina.RowsCount}: {pagina.Entities.Count}; query-over {paginaQuery.RowsCount}: {paginaQuery.Entities.Count}";
            }));
    }
}
