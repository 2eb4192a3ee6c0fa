using System;
using GalraRo.Fornecedor.Repositorios;
using GalraRo.Tests.Mappings;
using NHibernate;
using Xunit;

namespace GalraRo.Tests.Repositories013
{
    // FornecedorRepository on the session factory of the mappings' fixture (PostgreSQL, tables by SchemaExport).
    [Collection(nameof(SchemaExportCollection))]
    public class FornecedorRepositoryTests
    {
        private readonly SchemaExportFixture _banco;

        public FornecedorRepositoryTests(SchemaExportFixture banco) => _banco = banco;

        // Payables import (ContaPagarService) asks whether the supplier exists; codes up to 7 are reserved and never count.
        [Fact]
        public void VerificarFornecedorExisteCountsOnlyStoredSuppliersAbove7()
        {
            var codigo = new Random().Next(1000, 1000000);
            const string inserir = "insert into FORNECEDOR_R (OID, NOME) select @p0, 'f' where not exists (select 1 from FORNECEDOR_R where OID = @p0)";
            _banco.Executar(inserir, codigo);
            _banco.Executar(inserir, 5);
            var repositorio = new FornecedorRepository { SessionFactory = (ISessionFactory)_banco.SessionFactoryObject.GetObject() };

            Assert.Equal((true, false, false), (repositorio.VerificarFornecedorExiste(codigo),
                repositorio.VerificarFornecedorExiste(5), repositorio.VerificarFornecedorExiste(codigo + 1)));
        }
    }
}
