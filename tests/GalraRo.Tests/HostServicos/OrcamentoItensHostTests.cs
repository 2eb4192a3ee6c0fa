using System.Collections.Generic;
using System.Linq;
using GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento.ItemOrcamento;
using GalraRo.Venda.Contratos.Orcamento;
using GalraRo.Venda.Contratos.Orcamento.Produto;
using GalraRo.Venda.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    // The operations on a quotation's items through the host, on a quotation made by the life's steps (OrcamentoNoHost) on
    // the Fenix component's stand-in.
    [Collection(nameof(HostCollection))]
    public class OrcamentoItensHostTests
    {
        private readonly HostFixture _banco;

        public OrcamentoItensHostTests(HostFixture banco) => _banco = banco;

        private static string Itens(IEnumerable<ItemOrcamentoContract> itens) =>
            string.Join(",", itens.OrderBy(i => i.OrdemItem).Select(i => $"{i.CodigoProduto}:{i.OrdemItem}:{i.CodigoTipoEntrega}"));

        // Four screws (10.00) and two nuts (2.50): the nuts' delivery type changed, the items reordered, the screws deleted
        // (the total falls to the nuts'); an unknown item is the component's refusal.
        [Fact]
        public void AlterarTipoEntregaReordenarAndExcluirItensWorkOnTheItems()
        {
            // The delivery type "E": a category under 19100 (as OrcamentoEntregaPrecosHostTests puts it in).
            _banco.Executar("insert into categoria_r (oid, nome, nomeinterno, rsuper) select 19102, 'Expedição', 'E', 19100 where not exists (select 1 from categoria_r where oid = 19102)");
            var identificador = OrcamentoNoHost.Iniciar(_banco);

            Assert.Equal("12.5 | P16A:1:,P16B:2:E | P16B:1:E,P16A:2: | P16B:1:E = 2.5", OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) =>
            {
                var itens = s.AdicionarItens(id, new List<CriarItemOrcamentoContract>
                {
                    new CriarItemOrcamentoContract { Codigo = OrcamentoNoHost.Parafuso, Quantidade = 4 },
                    new CriarItemOrcamentoContract { Codigo = OrcamentoNoHost.Porca, Quantidade = 2 }
                });
                var parafuso = itens.ItensOrcamento.Single(i => i.CodigoProduto == OrcamentoNoHost.Parafuso);
                var porca = itens.ItensOrcamento.Single(i => i.CodigoProduto == OrcamentoNoHost.Porca);
                var tipo = s.AlterarTipoEntregaItens(id, new[] { porca }, "E");
                var ordem = s.ReordenarItensOrcamento(id, new[]
                {
                    new OrdemItemContract { Identificador = porca.Identificador, OrdemItem = 1 },
                    new OrdemItemContract { Identificador = parafuso.Identificador, OrdemItem = 2 }
                });
                var restam = s.ExcluirItensOrcamento(id, new[] { parafuso });
                return $"{itens.ValorTotal} | {Itens(tipo.ItensOrcamento)} | {Itens(ordem)} | {Itens(restam.ItensOrcamento)} = {restam.ValorTotal}";
            }));
            Assert.Equal("Item 999999 não encontrado no orçamento.", OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) =>
                s.ExcluirItensOrcamento(id, new[] { new ItemOrcamentoContract { Identificador = 999999 } }).ToString()).Split(':').Last().Trim());
        }
    }
}
