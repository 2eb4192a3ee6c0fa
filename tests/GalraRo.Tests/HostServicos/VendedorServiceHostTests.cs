using System.Linq;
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
    }
}
