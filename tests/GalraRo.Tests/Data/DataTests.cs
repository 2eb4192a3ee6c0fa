using System;
using System.Linq;
using GalraRo.Data.Pagging;
using GalraRo.Spring;
using GalraRo.Spring.Data;
using GalraRo.Spring.Data.NHibernate;
using NHibernate.Criterion;
using Xunit;

namespace GalraRo.Tests.Data
{
    // Run against the PostgreSQL stand-in started by stubs/sql/setup-db.sh, through ObjectFactory and objects-data.xml.
    public class DataTests
    {
        private static IDataTestRepository Repository => ObjectFactory.GetObject<IDataTestRepository>();

        private static string Unico(string prefixo) => prefixo + Guid.NewGuid().ToString("N");

        [Fact]
        public void TransactionMethodCommitsAndRollsBackWhenItThrows()
        {
            var service = ObjectFactory.GetObject<IDataTestService>();
            var nome = Unico("commit");
            var id = service.Salvar(nome, false);
            Assert.Equal(nome, Repository.Get(id).Nome);

            var falhou = Unico("rollback");
            Assert.Throws<InvalidOperationException>(() => service.Salvar(falhou, true));
            Assert.Empty(Repository.List("Nome", falhou));
        }

        [Fact]
        public void ReadOnlyDoesNotFlushAndRequiresNewSurvivesTheOuterRollback()
        {
            var service = ObjectFactory.GetObject<IDataTestService>();
            var nome = Unico("leitura");
            var id = service.Salvar(nome, false);
            service.Renomear(id, "alterado");
            Assert.Equal(nome, Repository.Get(id).Nome);

            string externo = Unico("externo"), interno = Unico("interno");
            Assert.Throws<InvalidOperationException>(() => service.SalvarEmNovaTransacaoEFalhar(externo, interno));
            Assert.Empty(Repository.List("Nome", externo));
            Assert.Single(Repository.List("Nome", interno));
        }

        [Fact]
        public void DomainBaseSavesAndGetsThroughTheContainersRepository()
        {
            var entidade = new DataTestEntity { Nome = Unico("dominio") };
            entidade.SaveOrUpdate();
            Assert.Equal(entidade.Nome, new DataTestEntity().Get(entidade.Id).Nome);
            Assert.Same(ObjectFactory.GetObject<IDataTestRules>(), DomainBase<DataTestEntity, IDataTestRepository, IDataTestRules>.Rules);
        }

        [Fact]
        public void PagingCountsAllRowsAndReturnsTheRequestedPage()
        {
            var prefixo = Unico("pagina");
            for (var i = 0; i < 5; i++)
                Repository.SaveOrUpdate(new DataTestEntity { Nome = prefixo + i });

            var criteria = DetachedCriteria.For<DataTestEntity>().Add(Restrictions.Like("Nome", prefixo + "%"));
            var pagina = Repository.Page(criteria, new PageMessage { ActualPage = 2, PageSize = 3 }, "Id", Order.Asc("Nome"));
            Assert.Equal(5, pagina.RowsCount);
            Assert.Equal(new[] { prefixo + 3, prefixo + 4 }, pagina.Entities.Select(e => e.Nome));

            var query = (NHibernate.IQueryOver<DataTestEntity, DataTestEntity>)Repository.SelectQuery<DataTestEntity>(e => e.Nome.IsLike(prefixo + "%"));
            var paginaQuery = query.OrderBy(e => e.Nome).Asc.Page(new PageMessage { ActualPage = 2, PageSize = 3 });
            Assert.Equal(5, paginaQuery.RowsCount);
            Assert.Equal(2, paginaQuery.Entities.Count);
        }
    }
}
