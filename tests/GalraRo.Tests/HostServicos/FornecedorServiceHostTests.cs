using GalraRo.Fornecedor.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class FornecedorServiceHostTests
    {
        private readonly HostFixture _banco;

        public FornecedorServiceHostTests(HostFixture banco) => _banco = banco;

        // Searching suppliers goes to the Fenix system (InvokeContext), whose stand-in holds none: getting a supplier by
        // its code is the reading that goes to the database.
        [Fact]
        public void GivesASupplierByItsCodeAndNothingForAnUnknownCode()
        {
            _banco.Executar("insert into item (oid, nome) values (@p0, 'Fornecedor 6191')", 6191);
            _banco.Executar("insert into pessoa (oid, identificador, razaosocial) values (@p0, '12345678000190', 'Fornecedor Ltda')", 6191);

            Assert.Equal("6191:Fornecedor 6191:Fornecedor Ltda:12345678000190", HostFixture.Chamar<IFornecedorService>(s =>
                s.Obter(6191) is var f ? $"{f.Codigo}:{f.Nome}:{f.RazaoSocial}:{f.CpfCnpj}" : null));
            Assert.Equal("nenhum", HostFixture.Chamar<IFornecedorService>(s => s.Obter(6199)?.Nome ?? "nenhum"));
        }
    }
}
