/*
 * Supplies the entity, NHibernate mapping, repository, rules and services that the data tests
 * resolve by their ObjectMap names. The services show three transaction setups on one repository:
 * a save that can throw after writing, a read-only rename, and an outer save that calls an inner
 * service in its own RequiresNew transaction and then throws. Every repository access goes through
 * DomainBase's static Repository.
 */
using System;
using System.Data;
using FluentNHibernate.Mapping;
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Spring.Data;
using GalraRo.Spring.Data.NHibernate;
using Spring.Transaction;
using Spring.Transaction.Interceptor;

namespace GalraRo.Tests.Data
{
    // A tiny entity with its mapping, repository, rules and service, wired by objects-data.xml.
    public class DataTestEntity : DomainBaseGeneric<DataTestEntity, IDataTestRepository, int>, ITransformable
    {
        public virtual int Id { get; set; }
        public virtual string Nome { get; set; }
        public virtual bool Transforming { get; set; }
    }

    public class DataTestEntityMap : ClassMap<DataTestEntity>
    {
        public DataTestEntityMap()
        {
            Table("data_test_entity");
            Not.LazyLoad();
            // Identity generation has the database assign Id on insert, which is why the services
            // can return entidade.Id right after SaveOrUpdate.
            Id(e => e.Id).GeneratedBy.Identity();
            Map(e => e.Nome);
        }
    }

    [ObjectMap("DataTestRepository")]
    public interface IDataTestRepository : IRepositoryBase<DataTestEntity>
    {
    }

    public class DataTestRepository : RepositoryBase<DataTestEntity>, IDataTestRepository
    {
    }

    [ObjectMap("DataTestRules")]
    public interface IDataTestRules
    {
    }

    public class DataTestRules : IDataTestRules
    {
    }

    [ObjectMap("DataTestService")]
    public interface IDataTestService
    {
        int Salvar(string nome, bool falhar);
        void Renomear(int id, string nome);
        int SalvarEmNovaTransacaoEFalhar(string nome, string nomeInterno);
    }

    public class DataTestService : IDataTestService
    {
        /// <summary>
        /// Reads the repository from DomainBase on each use instead of holding its own reference.
        /// </summary>
        private static IDataTestRepository Repository => DomainBase<DataTestEntity, IDataTestRepository, IDataTestRules>.Repository;

        /// <summary>
        /// The exception thrown after SaveOrUpdate is what lets the tests check that the write is
        /// rolled back.
        /// </summary>
        [Transaction(IsolationLevel.ReadUncommitted)]
        public int Salvar(string nome, bool falhar)
        {
            var entidade = new DataTestEntity { Nome = nome };
            Repository.SaveOrUpdate(entidade);
            if (falhar)
                throw new InvalidOperationException("falhou depois de gravar");
            return entidade.Id;
        }

        /// <summary>
        /// Changes a loaded entity inside a read-only transaction, and the tests expect the change
        /// not to be stored.
        /// </summary>
        [Transaction(ReadOnly = true)]
        public void Renomear(int id, string nome) => Repository.Get(id).Nome = nome;

        [Transaction]
        public int SalvarEmNovaTransacaoEFalhar(string nome, string nomeInterno)
        {
            Repository.SaveOrUpdate(new DataTestEntity { Nome = nome });
            // Resolved through ObjectFactory rather than created with new, so the call goes to the
            // container's object. The inner id is then carried in the exception message as the
            // outer transaction fails.
            var interno = GalraRo.Spring.ObjectFactory.GetObject<IDataTestInnerService>().Salvar(nomeInterno);
            throw new InvalidOperationException(interno.ToString());
        }
    }

    [ObjectMap("DataTestInnerService")]
    public interface IDataTestInnerService
    {
        int Salvar(string nome);
    }

    public class DataTestInnerService : IDataTestInnerService
    {
        /// <summary>
        /// RequiresNew gives this save its own transaction, which the tests expect to commit even
        /// when the caller's transaction rolls back.
        /// </summary>
        [Transaction(TransactionPropagation.RequiresNew)]
        public int Salvar(string nome)
        {
            var entidade = new DataTestEntity { Nome = nome };
            DomainBase<DataTestEntity, IDataTestRepository, IDataTestRules>.Repository.SaveOrUpdate(entidade);
            return entidade.Id;
        }
    }
}
