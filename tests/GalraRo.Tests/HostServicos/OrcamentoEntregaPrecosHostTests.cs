/*
 * Exercises, through the host, the quotation's delivery settings, its delivery types and loads,
 * the load calendar, and its discounts and item prices. Each test starts a quotation with
 * OrcamentoNoHost.Iniciar and adds the usual 4 screws and 2 nuts when the call needs items. It
 * runs the calls inside one OrcamentoNoHost.Chamar and compares one formatted string. Several
 * tests then save with OrcamentoNoHost.Salvar, reopen by number through ConsultarOrcamento and
 * check the stored values. Anything else the service reads, such as delivery-type categories, load
 * capacities and price research, is first written to the shared database through HostFixture.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalraRo.Comum;
using GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento.ItemOrcamento;
using GalraRo.Venda.Contratos.Orcamento;
using GalraRo.Venda.Contratos.Orcamento.Transporte;
using GalraRo.Venda.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    // The quotation's delivery (dates, delivery types, the load calendar) and its discounts and prices, through the host on
    // a quotation made by the life's steps (OrcamentoNoHost) on the Fenix component's stand-in.
    [Collection(nameof(HostCollection))]
    public class OrcamentoEntregaPrecosHostTests
    {
        private readonly HostFixture _banco;

        public OrcamentoEntregaPrecosHostTests(HostFixture banco) => _banco = banco;

        /// <summary>
        /// Optional delivery-type code for each line; null leaves the item without one.
        /// </summary>
        private static List<CriarItemOrcamentoContract> Itens(string tipoEntregaParafuso = null, string tipoEntregaPorca = null) =>
            new List<CriarItemOrcamentoContract>
            {
                new CriarItemOrcamentoContract { Codigo = OrcamentoNoHost.Parafuso, Quantidade = 4, TipoEntregaPedido = tipoEntregaParafuso },
                new CriarItemOrcamentoContract { Codigo = OrcamentoNoHost.Porca, Quantidade = 2, TipoEntregaPedido = tipoEntregaPorca }
            };

        /// <summary>
        /// Formats percentage, discount value, goods value and total, as in 10% 1.25 of 12.5 =
        /// 11.25.
        /// </summary>
        private static string Totais(ItensTotaisOrcamentoContract t) => $"{t.PercentualDesconto}% {t.ValorDesconto} of {t.ValorTotalMercadorias} = {t.ValorTotal}";

        // The Fenix component's delivery types: categories under 19100, their internal name the code.
        private void TiposEntrega()
        {
            // The not-exists check on the oid lets several tests and repeated runs call this
            // without duplicating rows.
            foreach (var (oid, codigo, nome) in new[] { (19101, "C", "Caixa"), (19102, "E", "Expedição"), (19103, "F", "Futura") })
                _banco.Executar("insert into categoria_r (oid, nome, nomeinterno, rsuper) select @p0, @p1, @p2, 19100 where not exists (select 1 from categoria_r where oid = @p0)",
                    oid, nome, codigo);
        }

        [Fact]
        public void AtualizarEntregaKeepsTheDatesShiftAndLaterDeliveryAndRefusesAPastDate()
        {
            var identificador = OrcamentoNoHost.Iniciar(_banco);

            // Expected: the second read shows the forecast and an empty marked date, hence the
            // double space. The shift is still Tarde, and EntregaPosterior is False because that
            // call left it out.
            Assert.Equal($"{DateTime.Today.AddDays(5):dd/MM/yyyy} {DateTime.Today.AddDays(7):dd/MM/yyyy} Tarde True True; {DateTime.Today.AddDays(5):dd/MM/yyyy}  Tarde False",
                OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) =>
                {
                    var e = s.AtualizarEntrega(new AtualizarEntregaContract
                    {
                        IdentificadorOrcamento = id, DataPrevisaoEntrega = DateTime.Today.AddDays(5), DataMarcadaEntrega = DateTime.Today.AddDays(7),
                        TurnoEntrega = TurnosEntrega.Tarde, EntregaPosterior = true, ExpedicaoExpressa = true
                    });
                    // A null date clears the stored one; a null shift leaves the stored shift.
                    var limpa = s.AtualizarEntrega(new AtualizarEntregaContract { IdentificadorOrcamento = id, DataPrevisaoEntrega = DateTime.Today.AddDays(5) });
                    return $"{e.DataPrevisaoEntrega:dd/MM/yyyy} {e.DataMarcadaEntrega:dd/MM/yyyy} {e.TurnoEntrega} {e.EntregaPosterior} {e.ExpedicaoExpressa}; " +
                           $"{limpa.DataPrevisaoEntrega:dd/MM/yyyy} {limpa.DataMarcadaEntrega:dd/MM/yyyy} {limpa.TurnoEntrega} {limpa.EntregaPosterior}";
                }));
            // A forecast before today is refused. TrimEnd drops any trailing whitespace after the
            // message.
            Assert.Equal("DomainLayerException: O campo \"Data Prevista\" não pode ser menor do que a data atual.", OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) =>
                s.AtualizarEntrega(new AtualizarEntregaContract { IdentificadorOrcamento = id, DataPrevisaoEntrega = DateTime.Today.AddDays(-1) }).ToString()).TrimEnd());

            // Saved, the quotation keeps its delivery: opened again, it shows it.
            Assert.Equal($"{DateTime.Today.AddDays(5):dd/MM/yyyy} {DateTime.Today.AddDays(7):dd/MM/yyyy} Tarde True",
                OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) =>
                {
                    // Items are added and the full delivery is set again, since the earlier call
                    // cleared the marked date and the later delivery.
                    s.AdicionarItens(id, Itens());
                    s.AtualizarEntrega(new AtualizarEntregaContract
                    {
                        IdentificadorOrcamento = id, DataPrevisaoEntrega = DateTime.Today.AddDays(5), DataMarcadaEntrega = DateTime.Today.AddDays(7),
                        TurnoEntrega = TurnosEntrega.Tarde, EntregaPosterior = true, ExpedicaoExpressa = true
                    });
                    var o = s.ObterOrcamento(s.ConsultarOrcamento(OrcamentoNoHost.Salvar(id, s), null).IdentificadorOrcamento);
                    return $"{o.DataPrevisaoEntrega:dd/MM/yyyy} {o.DataMarcadaEntrega:dd/MM/yyyy} {o.TurnoEntrega} {o.EntregaPosterior}";
                }));
        }

        [Fact]
        public void ListarTiposEntregaListsTheTypesAndListarTiposEntregaOrcamentoTheItemsByType()
        {
            // The listing must give exactly these three, so no other category may sit under 19100.
            TiposEntrega();
            var identificador = OrcamentoNoHost.Iniciar(_banco);

            Assert.Equal("C Caixa, E Expedição, F Futura", HostFixture.Chamar<IOrcamentoService>(s =>
                string.Join(", ", s.ListarTiposEntrega().Select(t => t.Codigo + " " + t.Descricao))));
            // Expected: two rows, nut first, each with name, quantity, total weight (0.5 for the 2
            // nuts, 0.4 for the 4 screws), type code and type name.
            Assert.Equal("2: P16B Porca 16 2 0.5 E Expedição, P16A Parafuso 16 4 0.4 F Futura", OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) =>
            {
                // The screw takes F and the nut E.
                s.AdicionarItens(id, Itens("F", "E"));
                var lista = s.ListarTiposEntregaOrcamento(new FiltrosListarTiposEntregaContract { IdentificadorOrcamento = id });
                return lista.RowsCount + ": " + string.Join(", ", lista.Entities.Select(t => $"{t.Codigo} {t.Descricao} {t.Quantidade} {t.PesoTotal} {t.TipoEntrega} {t.DescricaoTipoEntrega}"));
            }));
        }

        [Fact]
        public void DefinirTipoEntregaItemOrcamentoGivesTheItemTheType()
        {
            TiposEntrega();
            var identificador = OrcamentoNoHost.Iniciar(_banco);

            // The screw shows F both in the list the call returns and when read again. The nut was
            // never given a type and shows an empty code.
            Assert.Equal("P16A:F,P16B:; P16A:F,P16B:", OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) =>
            {
                var parafuso = s.AdicionarItens(id, Itens()).ItensOrcamento.First(i => i.CodigoProduto == OrcamentoNoHost.Parafuso).Identificador;
                var itens = s.DefinirTipoEntregaItemOrcamento(id, parafuso, "F");
                return string.Join(",", itens.ItensOrcamento.Select(i => $"{i.CodigoProduto}:{i.CodigoTipoEntrega}")) + "; " +
                       string.Join(",", s.ObterItensTotaisOrcamento(id).ItensOrcamento.Select(i => $"{i.CodigoProduto}:{i.CodigoTipoEntrega}"));
            }));

            // Saved, each item keeps its delivery type: opened again, the items show it.
            Assert.Equal("P16A:F,P16B:", OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) =>
                string.Join(",", s.ObterItensTotaisOrcamento(s.ConsultarOrcamento(OrcamentoNoHost.Salvar(id, s), null).IdentificadorOrcamento).ItensOrcamento
                    .Select(i => $"{i.CodigoProduto}:{i.CodigoTipoEntrega}"))));
        }

        // The screw edited takes the afternoon and a later delivery; the nut a later delivery and the expedition's delivery
        // type and load: the loads and the item grid (the shift 1, the afternoon) read them back.
        [Fact]
        public void AnItemTakesTheShiftTheLaterDeliveryAndTheLoadsDeliveryType()
        {
            var identificador = OrcamentoNoHost.Iniciar(_banco);

            // Expected: the edited screw's shift, then the nut's option R and load C39 as
            // returned. After that comes the listing sorted by code, where the screw has no option
            // or load and the nut keeps both.
            Assert.Equal("Tarde; R C39 | P16A: ,P16B:R C39", OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) =>
            {
                var itens = s.AdicionarItens(id, Itens()).ItensOrcamento;
                // The screw's own contract from AdicionarItens is changed and sent back to
                // EditarItemOrcamento, so its other fields stay as the service gave them.
                var parafuso = itens.Single(i => i.CodigoProduto == OrcamentoNoHost.Parafuso);
                var porca = itens.Single(i => i.CodigoProduto == OrcamentoNoHost.Porca).Identificador;
                parafuso.TurnoEntrega = TurnosEntrega.Tarde;
                parafuso.EntregaPosterior = true;
                var editado = s.EditarItemOrcamento(id, parafuso);
                s.DefinirEntregaPosteriorItemOrcamento(id, porca, true);
                // The nut is named through CodigoObjetoItem by its identifier and gets option R
                // with load C39.
                var carga = s.DefinirTipoEntregaCargaItemOrcamento(id, new TipoEntregaOrcamentoContract { CodigoObjetoItem = porca, OpcaoEntrega = "R", Carga = "C39" });
                var cargas = s.ListarTiposEntregaOrcamento(new FiltrosListarTiposEntregaContract { IdentificadorOrcamento = id });
                return $"{editado.TurnoEntrega}; {carga.OpcaoEntrega} {carga.Carga} | " +
                       string.Join(",", cargas.Entities.OrderBy(t => t.Codigo).Select(t => $"{t.Codigo}:{t.OpcaoEntrega} {t.Carga}"));
            }));
            // The item grid comes from IItemOrcamentoService on the same identifier. The nut's
            // shift was never set and is empty, and both items show 1 for the later delivery.
            Assert.Equal("P16A:1 1,P16B: 1", OrcamentoNoHost.Chamar<IItemOrcamentoService>(identificador, (id, s) =>
                string.Join(",", s.ListarItensOrcamento(id).Itens.Select(i => $"{i.CodigoProduto}:{i.TurnoEntrega} {i.EntregaPosterior}"))));
        }

        // A month to come: the calendar leaves out the days before today.
        private static DateTime MesCalendario => new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(2);

        // The month of the date given, from today on: blue a day whose route has capacity left, red one whose route is full,
        // green one with no capacity registered for the branch and route.
        [Fact]
        public void CalendarioCapacidadeCargaColoursTheDaysOfTheMonthByTheRoutesCapacity()
        {
            // mes is day 1 of the month two months ahead, so day 10 is mes.AddDays(9).
            var mes = MesCalendario;
            // Day 10 gets capacity 5 and day 11 capacity 0, both tied to route R191 on branch F16
            // through CAPACIDADECARGA_ROTA.
            foreach (var (id, dia, capacidade) in new[] { (19110, 10, 5), (19111, 11, 0) })
                _banco.Executar("insert into capacidadecarga (id, filial, data, capacidade, encaixe) values (@p0, 'F16', @p1, @p2, 0); " +
                                "insert into capacidadecarga_rota (rcapacidadecarga, codrote) values (@p0, 'R191')", id, mes.AddDays(dia - 1), capacidade);
            var identificador = OrcamentoNoHost.Iniciar(_banco);

            // Expected: one entry per day of that month, all of them after today. Only days 10 and
            // 11 have capacity rows; every other day is green and filtered out.
            Assert.Equal($"{DateTime.DaysInMonth(mes.Year, mes.Month)} days: 10/{mes:MM} blue, 11/{mes:MM} red", OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) =>
            {
                // The date sent is day 20 of that month, as short-date text in the current
                // culture. Branch F16 and route R191 match the capacity rows.
                var dias = s.CalendarioCapacidadeCarga(id, MesCalendario.AddDays(19).ToShortDateString(), null, "F16", "R191");
                return dias.Count + " days: " + string.Join(", ", dias.Where(d => d.backgroundcolor != "green").Select(d => $"{DateTime.Parse(d.data):dd/MM} {d.backgroundcolor}"));
            }));
        }

        [Fact]
        public void DefinirPercentualDescontoTakesThePercentageOffTheGoodsAndNoneTakesTheDiscountOff()
        {
            var identificador = OrcamentoNoHost.Iniciar(_banco);

            // 10% of the 12.5 of goods is 1.25, leaving 11.25. Null removes the discount: 0%, 0,
            // and the total is back to 12.5.
            Assert.Equal("10% 1.25 of 12.5 = 11.25; 0% 0 of 12.5 = 12.5", OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) =>
            {
                s.AdicionarItens(id, Itens());
                return Totais(s.DefinirPercentualDesconto(id, 10)) + "; " + Totais(s.DefinirPercentualDesconto(id, null));
            }));

            // Saved, the quotation keeps the percentage and its total after the discount (VALPED): opened again, it shows them.
            Assert.Equal("10% 1.25 = 11.25", OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) =>
            {
                // The percentage is set again because the last call above removed it.
                s.DefinirPercentualDesconto(id, 10);
                var o = s.ObterOrcamento(s.ConsultarOrcamento(OrcamentoNoHost.Salvar(id, s), null).IdentificadorOrcamento);
                return $"{o.PercentualDesconto}% {o.ValorDesconto} = {o.ValorTotal}";
            }));
        }

        [Fact]
        public void DefinirValorDescontoTakesTheValueOffAndTheComponentRefusesOneAboveTheGoods()
        {
            var identificador = OrcamentoNoHost.Iniciar(_banco);

            // 2.5 off 12.5 is 20%, leaving 10.
            Assert.Equal("20% 2.5 of 12.5 = 10", OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) =>
            {
                s.AdicionarItens(id, Itens());
                return Totais(s.DefinirValorDesconto(id, 2.5));
            }));
            // 20 is above the 12.5 of goods and is refused.
            Assert.Equal("DomainLayerException: O valor do desconto deve estar entre 0 e o valor das mercadorias.", OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) =>
                Totais(s.DefinirValorDesconto(id, 20))).TrimEnd());

            // Saved, the quotation keeps the value and its total after the discount (VALPED): opened again, it shows them.
            Assert.Equal("20% 2.5 = 10", OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) =>
            {
                // No discount call here: the 2.5 set earlier survives the refused 20, and the
                // saved quotation shows 20%, 2.5 and 10.
                var o = s.ObterOrcamento(s.ConsultarOrcamento(OrcamentoNoHost.Salvar(id, s), null).IdentificadorOrcamento);
                return $"{o.PercentualDesconto}% {o.ValorDesconto} = {o.ValorTotal}";
            }));
        }

        [Fact]
        public void DefinirPrecoProdutoItemOrcamentoChangesTheItemsPriceAndTheTotals()
        {
            var identificador = OrcamentoNoHost.Iniciar(_banco);

            // Screw at 3: 4 × 3 = 12, plus the unchanged nuts at 2 × 1.25 = 2.5, gives 14.5. The
            // totals read again agree.
            Assert.Equal("P16A:4x3,P16B:2x1.25 = 14.5; 14.5", OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) =>
            {
                var parafuso = s.AdicionarItens(id, Itens()).ItensOrcamento.First(i => i.CodigoProduto == OrcamentoNoHost.Parafuso).Identificador;
                var itens = s.DefinirPrecoProdutoItemOrcamento(id, parafuso, 3, 5);
                return string.Join(",", itens.ItensOrcamento.Select(i => $"{i.CodigoProduto}:{i.Quantidade}x{i.PrecoProduto}")) + " = " + itens.ValorTotal + "; " +
                       s.ObterItensTotaisOrcamento(id).ValorTotal;
            }));
        }

        // The item's product's latest price research in force that is not a negotiation, with its composition.
        [Fact]
        public void SimularPrecoItemOrcamentoGivesTheLatestPriceResearchOfTheItemsProduct()
        {
            // Supplier and unit the research rows point to; their names come back in the
            // simulation.
            _banco.Inserir("fornecedor_r", "oid, nome", 19120, "Fornecedor 19");
            _banco.Inserir("unidade", "oid, simbolo", 19121, "CX");
            // Each research kind gets an ITEM row with the same oid, which carries the name the
            // composition shows.
            foreach (var (oid, nome) in new[] { (19131, "Frete"), (19132, "IPI") })
            {
                _banco.Inserir("tipopesquisa", "oid", oid);
                _banco.Inserir("item", "oid, nome", oid, nome);
            }
            // Two research rows for the screw with the same supplier, payment form, validity, term
            // and sale price 2.9, costing 1.5 and 1.8. Neither is a negotiation or deactivated.
            foreach (var (oid, custo) in new[] { (19140, 1.5), (19141, 1.8) })
                _banco.Inserir("pesquisa", "oid, rfornecedor, rformadepagar, runidade, codigoexterno, codigoinsumo, validade, prazoentrega, valorcusto, valorvenda, negociacao, desativada",
                    oid, 19120, OrcamentoNoHost.FormaPagamento, 19121, OrcamentoNoHost.Parafuso, OrcamentoNoHost.Parafuso, new DateTime(2027, 6, 30), 10f, custo, 2.9, 0, 0);
            // The composition belongs to research 19141 only.
            foreach (var (oid, tipo, valor) in new[] { (19150, 19131, 0.2m), (19151, 19132, 0.1m) })
                _banco.Inserir("composicao", "oid, rpesquisa, rtipopesquisa, valor", oid, 19141, tipo, valor);
            var identificador = OrcamentoNoHost.Iniciar(_banco);

            // Expected: research 19141, the higher oid, with cost 1.8 and sale price 2.9, and then
            // its composition. The informed price 2.5 equals the screw's unit price in the
            // quotation: 12.5 of goods less 2 × 1.25 for the nuts leaves 10 for 4 screws.
            Assert.Equal("19141 Fornecedor 19, A vista 16, CX, P16A 30/06/2027 10 days: 1.8 -> 2.9 (2.5); Frete 0.2, IPI 0.1", OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) =>
            {
                var parafuso = s.AdicionarItens(id, Itens()).ItensOrcamento.First(i => i.CodigoProduto == OrcamentoNoHost.Parafuso).Identificador;
                var p = s.SimularPrecoItemOrcamento(id, parafuso);
                return $"{p.OidPesquisa} {p.Fornecedor}, {p.FormaDePagamento}, {p.Unidade}, {p.CodigoInsumo} {p.Validade:dd/MM/yyyy} {p.PrazoEntrega} days: " +
                       $"{p.PrecoCusto} -> {p.PrecoVenda} ({p.PrecoVendaInformado}); " + string.Join(", ", p.Composicao.Select(c => c.Nome + " " + c.Valor));
            }));
        }
    }
}
