using System;
using System.Linq;
using GalraRo.Produto.Contratos;
using GalraRo.Integracao.Contratos;
using GalraRo.Produto.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    // Consultar gets the stock rows from Fenix and then each row's product (ProdutoService.ObterProduto, which reads the
    // product's parameters and its offer, price and stock repositories); ListarProdutosForaEstoque asks Fenix too;
    // ConsultarEstoqueECommerce runs T-SQL (NOLOCK, CONVERT(DATETIME, ..., 103)); Salvar loads the Produto entity.
    // The stock listing for integration, the depots' stock and the reservations run here.
    [Collection(nameof(HostCollection))]
    public class EstoqueServiceHostTests
    {
        private readonly HostFixture _banco;

        public EstoqueServiceHostTests(HostFixture banco) => _banco = banco;

        // A branch's stock is listed for integration when the branch holds a stock-group datum (TipoDadoAdicional.GrupoEstoque).
        [Fact]
        public void ConsultarProdutoFilialEstoqueIntegracaoListsTheStockOfTheBranch()
        {
            _banco.Executar("insert into filialcad (oid, filial, nome) values (@p0, @p1, 'Filial 48')", 4801, "48");
            _banco.Executar("insert into pessoa (oid, razaosocial) values (@p0, 'Filial 48')", 4801);
            _banco.Executar("insert into categoria_r (oid, nome) values (@p0, 'Grupo de estoque') on conflict do nothing", 39489);
            _banco.Executar("insert into dadoadicional (oid, rtipo) values (@p0, 39489)", 4802);
            _banco.Executar("insert into aditivo (oid, ritem, rdefinicao, codigopessoa) values (@p0, @p1, @p2, 0)", 4803, 4801, 4802);
            foreach (var (codigo, descricao, confere) in new[] { ("P4801", "Tinta acrílica 18L", true), ("P4802", "Massa corrida", false) })
            {
                _banco.Executar("insert into produtocad (codpro, descr, status, pesounit, faconv, faconv3, confcodigo, qtultcomp, icmultcomp) values (@p0, @p1, 'A', 18.5, 1, 1, @p2, 0, 0)", codigo, descricao, confere);
                _banco.Executar("insert into complementoproduto (codpro, pesobruto, faconv4, vendaminima) values (@p0, 19, 1, 1)", codigo);
                _banco.Executar("insert into itemfilest (codpro, filial, id, quant, estminimo, vendaminima, qtultrec, qtmincompr) values (@p0, '48', @p1, 30, 5, 2, 0, 0)", codigo, codigo == "P4801" ? 4801 : 4802);
            }

            Assert.Equal("48 P4801 Tinta acrílica 18L 18.5 5", HostFixture.Chamar<IEstoqueService>(s => string.Join(", ",
                s.ConsultarProdutoFilialEstoqueIntegracao(new FiltroProdutoEstoqueIntegracaoContract { OidFilial = 4801, NumeroPagina = 1, TamanhoPagina = 10 })
                    .Entities.Select(e => $"{e.CodigoFilial} {e.CodigoProduto} {e.Descricao} {e.PesoLiquido.ToString(System.Globalization.CultureInfo.InvariantCulture)} {e.QuantidadeEstoqueMinimo}"))));
        }

        // The Fenix component's stock classes: a product's stock in a branch's depots (ITEMDEPEST) and the order items
        // that reserve it there (ITEMCLICAD, RESERVA 'S', what is still to be delivered); a product reserved nowhere is
        // the program's "not found".
        [Fact]
        public void ConsultarReservasProdutoListsTheOrdersReservingAProductWithItsDepotStock()
        {
            _banco.Executar("insert into itemdepest (codpro, filial, deposito, id, quant) values ('P4901', '49', 'D1', @p0, 5), ('P4901', '49', 'D2', @p1, 6), ('P4901', '50', 'D1', @p2, 9)", 4901, 4902, 4903);
            _banco.Executar("insert into cliente_r (oid, nome) values (@p0, 'Cliente 4904')", 4904);
            _banco.Inserir("pediclicad", "numped, dtpedido, sitven, codclie", 4905, new DateTime(2026, 1, 5), "A", 4904);
            _banco.Inserir("itemclicad", "item, numped, codpro, quant, quantent, filial, reserva", 4906, 4905, "P4901", 3.0, 1.0, "49", "S");
            _banco.Inserir("itemclicad", "item, numped, codpro, quant, quantent, filial, reserva", 4907, 4905, "P4901", 8.0, 0.0, "49", "N");

            Assert.Equal("11", HostFixture.Chamar<IEstoqueService>(s => s.ConsultarEstoqueDeposito("P4901", "49").ToString()));
            Assert.Equal("4905:Cliente 4904:2:11", HostFixture.Chamar<IEstoqueService>(s => string.Join(",",
                s.ConsultarReservasProduto(new FiltrosListarProdutosContract { Codigo = "P4901", CodigoFilial = "49", NumeroPagina = 1, TamanhoPagina = 10 }).Entities
                    .Select(r => $"{r.NumeroPedido}:{r.NomeCliente}:{r.QuantidadeReservada}:{r.QuantidadeDeposito}"))));
            Assert.Equal("RegisterNotFoundException: Registro não encontrado.", HostFixture.Chamar<IEstoqueService>(s =>
                s.ConsultarReservasProduto(new FiltrosListarProdutosContract { Codigo = "P4901", CodigoFilial = "50", NumeroPagina = 1, TamanhoPagina = 10 }).RowsCount.ToString()));
        }
    }
}
