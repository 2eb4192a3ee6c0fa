using System.Collections.Generic;
using System.Linq;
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
        private readonly HostFixture _banco;

        public OrcamentoServiceHostTests(HostFixture banco) => _banco = banco;

        private static List<CriarItemOrcamentoContract> Itens(params (string Codigo, double Quantidade)[] itens) =>
            itens.Select(i => new CriarItemOrcamentoContract { Codigo = i.Codigo, Quantidade = i.Quantidade }).ToList();

        private static string ItensETotal(ItensTotaisOrcamentoContract itens) =>
            string.Join(",", itens.ItensOrcamento.Select(i => $"{i.CodigoProduto}:{i.Quantidade}x{i.PrecoProduto}")) + " = " + itens.ValorTotal;

        [Fact]
        public void ClienteTrabalhaComComissaoDescontoWhenACommissionBandIsRegistered()
        {
            Assert.Equal("False", HostFixture.Chamar<IOrcamentoService>(s => s.ClienteTrabalhaComComissaoDesconto().ToString()));

            _banco.Executar("insert into comissaodesconto (percdescontoinicial, percdescontofinal, clasprod, percdesconto, perccomissao) " +
                            "values (@p0, @p1, @p2, @p3, @p4)", 0d, 10d, "2101", 5d, 2d);

            Assert.Equal("True", HostFixture.Chamar<IOrcamentoService>(s => s.ClienteTrabalhaComComissaoDesconto().ToString()));
        }

        [Fact]
        public void CriarWithoutTheCustomerGivesTheServicesOwnError()
        {
            Assert.EndsWith("Json inválido - Não foi informado o cliente ou o CPF/CNPJ do cliente.",
                HostFixture.Chamar<IOrcamentoService>(s => s.Criar(new CriarOrcamentoContract()).Numero.ToString()));
        }

        [Fact]
        public void IniciarOrcamentoTakesTheSellerAndTheSellersBranch()
        {
            var identificador = OrcamentoNoHost.Iniciar(_banco);

            Assert.StartsWith("orcamento#", identificador);
            Assert.Equal("V16 Vera 16, F16 F16-Loja 16 16000000000116, 0", OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) =>
            {
                var orcamento = s.ObterOrcamento(id);
                return $"{orcamento.Vendedor.Codigo} {orcamento.Vendedor.Nome}, {orcamento.CodigoFilialOrcamento} {orcamento.FilialOrcamento} {orcamento.CnpjFilial}, {orcamento.Numero}";
            }));
            Assert.Equal("ServiceLayerException: Vendedor V99 não cadastrado.",
                HostFixture.Chamar<IOrcamentoService>(s => s.IniciarOrcamento(OrcamentoNoHost.Filial, "V99", TiposOrcamento.Venda).IdentificadorOrcamento).TrimEnd());
        }

        [Fact]
        public void AtualizaClienteOrcamentoPutsTheCustomerAndTheirAddressesOnTheQuotation()
        {
            var identificador = OrcamentoNoHost.Iniciar(_banco);

            Assert.Equal("1600 Caio 16 16161616161, Rua 16 16", OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) =>
            {
                s.AtualizaClienteOrcamento(id, OrcamentoNoHost.Cliente, false);
                var orcamento = s.ObterOrcamento(id);
                return $"{orcamento.CodigoCliente} {orcamento.NomeCliente} {orcamento.CpfCnpjCliente}, " +
                       string.Join(",", orcamento.Enderecos.Select(e => e.Logradouro + " " + e.Numero));
            }));
        }

        [Fact]
        public void AdicionarItensAddsTheProductsAtTheirPricesAndRefusesAnUnknownOne()
        {
            var identificador = OrcamentoNoHost.Iniciar(_banco);

            Assert.Equal("P16A:4x2.5,P16B:2x1.25 = 12.5", OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) =>
                ItensETotal(s.AdicionarItens(id, Itens((OrcamentoNoHost.Parafuso, 4), (OrcamentoNoHost.Porca, 2))))));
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
                var parafuso = s.AdicionarItens(id, Itens((OrcamentoNoHost.Parafuso, 4), (OrcamentoNoHost.Porca, 2))).ItensOrcamento[0].Identificador;
                var itens = s.DefinirQuantidadeItemOrcamento(id, parafuso, 10, null);
                return ItensETotal(itens) + ", " + s.ObterTotaisOrcamento(id).ValorTotalMercadorias + " " + s.ObterItensTotaisOrcamento(id).ValorTotal;
            }));
            Assert.Equal("DomainLayerException: O valor do campo \"Quantidade\" é inválido.", OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) =>
                ItensETotal(s.DefinirQuantidadeItemOrcamento(id, s.ObterItensTotaisOrcamento(id).ItensOrcamento[0].Identificador, null, null))));
        }

        [Fact]
        public void AtualizarFormaPagamentoOrcamentoKeepsThePaymentForm()
        {
            var identificador = OrcamentoNoHost.Iniciar(_banco);

            Assert.Equal("1620 A vista 16", OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) =>
            {
                s.AtualizarFormaPagamentoOrcamento(id, OrcamentoNoHost.FormaPagamento, null, false);
                var orcamento = s.ObterOrcamento(id);
                return orcamento.CodigoFormaPagamento + " " + orcamento.NomeFormaPagamento;
            }));
        }

        [Fact]
        public void SalvarOrcamentoStoresTheQuotationUnderANumberAndConsultarOrcamentoOpensItAgain()
        {
            var numero = OrcamentoNoHost.Salvo(_banco);

            Assert.Equal("A 1600 V16 F16 1620 516 12.5, 2 items",
                _banco.Executar("select p.sitven || ' ' || p.codclie || ' ' || p.codvend || ' ' || p.filial || ' ' || p.rformadepagar || ' ' || p.tpo || ' ' || " +
                                "p.valped || ', ' || (select count(*) from itemclicad i where i.numped = p.numped) || ' items' from pediclicad p where p.numped = @p0", numero));
            Assert.Equal($"{numero} Caio 16 1620 Venda 16, P16A:4x2.5,P16B:2x1.25 = 12.5", OrcamentoNoHost.Chamar<IOrcamentoService>(numero.ToString(), (n, s) =>
            {
                var aberto = s.ConsultarOrcamento(int.Parse(n), null);
                var orcamento = s.ObterOrcamento(aberto.IdentificadorOrcamento);
                return $"{orcamento.Numero} {orcamento.NomeCliente} {orcamento.CodigoFormaPagamento} {orcamento.TipoOperacaoDescricao.Split('-').Last().Trim()}, " +
                       ItensETotal(s.ObterItensTotaisOrcamento(aberto.IdentificadorOrcamento));
            }));
        }
    }
}
