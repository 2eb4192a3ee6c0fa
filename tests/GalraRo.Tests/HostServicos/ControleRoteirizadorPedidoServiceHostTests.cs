using System;
using System.Linq;
using GalraRo.Domain.Orcamento.Contracts.Integracao;
using GalraRo.Integracao.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class ControleRoteirizadorPedidoServiceHostTests
    {
        private readonly HostFixture _banco;

        public ControleRoteirizadorPedidoServiceHostTests(HostFixture banco) => _banco = banco;

        [Fact]
        public void ListsTheControlsOfAnOrderWithTheirHistoryOldestFirst()
        {
            _banco.Executar("insert into controleroteirizadorpedido (id, numeropedido, remessa, iditempedido, oidstatus, observacao, criadoem, idromaneioroteirizador) " +
                            "values (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7)", 6101, 6101, 1, 6102, 38620, "entregue", new DateTime(2026, 1, 5), 6103);
            _banco.Executar("insert into controleroteirizadorpedidohistorico (id, idcontroleroteirizadorpedido, oidstatus, datastatus, observacao) values " +
                            "(@p0, @p1, @p2, @p3, @p4), (@p5, @p1, @p6, @p7, @p8)", 6104, 6101, 38620, new DateTime(2026, 1, 6), "entregue", 6105, 38619, new DateTime(2026, 1, 5), "enviado");

            Assert.Equal("6101/1/6102/38620/entregue/6103: enviado,entregue", HostFixture.Chamar<IControleRoteirizadorPedidoService>(s => string.Join(";",
                s.ObterControlesRoteirizacaoPorPedidoItem(new FiltroControleRoteirizadorPedidoContract { NumeroPedido = 6101 }).Entities.Select(c =>
                    $"{c.NumeroPedido}/{c.Remessa}/{c.IdItemPedido}/{c.OidStatus}/{c.Observacao}/{c.IdRomaneioRoteirizador}: " + string.Join(",", c.Historicos.Select(h => h.Observacao))))));
            Assert.Equal("ServiceLayerException: Oid status não informado ou inválido.", HostFixture.Chamar<IControleRoteirizadorPedidoService>(s =>
                s.ObterControlesRoteirizacaoPorPedidoItem(new FiltroControleRoteirizadorPedidoContract { NumeroPedido = 6101, OidStatus = 1 }).RowsCount.ToString()));
        }
    }
}
