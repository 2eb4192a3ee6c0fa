/*
 * Exercises, through the host's services, what can be done to a quotation's items: adding,
 * reordering and deleting them, editing each field, markups, lot reservations, paint prices,
 * out-of-stock products, orders to suppliers, date replication and the wrapper's item use case.
 * Each test inserts its rows through the shared HostFixture, opens a quotation with Iniciar or
 * OrcamentoNoHost.Iniciar, and runs its whole sequence of service calls inside one
 * OrcamentoNoHost.Chamar lambda, which receives the quotation's identifier and the service. The
 * lambda folds every answer into one string, so each test ends in a single comparison against a
 * text whose numbers follow from the rows inserted. Refusals are compared by their message text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalraRo.Application.Orcamento.CasosDeUso.Orcamento.AdicionarItensWrapperUseCase;
using GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento.ItemOrcamento;
using GalraRo.Infrastructure.CC.Core;
using GalraRo.Produto.Contratos;
using GalraRo.Venda;
using GalraRo.Venda.Contratos.Orcamento;
using GalraRo.Venda.Contratos.Orcamento.Produto;
using GalraRo.Venda.Contratos.Orcamento.Transporte;
using GalraRo.Venda.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    // The operations on a quotation's items through the host, on a quotation made by the life's steps (OrcamentoNoHost) on
    // the Fenix component's stand-in.
    [Collection(nameof(HostCollection))]
    public class OrcamentoItensHostTests
    {
        /// <summary>
        /// Shared by every test class in HostCollection, so rows a test inserts stay in the
        /// database for the others; that is why the inserts below are guarded or use codes of this
        /// class's own.
        /// </summary>
        private readonly HostFixture _banco;

        public OrcamentoItensHostTests(HostFixture banco) => _banco = banco;

        // Products of this class's own: a brick that costs 1.25 and sells at 2.00, a tile without a cost, a paint; a seller
        // of its own with a password.
        private const string Tijolo = "28A", Telha = "28B", Tinta = "28T", Vendedor = "V28";

        /// <summary>
        /// Runs OrcamentoNoHost.Iniciar first, adds this class's products and seller once, then
        /// opens a fresh sale quotation at OrcamentoNoHost.Filial for seller V28 and returns its
        /// identifier, so each test that calls it works on a quotation of its own.
        /// </summary>
        private string Iniciar()
        {
            OrcamentoNoHost.Iniciar(_banco);
            // The brick's row stands for all four rows: they are inserted together, so finding it
            // means the tile, paint and seller exist too, and a second call inserts nothing.
            if (Convert.ToInt32(_banco.Executar("select count(*) from produtocad where codpro = @p0", Tijolo)) == 0)
            {
                _banco.Inserir("produtocad", "codpro, descr, unid1, precoven, precocomp", Tijolo, "Tijolo 28", "UN", 2d, 1.25d);
                _banco.Inserir("produtocad", "codpro, descr, unid1, precoven", Telha, "Telha 28", "UN", 3d);
                _banco.Inserir("produtocad", "codpro, descr, unid1, precoven", Tinta, "Tinta 28", "GL", 80d);
                // The password stored here is the one ObterMarkup must be given to open the
                // quotation's markup.
                _banco.Inserir("vendedocad", "codvend, nome, filial, areavend, senhaven", Vendedor, "Vera 28", "F16", 1602, "2828");
            }
            // Only the identifier is kept; every later call finds the quotation by it.
            return HostFixture.Chamar<IOrcamentoService>(s => s.IniciarOrcamento(OrcamentoNoHost.Filial, Vendedor, TiposOrcamento.Venda).IdentificadorOrcamento);
        }

        /// <summary>
        /// Builds the contract that adds one product; a colour code is wrapped in a
        /// CorProdutoContract only when one is given, so plain products carry a null CorTinta.
        /// </summary>
        private static CriarItemOrcamentoContract Item(string codigo, double quantidade, string cor = null) =>
            new CriarItemOrcamentoContract { Codigo = codigo, Quantidade = quantidade, CorTinta = cor == null ? null : new CorProdutoContract { Codigo = cor } };

        /// <summary>
        /// Renders items as code:order:delivery type in OrdemItem order, so the text does not
        /// depend on the order the service returns them in; an item with no delivery type ends in a
        /// bare colon, as in P16A:1:.
        /// </summary>
        private static string Itens(IEnumerable<ItemOrcamentoContract> itens) =>
            string.Join(",", itens.OrderBy(i => i.OrdemItem).Select(i => $"{i.CodigoProduto}:{i.OrdemItem}:{i.CodigoTipoEntrega}"));

        // Four screws (10.00) and two nuts (2.50): the nuts' delivery type changed, the items reordered, the screws deleted
        // (the total falls to the nuts'); an unknown item is the component's refusal.
        [Fact]
        public void AlterarTipoEntregaReordenarAndExcluirItensWorkOnTheItems()
        {
            // The delivery type "E": a category under 19100 (as OrcamentoEntregaPrecosHostTests puts it in).
            _banco.Executar("insert into categoria_r (oid, nome, nomeinterno, rsuper) select 19102, 'Expedição', 'E', 19100 where not exists (select 1 from categoria_r where oid = 19102)");
            // Works on the quotation OrcamentoNoHost.Iniciar returns rather than one opened by
            // Iniciar, and adds OrcamentoNoHost's screws and nuts to it.
            var identificador = OrcamentoNoHost.Iniciar(_banco);

            // The expected text traces each step: 4 screws and 2 nuts total 12.5 (10.00 + 2.50);
            // after the type change the nuts carry E; after reordering the nuts come first; after
            // deleting the screws only the nuts remain and the total drops to 2.5.
            Assert.Equal("12.5 | P16A:1:,P16B:2:E | P16B:1:E,P16A:2: | P16B:1:E = 2.5", OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) =>
            {
                var itens = s.AdicionarItens(id, new List<CriarItemOrcamentoContract>
                {
                    new CriarItemOrcamentoContract { Codigo = OrcamentoNoHost.Parafuso, Quantidade = 4 },
                    new CriarItemOrcamentoContract { Codigo = OrcamentoNoHost.Porca, Quantidade = 2 }
                });
                var parafuso = itens.ItensOrcamento.Single(i => i.CodigoProduto == OrcamentoNoHost.Parafuso);
                var porca = itens.ItensOrcamento.Single(i => i.CodigoProduto == OrcamentoNoHost.Porca);
                // Only the nuts are passed, so the screws keep an empty delivery type through the
                // rest of the steps.
                var tipo = s.AlterarTipoEntregaItens(id, new[] { porca }, "E");
                // Reordering answers with the item list itself rather than a totals contract, so
                // Itens is given ordem directly.
                var ordem = s.ReordenarItensOrcamento(id, new[]
                {
                    new OrdemItemContract { Identificador = porca.Identificador, OrdemItem = 1 },
                    new OrdemItemContract { Identificador = parafuso.Identificador, OrdemItem = 2 }
                });
                var restam = s.ExcluirItensOrcamento(id, new[] { parafuso });
                return $"{itens.ValorTotal} | {Itens(tipo.ItensOrcamento)} | {Itens(ordem)} | {Itens(restam.ItensOrcamento)} = {restam.ValorTotal}";
            }));
            // The refusal text is cut after its last colon and trimmed, so only the component's
            // own sentence is compared, whatever prefix comes before it.
            Assert.Equal("Item 999999 não encontrado no orçamento.", OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) =>
                s.ExcluirItensOrcamento(id, new[] { new ItemOrcamentoContract { Identificador = 999999 } }).ToString()).Split(':').Last().Trim());
        }
    
        // Four bricks: the item is given a room, IPI, dates (the set date cleared again), a description (also as ObterDescricaoTemporaria gives it), the customer's cost
        // centre and order, the expenses and a markup that prices it (1.25 + 100% = 2.50), all read back; an unknown item
        // gives no answer.
        [Fact]
        public void AnItemTakesWhatItIsGivenAndReadsItBack()
        {
            // The cost centre 28001 belongs to OrcamentoNoHost.Cliente, the customer given to the
            // quotation below; the insert is skipped when the row is already there.
            _banco.Executar("insert into clientecentrocusto (nomecentrocusto, oidcliente, id_clientecentrocusto) select 'Obra 28', @p0, 28001 " +
                            "where not exists (select 1 from clientecentrocusto where id_clientecentrocusto = 28001)", OrcamentoNoHost.Cliente);
            var identificador = Iniciar();

            // Worked: a markup of 100% over the brick's cost of 1.25 prices it at 2.50, four
            // bricks total 10, and IPI at 10% of 10 is 1; the two spaces after the forecast date
            // are the set date, cleared by the null, formatting to nothing.
            Assert.Equal($"Tijolo furado/Tijolo furado Cozinha {DateTime.Today.AddDays(3):dd/MM/yyyy}  Obra 28 PC-28 True 2.5 100 1 = 10 | null", OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) =>
            {
                var previsao = DateTime.Today.AddDays(3);
                // The customer is given to the quotation before the item's cost centre is set, so
                // that centre belongs to the quotation's customer.
                s.AtualizaClienteOrcamento(id, OrcamentoNoHost.Cliente, false);
                var item = s.AdicionarItens(id, new List<CriarItemOrcamentoContract> { Item(Tijolo, 4) }).ItensOrcamento.Single().Identificador;
                s.EditarAmbienteItem(id, item, "Cozinha");
                s.DefinirAliquotaIPIItemOrcamento(id, item, 10);
                s.DefinirDataPrevisaoEntregaItemOrcamento(id, item, previsao);
                s.DefinirDataMarcadaEntregaItemOrcamento(id, item, previsao.AddDays(1));
                s.DefinirDataMarcadaEntregaItemOrcamento(id, item, null);
                s.DefinirDescricaoProdutoItemOrcamento(id, item, "Tijolo furado");
                s.DefinirIdCentroCustoItemOrcamento(id, item, 28001);
                s.DefinirPedidoCompraItemOrcamento(id, item, "PC-28");
                s.DefinirDespesasInclusasItemOrcamento(id, item, true);
                // Only the markup call's totals are kept; the total of 10 compared comes from its
                // answer.
                var totais = s.DefinirMarkUpProdutoItemOrcamento(id, item, 100);
                var i = s.ObterItensOrcamento(id).Single();
                return $"{i.DescricaoProduto}/{s.ObterDescricaoTemporaria(id, item)} {i.Ambiente} {i.DataPrevisaoEntrega:dd/MM/yyyy} {i.DataMarcadaEntrega:dd/MM/yyyy} {i.NomeCentroCusto} {i.PedidoCompra} " +
                       $"{i.DespesasInclusas} {i.PrecoProduto} {i.PercentualMarkUp} {i.ValorIPI} = {totais.ValorTotal} | " +
                       (s.DefinirAliquotaIPIItemOrcamento(id, 999999, 5)?.ToString() ?? "null");
            }));
        }

        // The markup of the quotation's bricks (2.00 over 1.25: 60%) opens to its seller's password only; the product search
        // gives each product's markup (none without a cost).
        [Fact]
        public void ObterMarkupAndTheProductSearchsMarkupFigureThePriceOverTheCost()
        {
            var identificador = Iniciar();

            // Worked: the brick costs 1.25 and sells at 2.00, so its gross markup is (2.00 − 1.25)
            // / 1.25 = 60%; four bricks cost 5 and sell for 8, and (8 − 5) / 5 gives the same 60
            // as the quotation's real markup.
            Assert.Equal("28A 4 1.25 60 | 5 8 60", OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) =>
            {
                s.AdicionarItens(id, new List<CriarItemOrcamentoContract> { Item(Tijolo, 4) });
                // The seller's own password opens the markup; the refusal at the end uses another
                // password.
                var m = s.ObterMarkup(id, "2828");
                var p = m.Produtos.Single();
                return $"{p.Codigo} {p.Quantidade} {p.CustoAtual} {p.MarkupBruto} | {m.Valores.CustoOrcamento} {m.Valores.PrecoVendaLiquida} {m.Valores.MarkupReal}";
            }));
            // The search takes a comma-separated list of codes; the tile has no cost, so its
            // markup is empty and the text ends in a space after 28B.
            Assert.Equal("28A 60.00, 28B ", OrcamentoNoHost.Chamar<IProdutoOrcamentoService>(identificador, (id, s) =>
                string.Join(", ", s.ObterMarkupPesquisaProdutos(Tijolo + "," + Telha, id).Select(x => $"{x.CodigoProduto} {x.MarkupCalculado}"))));
            Assert.Contains("Senha do vendedor inválida.", OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) => s.ObterMarkup(id, "0000")?.ToString() ?? "null"));
        }

        // Two lots of the brick at the quotation's branch: 10 left lot A, 3 of it reserved by orders; the item reserves 4 of
        // it (7 free before), and more than is free is refused: the reservation stays.
        [Fact]
        public void ReservarLoteReservesOfTheLotWhatIsFreeAndTheLotsReadItBack()
        {
            // The lot with id 28011 stands for all the lot rows, so they go in only once for the
            // shared fixture.
            if (Convert.ToInt32(_banco.Executar("select count(*) from lote where id = 28011")) == 0)
            {
                const string lote = "insert into lote (filial, codpro, loteinterno, id, lote, situacao) values ('F16', @p0, @p1, @p2, @p3, '0')";
                _banco.Executar(lote, Tijolo, "0001", 28011, "L28A");
                _banco.Executar(lote, Tijolo, "0002", 28012, "L28B");
                // The output rows record 10 for lot A and 6 for lot B; only lot A gets an order
                // reservation of 3, leaving it 10 − 3 = 7 free.
                _banco.Executar("insert into saidalote (quant, atualizado, loteinterno, codpro, filial) values (10, 1, '0001', @p0, 'F16'), (6, 1, '0002', @p0, 'F16')", Tijolo);
                _banco.Executar("insert into reservalote (filial, codpro, loteinterno, quant) values ('F16', @p0, '0001', 3)", Tijolo);
                // The parameter is set to N only when no row for it exists, keeping any value an
                // earlier test stored.
                if (Convert.ToInt32(_banco.Executar("select count(*) from categoria_r where nomeinterno = 'CONTROLE_VALIDADE_PRODUTOS'")) == 0)
                    _banco.Parametro(28020, "CONTROLE_VALIDADE_PRODUTOS", "N");
            }
            var identificador = Iniciar();

            // Worked: 4 of lot A's 7 free units go to the item while lot B keeps 0; asking for 8
            // exceeds 7 and is refused with the range 0 to 7; the lots read back afterwards still
            // show 4 reserved.
            Assert.Equal("4: L28A 4, L28B 0 | A quantidade a reservar do lote L28A deve estar entre 0 e 7. | 4", OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) =>
            {
                var item = s.AdicionarItens(id, new List<CriarItemOrcamentoContract> { Item(Tijolo, 5) }).ItensOrcamento.Single().Identificador;
                var lotes = s.ReservarLote(id, new LoteProdutoContract { CodigoObjetoItemOrcamento = item, Codigo = 28011, QuantidadeReservar = 4 });
                string recusa;
                // The refusal may come as an exception or as an answer, so both are turned into
                // text for the comparison.
                try { recusa = s.ReservarLote(id, new LoteProdutoContract { CodigoObjetoItemOrcamento = item, Codigo = 28011, QuantidadeReservar = 8 }).ToString(); }
                catch (Exception e) { recusa = e.Message.Trim(); }
                var depois = s.ObterLotesProduto(new FiltrosListarLotesProdutoContract { IdentificadorOrcamento = id, CodigoObjetoItemOrcamento = item });
                return $"{lotes.QuantidadeReservada}: " + string.Join(", ", lotes.Lotes.Entities.OrderBy(l => l.Nome).Select(l => $"{l.Nome} {l.QuantidadeReservar}")) +
                       $" | {recusa} | {depois.QuantidadeReservada}";
            }));
        }

        // Sand has lot control at the quotation's branch (ITEMFILEST.CONTROLELOTE), gravel not: only the sand is listed.
        [Fact]
        public void ListarProdutosControleLoteListsTheItemsWhoseProductHasLotControlAtTheBranch()
        {
            // Each product gets an ITEMFILEST row at F16, and only the sand's has controlelote
            // true.
            _banco.Inserir("produtocad", "codpro, descr, unid1, precoven", "39271", "Areia 392", "M3", 90d);
            _banco.Inserir("produtocad", "codpro, descr, unid1, precoven", "39272", "Brita 392", "M3", 110d);
            _banco.Inserir("itemfilest", "id, codpro, filial, quant, controlelote", 39273, "39271", "F16", 10d, true);
            _banco.Inserir("itemfilest", "id, codpro, filial, quant, controlelote", 39274, "39272", "F16", 10d, false);
            var identificador = Iniciar();

            // One row: the sand, first item of the quotation, 3 asked and none reserved; the
            // gravel is left out.
            Assert.Equal("1: 39271 Areia 392 1 3 0", OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) =>
            {
                s.AdicionarItens(id, new List<CriarItemOrcamentoContract> { Item("39271", 3), Item("39272", 2) });
                var lista = s.ListarProdutosControleLote(new FiltrosListarProdutosControleLoteContract { IdentificadorOrcamento = id, TamanhoPagina = 10, NumeroPagina = 1 });
                return $"{lista.RowsCount}: " + string.Join(", ", lista.Entities.Select(p => $"{p.CodigoProduto} {p.DescricaoProduto} {p.IndiceItemOrcamento} {p.QuantidadePedida} {p.QuantidadeReservada}"));
            }));
        }

        // A paint in a colour, priced as it is told; a product sold out of stock under a description of its own; an unknown
        // product is refused.
        [Fact]
        public void APaintAndAnOutOfStockProductAreAdded()
        {
            var identificador = Iniciar();

            // Worked: the paint at the price told, 2 × 95 = 190, plus the out-of-stock brick at 3
            // × 1.5 = 4.5, totals 194.5; CodigoTinta above zero shows the item carries a paint
            // code.
            Assert.Equal("28T True 2x95 | 28A Tijolo de demolição 3x1.5 | 194.5", OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) =>
            {
                var tinta = s.AdicionarItens(id, new List<CriarItemOrcamentoContract> { Item(Tinta, 2, "C28") }).ItensOrcamento.Single();
                var totais = s.DefinirPrecoTintaItemOrcamento(new DefinirPrecoTintaContract { IdentificadorOrcamento = id, Identificador = tinta.Identificador, Preco = 95 });
                // AdicionarProdutosForaEstoque answers with the item list, from which the brick is
                // picked by its code.
                var foraEstoque = s.AdicionarProdutosForaEstoque(id, new[] { new ProdutoForaEstoqueContract { Codigo = Tijolo, Descricao = "Tijolo de demolição", Quantidade = 3, PrecoUnitario = 1.5 } })
                    .Single(i => i.CodigoProduto == Tijolo);
                var t = totais.ItensOrcamento.Single();
                return $"{t.CodigoProdutoTinta} {t.CodigoTinta > 0} {t.Quantidade}x{t.PrecoProduto} | {foraEstoque.CodigoProduto} {foraEstoque.DescricaoProduto} {foraEstoque.Quantidade}x{foraEstoque.PrecoProduto} | " +
                       s.ObterItensTotaisOrcamento(id).ValorTotal;
            }));
            // A code with no product row is refused, and the message names that code.
            Assert.Contains("Produto X28 não cadastrado.", OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) =>
                s.AdicionarProdutosForaEstoque(id, new[] { new ProdutoForaEstoqueContract { Codigo = "X28", Descricao = "?", Quantidade = 1 } })?.Count.ToString() ?? "null"));
        }
    
        // Four bricks sold to order, the whole quantity bought: the item reads so, and the order to the supplier names its
        // product.
        [Fact]
        public void AnItemSoldToOrderBuysTheWholeQuantityAndGivesWhatTheOrderNeeds()
        {
            var identificador = Iniciar();

            // Both flags read back true, and the supplier order's product is the brick's code and
            // description joined by a dash.
            Assert.Equal("True True 28A - Tijolo 28", OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) =>
            {
                var item = s.AdicionarItens(id, new List<CriarItemOrcamentoContract> { Item(Tijolo, 4) }).ItensOrcamento.Single().Identificador;
                s.DefinirVendaSobEncomendaItemOrcamento(id, item, true);
                // The item is read from the second flag call's answer, which must already show the
                // first flag set.
                var i = s.DefinirAdquirirQuantidadeTotalItemOrcamento(id, item, true).ItensOrcamento.Single();
                return $"{i.VendaSobEncomenda} {i.AdquirirQuantidadeTotal} {s.ObterEncomendaItemOrcamento(id, item).Produto}";
            }));
        }

        // ReplicarDatas gives every item the quotation's forecast (or its set date).
        [Fact]
        public void ReplicarDatasGivesEveryItemTheDate()
        {
            var identificador = Iniciar();

            // Expected: both items carry the forecast six days on, and the last item the set date
            // eight days on.
            Assert.Equal($"{DateTime.Today.AddDays(6):dd/MM/yyyy},{DateTime.Today.AddDays(6):dd/MM/yyyy} {DateTime.Today.AddDays(8):dd/MM/yyyy}",
                OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) =>
                {
                    s.AdicionarItens(id, new List<CriarItemOrcamentoContract> { Item(Tijolo, 4), Item(Telha, 2) });
                    // The first call gives only a forecast and the second only a set date, each
                    // with a different flag; the items must end up with both.
                    s.ReplicarDatas(new AtualizarEntregaContract { IdentificadorOrcamento = id, DataPrevisaoEntrega = DateTime.Today.AddDays(6) }, true);
                    s.ReplicarDatas(new AtualizarEntregaContract { IdentificadorOrcamento = id, DataMarcadaEntrega = DateTime.Today.AddDays(8) }, false);
                    var itens = s.ObterItensOrcamento(id);
                    return string.Join(",", itens.Select(i => $"{i.DataPrevisaoEntrega:dd/MM/yyyy}")) + $" {itens.Last().DataMarcadaEntrega:dd/MM/yyyy}";
                }));
        }
    
        // Through the wrapper's item use case, one item at a time: a brick picked up at the quotation's branch and
        // transferred from it, at the price it is given; an invoicing type for an item picked up nowhere is refused.
        [Fact]
        public void AdicionarItensWrapperTakesThePickupAndTransferBranchesAndThePrice()
        {
            var identificador = Iniciar();

            // The price given, 2.2, replaces the brick's sale price of 2.00, and both branches
            // read back F16.
            Assert.Equal("F16 F16 2.2", OrcamentoNoHost.Chamar<IAdicionarItensWrapper>(identificador, (id, s) =>
            {
                var item = Item(Tijolo, 1);
                // One assignment sets the pickup and transfer branches to the same F16.
                item.CodigoFilialRetirada = item.CodigotFilialTransferencia = "F16";
                item.Preco = 2.2;
                var i = s.Executar(id, new List<CriarItemOrcamentoContract> { item }, SistemaMU.NENHUM, true).ItensOrcamento.Single();
                return $"{i.CodigoFilialRetirada} {i.CodigoFilialTransferencia} {i.PrecoProduto}";
            }));
            // A tile given an invoicing type but no pickup branch is refused; the message is
            // matched by containment.
            Assert.Contains("Não é possível definir \"TipoFaturamento\" para item sem filial de retirada", OrcamentoNoHost.Chamar<IAdicionarItensWrapper>(identificador, (id, s) =>
            {
                var item = Item(Telha, 1);
                item.TipoFaturamento = TiposFaturamentoItemOrcamento.DiretoCliente;
                return s.Executar(id, new List<CriarItemOrcamentoContract> { item }, SistemaMU.NENHUM, true).ToString();
            }));
        }
    }
}
