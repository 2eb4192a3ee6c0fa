using GalraRo.Venda.Contratos.Orcamento;
using GalraRo.Venda.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    // Every step of a quotation's life (IniciarOrcamento, AtualizaClienteOrcamento, AdicionarItens,
    // DefinirQuantidadeItemOrcamento, totals, payment plan and form, cancelling) runs on the quotation object of the Fenix
    // component (OrcamentoRules/OrcamentoRepository through InvokeContext), which cannot be made here: see the report.
    [Collection(nameof(HostCollection))]
    public class OrcamentoServiceHostTests
    {
        private readonly HostFixture _banco;

        public OrcamentoServiceHostTests(HostFixture banco) => _banco = banco;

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
    }
}
