/*
 * Drives the quotation service through HostFixture and OrcamentoNoHost. Most tests start a
 * quotation with OrcamentoNoHost.Iniciar and hand its identifier to OrcamentoNoHost.Chamar. The
 * lambda receives that identifier along with the service and returns one string, which the
 * assertion compares. Failures come back as a string too, made of the exception's type name and
 * its message, so the error assertions match text and trim trailing whitespace. All classes in the
 * HostCollection share one HostFixture, which is why several checks filter to their own codes or
 * pick their own numbers.
 */
using System.Collections.Generic;
using System.Linq;
using GalraRo.Comum.Contratos;
using GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento.ItemOrcamento;
using GalraRo.Produto.Contratos;
using GalraRo.Venda;
using GalraRo.Venda.Contratos.Orcamento;
using GalraRo.Venda.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    // The quotation's life runs on the quotation object of the Fenix component's stand-in (OrcamentoRules and
    // OrcamentoRepository through InvokeContext), which keeps what the steps hand it and reads the program's tables.
    [Collection(nameof(HostCollection))]
    public class OrcamentoServiceHostTests
    {
        /// <summary>
        /// The shared fixture, used here to run SQL and to seed parameters directly in the database
        /// the host reads.
        /// </summary>
        private readonly HostFixture _banco;

        public OrcamentoServiceHostTests(HostFixture banco) => _banco = banco;

        /// <summary>
        /// Turns code and quantity pairs into the contracts AdicionarItens takes, keeping the
        /// pairs' order; the quantity test below relies on the first answered line being the first
        /// pair.
        /// </summary>
        private static List<CriarItemOrcamentoContract> Itens(params (string Codigo, double Quantidade)[] itens) =>
            itens.Select(i => new CriarItemOrcamentoContract { Codigo = i.Codigo, Quantidade = i.Quantidade }).ToList();

        /// <summary>
        /// Flattens the answered lines into code:quantityxprice, comma-joined, then " = " and the
        /// total: 4 of P16A at 2.5 and 2 of P16B at 1.25 read "P16A:4x2.5,P16B:2x1.25 = 12.5", as
        /// 10 + 2.5 = 12.5.
        /// </summary>
        private static string ItensETotal(ItensTotaisOrcamentoContract itens) =>
            string.Join(",", itens.ItensOrcamento.Select(i => $"{i.CodigoProduto}:{i.Quantidade}x{i.PrecoProduto}")) + " = " + itens.ValorTotal;

        [Fact]
        public void ClienteTrabalhaComComissaoDescontoWhenACommissionBandIsRegistered()
        {
            // The first answer expects no commission band, so it relies on comissaodesconto
            // holding no row before this insert; the bool is compared as text.
            Assert.Equal("False", HostFixture.Chamar<IOrcamentoService>(s => s.ClienteTrabalhaComComissaoDesconto().ToString()));

            // One band is enough to turn the answer to True; the band's own values are not
            // checked.
            _banco.Executar("insert into comissaodesconto (percdescontoinicial, percdescontofinal, clasprod, percdesconto, perccomissao) " +
                            "values (@p0, @p1, @p2, @p3, @p4)", 0d, 10d, "2101", 5d, 2d);

            Assert.Equal("True", HostFixture.Chamar<IOrcamentoService>(s => s.ClienteTrabalhaComComissaoDesconto().ToString()));
        }

        [Fact]
        public void CriarWithoutTheCustomerGivesTheServicesOwnError()
        {
            // An empty contract has neither customer nor CPF/CNPJ; EndsWith is used because the
            // answered text carries the exception's type before the service's message.
            Assert.EndsWith("Json inválido - Não foi informado o cliente ou o CPF/CNPJ do cliente.",
                HostFixture.Chamar<IOrcamentoService>(s => s.Criar(new CriarOrcamentoContract()).Numero.ToString()));
        }

        [Fact]
        public void IniciarOrcamentoTakesTheSellerAndTheSellersBranch()
        {
            var identificador = OrcamentoNoHost.Iniciar(_banco);

            // The identifier is text, not the quotation number; the number read back below is
            // still 0 for a quotation that is only started.
            Assert.StartsWith("orcamento#", identificador);
            // Reads back the seller, the branch with its CNPJ, and the number: V16 and F16 are the
            // seller and branch that OrcamentoNoHost.Iniciar starts with.
            Assert.Equal("V16 Vera 16, F16 F16-Loja 16 16000000000116, 0", OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) =>
            {
                var orcamento = s.ObterOrcamento(id);
                return $"{orcamento.Vendedor.Codigo} {orcamento.Vendedor.Nome}, {orcamento.CodigoFilialOrcamento} {orcamento.FilialOrcamento} {orcamento.CnpjFilial}, {orcamento.Numero}";
            }));
            // The unregistered seller V99 fails before any quotation exists, so this call goes
            // through HostFixture.Chamar with no identifier.
            Assert.Equal("ServiceLayerException: Vendedor V99 não cadastrado.",
                HostFixture.Chamar<IOrcamentoService>(s => s.IniciarOrcamento(OrcamentoNoHost.Filial, "V99", TiposOrcamento.Venda).IdentificadorOrcamento).TrimEnd());
        }

        [Fact]
        public void AtualizaClienteOrcamentoPutsTheCustomerAndTheirAddressesOnTheQuotation()
        {
            var identificador = OrcamentoNoHost.Iniciar(_banco);

            Assert.Equal("1600 Caio 16 16161616161, Rua 16 16", OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) =>
            {
                // The assertion expects the customer's code, name and CPF/CNPJ, followed by each
                // address as street plus number.
                s.AtualizaClienteOrcamento(id, OrcamentoNoHost.Cliente, false);
                var orcamento = s.ObterOrcamento(id);
                return $"{orcamento.CodigoCliente} {orcamento.NomeCliente} {orcamento.CpfCnpjCliente}, " +
                       string.Join(",", orcamento.Enderecos.Select(e => e.Logradouro + " " + e.Numero));
            }));
        }

        [Fact]
        public void AtualizaClienteOrcamentoAnswersTheCustomersCode()
        {
            var identificador = OrcamentoNoHost.Iniciar(_banco);

            // Same call as above, this time checking only the code it answers: 1600 for
            // OrcamentoNoHost.Cliente.
            Assert.Equal("1600", OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) =>
                s.AtualizaClienteOrcamento(id, OrcamentoNoHost.Cliente, false).CodigoCliente.ToString()));
        }

        [Fact]
        public void AdicionarItensAddsTheProductsAtTheirPricesAndRefusesAnUnknownOne()
        {
            var identificador = OrcamentoNoHost.Iniciar(_banco);

            // The total is the sum of quantity times price over the lines: 4 × 2.5 + 2 × 1.25 =
            // 12.5.
            Assert.Equal("P16A:4x2.5,P16B:2x1.25 = 12.5", OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) =>
                ItensETotal(s.AdicionarItens(id, Itens((OrcamentoNoHost.Parafuso, 4), (OrcamentoNoHost.Porca, 2))))));
            // Same quotation with the unknown code X16: the call fails with ServiceLayerException
            // naming the code.
            Assert.Equal("ServiceLayerException: Produto X16 não cadastrado.", OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) =>
                ItensETotal(s.AdicionarItens(id, Itens(("X16", 1))))).TrimEnd());
        }

        [Fact]
        public void AdicionarItensOfAProductAlreadyThereAddsItsQuantityToItsLine()
        {
            var identificador = OrcamentoNoHost.Iniciar(_banco);

            Assert.Equal("P16A:7x2.5 = 17.5", OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) =>
            {
                s.AdicionarItens(id, Itens((OrcamentoNoHost.Parafuso, 4)));
                // IncrementarQuantidade makes the second call add 3 to the existing P16A line
                // instead of adding a new line: 4 + 3 = 7, and 7 × 2.5 = 17.5.
                var repetido = new CriarItemOrcamentoContract { Codigo = OrcamentoNoHost.Parafuso, Quantidade = 3, AcaoProdutoRepetido = AcaoProdutoRepetido.IncrementarQuantidade };
                return ItensETotal(s.AdicionarItens(id, new List<CriarItemOrcamentoContract> { repetido }));
            }));
        }

        [Fact]
        public void DefinirQuantidadeItemOrcamentoChangesTheTotalsAndANullQuantityGivesTheProgramsOwnMessage()
        {
            var identificador = OrcamentoNoHost.Iniciar(_banco);

            Assert.Equal("P16A:10x2.5,P16B:2x1.25 = 27.5, 27.5 27.5", OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) =>
            {
                // Takes the identifier of the first answered line, which is the P16A added first.
                var parafuso = s.AdicionarItens(id, Itens((OrcamentoNoHost.Parafuso, 4), (OrcamentoNoHost.Porca, 2))).ItensOrcamento[0].Identificador;
                // Setting P16A to 10 gives 10 × 2.5 + 2 × 1.25 = 27.5. ObterTotaisOrcamento and
                // ObterItensTotaisOrcamento must both report that same total.
                var itens = s.DefinirQuantidadeItemOrcamento(id, parafuso, 10, null);
                return ItensETotal(itens) + ", " + s.ObterTotaisOrcamento(id).ValorTotalMercadorias + " " + s.ObterItensTotaisOrcamento(id).ValorTotal;
            }));
            // A null quantity is refused by the domain layer, not the service layer, and the
            // message names the field Quantidade.
            Assert.Equal("DomainLayerException: O valor do campo \"Quantidade\" é inválido.", OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) =>
                ItensETotal(s.DefinirQuantidadeItemOrcamento(id, s.ObterItensTotaisOrcamento(id).ItensOrcamento[0].Identificador, null, null))));
        }

        [Fact]
        public void AtualizarFormaPagamentoOrcamentoKeepsThePaymentForm()
        {
            var identificador = OrcamentoNoHost.Iniciar(_banco);

            Assert.Equal("1620 A vista 16", OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) =>
            {
                // Only the payment form is passed; the two other arguments are null and false.
                s.AtualizarFormaPagamentoOrcamento(id, OrcamentoNoHost.FormaPagamento, null, false);
                var orcamento = s.ObterOrcamento(id);
                return orcamento.CodigoFormaPagamento + " " + orcamento.NomeFormaPagamento;
            }));
        }

        // ListarTiposOperacaoOrcamento: the kinds of operation under 2 that take entries, with RESTRINGE_TPO_ORCAMENTO those of
        // the quotation's branch (UTILIZACAO), with VALIDAR_TPO_UTILIZADO_SISTEMA_VENDAS_NO_ORCAMENTO (which the repository
        // asks for with a trailing blank) those whose nearest interference of integration 29420 is 'S' in any case.
        [Fact]
        public void ListarTiposOperacaoOrcamentoListsTheKindsOfTheBranchThatGoToTheSalesSystem()
        {
            // The parameters are set after the quotation starts, so the listing must read them
            // when ListarTiposOperacaoOrcamento runs.
            var identificador = OrcamentoNoHost.Iniciar(_banco);
            _banco.Parametro(38870, "RESTRINGE_TPO_ORCAMENTO", "S");
            _banco.Parametro(38871, "VALIDAR_TPO_UTILIZADO_SISTEMA_VENDAS_NO_ORCAMENTO", "S");
            // Builds a tree under 2.886: 38860 is the group and takes no entries, while 38861,
            // 38862 and 38863 are its kinds and do take entries.
            _banco.Executar("insert into tpo_r (oid, codigo, nome, hierarquiamascara, hierarquianumero, aceitalancamento) values " +
                            "(38860, '2886', 'Vendas 886', '2.886', '2.886', false), (38861, '28861', 'Venda 886', '2.886.1', '2.886.1', true), " +
                            "(38862, '28862', 'Venda interna 886', '2.886.2', '2.886.2', true), (38863, '28863', 'Venda outra loja 886', '2.886.3', '2.886.3', true)");
            // Only 38861 and 38862 are used by the quotation's branch, so the branch restriction
            // drops 38863.
            _banco.Executar("insert into utilizacao (oid, ritem, rutilizado) values (38864, 38861, @p0), (38865, 38862, @p0)", OrcamentoNoHost.Filial);
            // Each kind has its parent at level 1 and itself at level 0; these are the rows the
            // nearest-interference lookup walks.
            _banco.Executar("insert into descendenciatpo (rsuper, rsub, nivel) values (38860, 38861, 1), (38860, 38862, 1), (38860, 38863, 1), (38861, 38861, 0), (38862, 38862, 0), (38863, 38863, 0)");
            // The group's lowercase 's' reaches 38861 through level 1. For 38862, its own 'N' at
            // level 0 is nearer and wins, so 38862 is dropped.
            _banco.Executar("insert into tpointerferencia (oid, rtpo, rtpointegracao, valor) values (38866, 38860, 29420, 's'), (38867, 38862, 29420, 'N')");

            // Trace: 38860 takes no entries, 38863 is not used by the branch, and 38862 has 'N'
            // nearest, so only 38861 is left.
            Assert.Equal("38861 Venda 886", OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) =>
                string.Join(", ", s.ListarTiposOperacaoOrcamento(id).Select(t => t.Oid + " " + t.Nome))));
        }

        [Fact]
        public void SalvarOrcamentoStoresTheQuotationUnderANumberAndConsultarOrcamentoOpensItAgain()
        {
            // Salvo leaves a saved quotation for customer 1600 with the two items at 12.5 and
            // returns its number.
            var numero = OrcamentoNoHost.Salvo(_banco);

            // Reads the saved order straight from pediclicad and counts its itemclicad rows, so
            // this check does not go through the service under test.
            Assert.Equal("A 1600 V16 F16 1620 516 12.5, 2 items",
                _banco.Executar("select p.sitven || ' ' || p.codclie || ' ' || p.codvend || ' ' || p.filial || ' ' || p.rformadepagar || ' ' || p.tpo || ' ' || " +
                                "p.valped || ', ' || (select count(*) from itemclicad i where i.numped = p.numped) || ' items' from pediclicad p where p.numped = @p0", numero));
            // The number is handed over as text and parsed back inside the lambda, since Chamar
            // passes a string to it.
            Assert.Equal($"{numero} Caio 16 1620 Venda 16, P16A:4x2.5,P16B:2x1.25 = 12.5", OrcamentoNoHost.Chamar<IOrcamentoService>(numero.ToString(), (n, s) =>
            {
                // Opening the saved number gives a fresh identifier, and the reads below use that
                // identifier instead of the number.
                var aberto = s.ConsultarOrcamento(int.Parse(n), null);
                var orcamento = s.ObterOrcamento(aberto.IdentificadorOrcamento);
                // Only the text after the last hyphen of the operation's description is compared,
                // here Venda 16.
                return $"{orcamento.Numero} {orcamento.NomeCliente} {orcamento.CodigoFormaPagamento} {orcamento.TipoOperacaoDescricao.Split('-').Last().Trim()}, " +
                       ItensETotal(s.ObterItensTotaisOrcamento(aberto.IdentificadorOrcamento));
            }));
        }

        // ListarPedidosEmAberto: the customer's orders of the last 90 days, neither invoiced nor cancelled, with an item not
        // all delivered (ITEMCLICAD QUANT - QUANTENT > 0).
        [Fact]
        public void ListarPedidosEmAbertoListsASavedQuotationUntilItsItemsAreDelivered()
        {
            var numero = OrcamentoNoHost.Salvo(_banco);

            // Asks for the customer's first page of up to 50 open orders and answers them as
            // "number seller value" strings.
            string[] Abertos() => HostFixture.Chamar<IOrcamentoService>(s => string.Join(";",
                s.ListarPedidosEmAberto(new ListarPedidosEmAbertoContract { CodigoCliente = OrcamentoNoHost.Cliente, NumeroPagina = 1, TamanhoPagina = 50 })
                    .Entities.Select(p => $"{p.Numero} {p.NomeVendedor} {p.Valor}"))).Split(';');

            Assert.Contains($"{numero} Vera 16 12.5", Abertos());
            // Marks every item of the order as fully delivered, so no item has QUANT - QUANTENT >
            // 0 left.
            _banco.Executar("update itemclicad set quantent = quant where numped = @p0", numero);
            // The trailing space stops a longer number that begins with the same digits from
            // matching.
            Assert.DoesNotContain(Abertos(), p => p.StartsWith(numero + " "));
        }
    }
}
