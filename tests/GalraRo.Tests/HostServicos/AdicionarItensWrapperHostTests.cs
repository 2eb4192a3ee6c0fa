using System.Linq;
using GalraRo.Application.Orcamento.CasosDeUso.Orcamento.AdicionarItensWrapperUseCase;
using GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento.ItemOrcamento;
using GalraRo.Infrastructure.CC.Core;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    // Executar adds the items to the session's quotation of the Fenix stand-in (FenixSession.GetCurrent), one at a time
    // when it defines their prices. Ping is the endpoint's own check that the host serves it.
    [Collection(nameof(HostCollection))]
    public class AdicionarItensWrapperHostTests
    {
        private readonly HostFixture _banco;

        public AdicionarItensWrapperHostTests(HostFixture banco) => _banco = banco;

        [Fact]
        public void HostServesTheWrapperEndpoint()
        {
            Assert.Equal("Pong", HostFixture.Chamar<IAdicionarItensWrapper>(s => s.Ping()));
        }

        [Fact]
        public void ExecutarAddsEachItemAtThePriceItIsGiven()
        {
            var identificador = OrcamentoNoHost.Iniciar(_banco);

            Assert.Equal("P16A:4x2.5,P16B:3x1.5 = 14.5", OrcamentoNoHost.Chamar<IAdicionarItensWrapper>(identificador, (id, s) =>
            {
                var itens = s.Executar(id, new[]
                {
                    new CriarItemOrcamentoContract { Codigo = OrcamentoNoHost.Parafuso, Quantidade = 4 },
                    new CriarItemOrcamentoContract { Codigo = OrcamentoNoHost.Porca, Quantidade = 3, Preco = 1.5 }
                }, SistemaMU.NENHUM, true);
                return string.Join(",", itens.ItensOrcamento.Select(i => $"{i.CodigoProduto}:{i.Quantidade}x{i.PrecoProduto}")) + " = " + itens.ValorTotal;
            }));
            // A refusal inside the use cases reaches the client with its message.
            Assert.Contains("Produto X19 não cadastrado.", OrcamentoNoHost.Chamar<IAdicionarItensWrapper>(identificador, (id, s) =>
                s.Executar(id, new[] { new CriarItemOrcamentoContract { Codigo = "X19", Quantidade = 1 } }, SistemaMU.NENHUM, true).ValorTotal.ToString()));
        }
    }
}
