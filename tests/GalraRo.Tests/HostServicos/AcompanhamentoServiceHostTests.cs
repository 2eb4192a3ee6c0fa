using System;
using System.Linq;
using GalraRo.Cliente.Contratos;
using GalraRo.Comum.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class AcompanhamentoServiceHostTests
    {
        private readonly HostFixture _banco;

        public AcompanhamentoServiceHostTests(HostFixture banco) => _banco = banco;

        [Fact]
        public void PesquisarAcompanhamentoReturnsTheItemsSalesOrderNotesNewestFirst()
        {
            _banco.Executar("insert into acompanhamento (oid, data, observacao, rtipo, rusuario, ritem) values " +
                            "(@p0, @p1, 'Ligou 3950', 38443, 1, @p2), (@p3, @p4, 'Retornar 3950', 38443, 1, @p2), (@p5, @p4, 'Orcamento 3950', 40220, 1, @p2)",
                3951, new DateTime(2026, 12, 1), 3950, 3952, new DateTime(2026, 12, 2), 3953);

            Assert.Equal("Retornar 3950,Ligou 3950", HostFixture.Chamar<IAcompanhamentoService>(s => string.Join(",",
                s.PesquisarAcompanhamento(new PesquisarAcompanhamentoContract { OidItem = 3950 }).Select(a => a.Observacao))));
        }
    }
}
