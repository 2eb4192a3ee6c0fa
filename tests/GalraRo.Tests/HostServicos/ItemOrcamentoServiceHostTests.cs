/*
 * Checks the quotation items service: an unknown quotation gives the lookup's own error, and a
 * quotation with two added items lists them with codes, descriptions and quantities, the item
 * count and the total weight.
 */
using System.Linq;
using GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento.ItemOrcamento;
using GalraRo.Venda.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    // The items of a quotation of the Fenix stand-in; a quotation is looked up by its identifier (Orcamento.Obter).
    [Collection(nameof(HostCollection))]
    public class ItemOrcamentoServiceHostTests
    {
        private readonly HostFixture _banco;

        public ItemOrcamentoServiceHostTests(HostFixture banco) => _banco = banco;

        [Fact]
        public void ListarItensOrcamentoOfAnUnknownQuotationIsTheQuotationsOwnError()
        {
            // The error comes back from HostFixture.Chamar as the exception's type and message,
            // with the identifier echoed in the message.
            Assert.Equal("DomainLayerException: O orçamento com identificador orc-item-404 não foi encontrado.",
                HostFixture.Chamar<IItemOrcamentoService>(s => s.ListarItensOrcamento("orc-item-404").ToString()));
        }

        [Fact]
        public void ListarItensOrcamentoGivesTheItemsWithTheirWeight()
        {
            // The quotation is opened once here, and its identifier is passed to both later calls
            // through OrcamentoNoHost.Chamar.
            var identificador = OrcamentoNoHost.Iniciar(_banco);
            // Adds 4 of Parafuso and 2 of Porca; the returned ValorTotal is not checked.
            OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) => s.AdicionarItens(id, new[]
            {
                new CriarItemOrcamentoContract { Codigo = OrcamentoNoHost.Parafuso, Quantidade = 4 },
                new CriarItemOrcamentoContract { Codigo = OrcamentoNoHost.Porca, Quantidade = 2 }
            }).ValorTotal.ToString());

            // QuantidadeItens is 2, so it counts products rather than the 6 units; 0.9 is the
            // quotation's PesoTotal.
            Assert.Equal("P16A Parafuso 16 4,P16B Porca 16 2; 2 products, 0.9", OrcamentoNoHost.Chamar<IItemOrcamentoService>(identificador, (id, s) =>
            {
                var itens = s.ListarItensOrcamento(id);
                return string.Join(",", itens.Itens.Select(i => $"{i.CodigoProduto} {i.DescricaoProduto} {i.Quantidade}")) +
                       $"; {itens.QuantidadeItens} products, {itens.PesoTotal}";
            }));
        }
    }
}
