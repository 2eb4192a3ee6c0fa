using System.Linq;
using GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento.ItemOrcamento;
using GalraRo.Venda.Contratos;
using GalraRo.Venda.Contratos.Orcamento.Produto;
using GalraRo.Venda.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    // The totals of a quotation of the Fenix stand-in: insurance, financial addition, each discount (goods, accumulated,
    // additional) and the freight change its total; a discount above the goods gives the program's answer; an item's
    // discount simulated.
    [Collection(nameof(HostCollection))]
    public class OrcamentoDescontosSeguroHostTests
    {
        private readonly HostFixture _banco;

        public OrcamentoDescontosSeguroHostTests(HostFixture banco) => _banco = banco;

        [Fact]
        public void InsuranceAdditionAndDiscountsChangeTheTotal()
        {
            // The additional discounts' own limits (DESCTO_FORMADEPAGAR) are off: those given are kept.
            if (System.Convert.ToInt32(_banco.Executar("select count(*) from categoria_r where nomeinterno = 'DESCTO_FORMADEPAGAR'")) == 0)
                _banco.Parametro(29060, "DESCTO_FORMADEPAGAR", "N");
            var identificador = OrcamentoNoHost.Iniciar(_banco);

            // 4 x 2.50 = 10.00: insurance 2.00 (20 %), then 10 % (1.00); addition 1.50; national goods discount 1.00;
            // accumulated 0.50; additional 10 % without offer (1.00).
            Assert.Equal("12 20; 11 1; 12.5 1.5; 11.5 1 10; 11 0.5; 10 1.5 10", OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) =>
            {
                s.AdicionarItens(id, new[] { new CriarItemOrcamentoContract { Codigo = OrcamentoNoHost.Parafuso, Quantidade = 4 } });
                var seguro = s.DefinirValorSeguroEntrega(id, 2);
                var percentual = s.DefinirPercentualSeguroEntrega(id, 10);
                var acrescimo = s.DefinirValorAcrescimoFinanceiro(id, 1.5);
                var nacionais = s.DefinirDescontoSobreMercadorias(id, 1, "ValorDescontoNacional");
                var acumulado = s.DefinirValorDescontoAcumulado(id, 0.5);
                var adicionais = s.AplicarDescontosAdicionais(id, new DescontosAdicionaisContract { DescontoAdicionalProdutoSemOferta = 10 });
                return $"{seguro.ValorTotal} {seguro.PercentualSeguroEntrega}; {percentual.ValorTotal} {percentual.ValorSeguroEntrega}; " +
                       $"{acrescimo.ValorTotal} {acrescimo.ValorAcrescimoFinanceiro}; {nacionais.ValorTotal} {nacionais.ValorDescontoSobreMercadoriasNacionais} {nacionais.PercentualDescontoSobreMercadoriasNacionais}; " +
                       $"{acumulado.ValorTotal} {acumulado.DescontoAcumulado}; {adicionais.ValorTotal} {adicionais.DescontoAcumulado} {s.ObterDescontosAdicionais(id).DescontoAdicionalProdutoSemOferta}";
            }));
            Assert.Equal("DomainLayerException: O valor do desconto deve estar entre 0 e o valor das mercadorias.", OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) =>
                s.DefinirValorDesconto(id, 50).ValorTotal.ToString()).TrimEnd());
            // The freight's value goes into the totals.
            Assert.Equal("3 13", OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) => s.DefinirValorFrete(id, 3) is var t ? $"{t.ValorFrete} {t.ValorTotal}" : null));
        }

        // 10 % off the screw's table price (2.50) gives 2.25, a discount past what the stand-in's rules allow (none below the
        // product's sale price): pending; the table price is not.
        [Fact]
        public void SimularDescontoItemOrcamentoTakesThePercentageOffTheTablePriceAndSaysWhetherItIsPending()
        {
            _banco.Parametro(39280, "CASAS_DECIMAIS_PRECO_VENDA", "2");
            _banco.Parametro(39281, "DESCONTO_ACUMULADO", "N");
            var identificador = OrcamentoNoHost.Iniciar(_banco);

            Assert.Equal("2.25 10 True; 2.5 0 False", OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) =>
            {
                var item = s.AdicionarItens(id, new[] { new CriarItemOrcamentoContract { Codigo = OrcamentoNoHost.Parafuso, Quantidade = 3 } }).ItensOrcamento.Single().Identificador;
                var dez = s.SimularDescontoItemOrcamento(new SimularDescontoItemOrcamentoContract
                    { IdentificadorOrcamento = id, CodigoObjetoItem = item, PercentualDesconto = 10, PercentualDescontoGeralOrcamento = 0 });
                var nenhum = s.SimularDescontoItemOrcamento(new SimularDescontoItemOrcamentoContract
                    { IdentificadorOrcamento = id, CodigoObjetoItem = item, PercentualDesconto = 0, PercentualDescontoGeralOrcamento = 0 });
                return $"{dez.Preco} {dez.PercentualDesconto} {dez.DescontoPendente}; {nenhum.Preco} {nenhum.PercentualDesconto} {nenhum.DescontoPendente}";
            }));
        }
    }
}
