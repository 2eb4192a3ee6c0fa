using System.Linq;
using GalraRo.Vendedor.Contratos;
using GalraRo.Vendedor.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class VendedorServiceHostTests
    {
        private readonly HostFixture _banco;

        public VendedorServiceHostTests(HostFixture banco) => _banco = banco;

        private void Vendedor(string codigo, string nome, string filial, string gerente) =>
            _banco.Executar("insert into vendedocad (codvend, nome, filial, codger, rpessoa, tipocomi, perccomind, perccomidr, " +
                            string.Join(", ", Enumerable.Range(1, 12).Select(m => $"acucomis{m:00}, acuvenda{m:00}")) +
                            ", percomfat, percomrec, percommetaatingida, percommetanatingida) values (@p0, @p1, @p2, @p3, 0, 'I', 0, 0, " +
                            string.Join(", ", Enumerable.Repeat("0", 24)) + ", 0, 0, 0, 0)", codigo, nome, filial, (object)gerente ?? System.DBNull.Value);

        // The Fenix component's seller class lists the sellers of a branch and those a manager leads (VENDEDOCAD);
        // a branch with none is the program's "not found".
        [Fact]
        public void ListsTheSellersOfABranchAndOfAManager()
        {
            _banco.Executar("insert into filialcad (oid, filial, nome) values (@p0, @p1, 'Filial 91')", 9101, "91");
            Vendedor("V9101", "Ana 9101", "91", null);
            Vendedor("V9102", "Bruno 9102", "91", "V9101");
            Vendedor("V9103", "Carla 9103", "92", "V9101");

            Assert.Equal("V9101:Ana 9101:91:91-Filial 91:True,V9102:Bruno 9102:91:91-Filial 91:False",
                HostFixture.Chamar<IVendedorService>(s => string.Join(",", s.ListarPorFilial("91")
                    .Select(v => $"{v.Codigo}:{v.Nome}:{v.CodigoFilial}:{v.Filial}:{v.GerenciaOutrosVendedores}"))));
            Assert.Equal("V9102,V9103", HostFixture.Chamar<IVendedorService>(s => string.Join(",", s.ListarSubordinadosVendedor("V9101").Select(v => v.Codigo))));
            Assert.Equal("V9102", HostFixture.Chamar<IVendedorService>(s => string.Join(",", s.ListarSubordinadosVendedorPorFilial("V9101", "91").Select(v => v.Codigo))));
            Assert.Equal("RegisterNotFoundException: Registro não encontrado.", HostFixture.Chamar<IVendedorService>(s => s.ListarPorFilial("99").Count.ToString()));
        }

        // The seller class logs a seller in by the password (VENDEDOCAD.SENHAVEN); with no password change required
        // (NUMERO_DIAS_TROCA_SENHA_VENDEDOR 0) the service gives the seller and its branch; a password no seller has is
        // refused as a wrong password.
        [Fact]
        public void AutenticarLogsASellerInByPasswordAndRefusesAWrongOne()
        {
            _banco.InserirParametro(9111, "NUMERO_DIAS_TROCA_SENHA_VENDEDOR", "0");
            _banco.Executar("insert into filialcad (oid, filial, nome) values (@p0, @p1, 'Filial 93')", 9112, "93");
            _banco.Inserir("vendedocad", "codvend, nome, filial, senhaven", "V9113", "Dora 9113", "93", "s9113");

            Assert.Equal("V9113:Dora 9113:9112:Filial 93", HostFixture.Chamar<IVendedorService>(s =>
                s.Autenticar(new VendedorContract { SenhaVendedor = "s9113" }, null) is var v ? $"{v.Codigo}:{v.Nome}:{v.OidFilial}:{v.Filial}" : null));
            Assert.Equal("DomainLayerException: Senha de vendedor inválida.", HostFixture.Chamar<IVendedorService>(s =>
                s.Autenticar(new VendedorContract { SenhaVendedor = "x9113" }, null).Codigo));
        }
    }
}
